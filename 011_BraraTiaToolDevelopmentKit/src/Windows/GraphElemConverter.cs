/*
 * Turns graph-editor curves (GraphCurve) into animation curves, either as a new IAnimationCurve or
 * by copying the result into an existing one. Both public entry points go through the private
 * Convert, which picks the boolean or the general converter of GraphConverterCurve.
 * UpdateGraphToCurve first checks its arguments, then writes the converted curve into the
 * destination with Set.
 */
using BraraTia.ToolDevelopmentKit.Animation.Curve;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    /// <summary>
    /// アニメーションカーブ、アニメーション基本型をグラフ構造に変換するコンバータークラス。
    /// </summary>
    internal static class GraphElemConverter
    {
        #region 外部から参照するメソッド
        /// <summary>
        /// GraphCurvela変換したGraphElemをIAnimationCurveに変換する
        /// </summary>
        /// <param name="source">変換元グラフ要素</param>
        /// <param name="destination">変換先アニメーション情報</param>
        public static void UpdateGraphToCurve(GraphCurve source, IAnimationCurve destination)
        {
            // Both arguments are checked here with Ensure.Argument.NotNull, whereas
            // ToAnimationCurve passes a null source straight to Convert, which returns null for
            // it.
            Ensure.Argument.NotNull(source);
            Ensure.Argument.NotNull(destination);

            Update(source, destination);
        }

        public static IAnimationCurve ToAnimationCurve(GraphCurve source)
        {
            return Convert(source);
        }
        #endregion

        #region 変換メソッド
        /// <summary>
        /// GraphElemをIAnimationCurveに変換する
        /// </summary>
        /// <param name="source">変換元グラフ要素</param>
        private static IAnimationCurve Convert(GraphCurve source)
        {
            if(source == null)
            {
                return null;
            }

            // Option and its DisplayScale are checked before the Keys test, so even a curve with
            // null Keys needs both of them set.
            Ensure.Argument.NotNull(source.Option);
            Ensure.Argument.NotNull(source.Option.DisplayScale);

            if((source.Keys == null))
            {
                return null;
            }
            // The boolean test has to come before the general call, or a GraphCurveBool would be
            // handled by ToAnimCurve.
            if(source is GraphCurveBool)
            {
                return GraphConverterCurve.ToAnimBoolCurve(source); 
            }

            return GraphConverterCurve.ToAnimCurve(source); 
        }

        #endregion

        #region private Method
        /// <summary>
        /// GraphElemの更新を反映させる
        /// </summary>
        /// <param name="source">変換元グラフ要素</param>
        /// <param name="destination">変換先アニメーション情報</param>
        private static void Update(GraphCurve source, IAnimationCurve destination)
        {
            var animCurve = Convert(source);
            // A null conversion result, as from null Keys, leaves destination unchanged instead of
            // clearing it.
            if(animCurve == null)
            {
                return;
            }
            destination.Set(animCurve);
        }

        #endregion
    }

}
