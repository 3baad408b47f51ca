using System;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    /// <summary>
    /// グラフの描き方に関する設定群を定義したクラスです。<br/>
    /// </summary>
    internal static class GraphSettings
    {
        // ビューの初期表示時のフォーカス矩形
        public static readonly GraphRectangle FirstFocus = new GraphRectangle(0, 0, 100, 1);
        // 拡大表示時の余白の割合
        public static readonly float FocusMarginRatio = 1.2f;
        // 扱う回転値とグラフ上の値はこのベクトルの内積で変換を行う
        // ラジアンから度数に変換するように定義
        public static readonly GraphVector2 RotationScale = new GraphVector2(1, 180 / (float)Math.PI);
        // フロート補完の時、スナップする要素数
        public static readonly float IntCurveYSnap = 1;
        // 一番急な補完の時の傾き。これ以上になるときには補完として扱わない
        public static readonly float MaxSlope = 1000000.0f;
        // キーを表す矩形の半辺の大きさ
        public static readonly GraphVector2 KeyRectangleHalfSize = new GraphVector2(3, 3);
        // ビューのスケールの範囲「(xMin, yMin, xMax, yMax)」
        public static readonly GraphRange2 ViewScaleRange = new GraphRange2(0.0002f, 0.0002f, 600, 600);
    }

    /// <summary>
    /// グラフの描き方に関するスタイル群を定義したクラスです。<br/>
    /// </summary>
    internal static class GraphStyles
    {
        // (Px単位)Hermite補完で制御ベクトルの表示する長さ
        public static readonly float HermiteHandleLength = 60;
    }
}
