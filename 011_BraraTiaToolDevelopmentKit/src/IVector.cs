namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// ベクトル値を扱うインターフェースです。
    /// </summary>
    public interface IVector
    {
        /// <summary>
        /// ベクトル要素の次元数を取得します。
        /// </summary>
        int Dimension { get; }

        /// <summary>
        /// 指定した行、列に該当する値を取得または設定します。
        /// </summary>
        /// <param name="i"> 値を取得または設定する要素の 0 から始まる行番号 </param>
        /// <returns> 指定した位置の値 </returns>
        float this[int i] { get; set; }

        /// <summary>
        /// ベクトルを配列に変換します。
        /// </summary>
        /// <returns> ベクトルの要素を持つ配列 </returns>
        float[] ToArray();

        /// <summary>
        /// ゼロベクトルを設定します。
        /// </summary>
        void SetZero();

        /// <summary>
        /// 指定された <see cref="source"/> でベクトルに設定します。
        /// </summary>
        /// <param name="source"> <see cref="IVector"/> タイプのベクトルです。 </param>
        void Set(object source);

        /// <summary>
        /// 指定された <see cref="source"/> でベクトルに設定します。
        /// </summary>
        /// <param name="source"> float の Enumerable です。 </param>
        void Set(float[] source);
    }
}
