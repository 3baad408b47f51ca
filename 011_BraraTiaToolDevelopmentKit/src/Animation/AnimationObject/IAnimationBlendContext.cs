using System;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>
    /// ブレンド時に使用する複雑な Weight 情報を保持する <see cref="IAnimationBlendContext"/> インターフェースです。
    /// </summary>
    public interface IAnimationBlendContext : ICloneable
    {
        /// <summary>
        /// IAnimationBlender が評価するときに使用するウエイト値を取得または設定します。
        /// </summary>
        float Weight { get; set; }

        /// <summary>
        /// ブレンドの際に数値変換が必要がどうかを表す値を取得または設定します。
        /// </summary>
        bool NeedToConvert { get; set; }

        /// <summary>
        /// ブレンドを行う際に使用する累積したウエイトを格納する
        /// WeightSums の配列を取得または設定します。
        /// </summary>
        float[] WeightSums { get; set; }

        /// <summary>
        /// データメンバーの数を取得します。
        /// </summary>
        int ParameterCount { get; }

        /// <summary>
        /// BlendContext が持つ親コンテキストを取得または設定します。
        /// </summary>
        IAnimationBlendContext Parent { get; set; }

        /// <summary>
        /// ウエイト値に基づいた評価の結果、累積して加算を行うか、演算を行うとするかを判断します。
        /// </summary>
        /// <param name="parameterIndex">インデックスです。</param>
        /// <returns>計算の結果の種類</returns>
        AnimationEvaluatorAction MarkEvaluation(int parameterIndex);

        /// <summary>
        /// 指定した <see cref="index"/> から、計算を一度も行われていないかを判定します。
        /// </summary>
        /// <param name="index">メンバーのインデックスです。</param>
        /// <returns>計算が行われていないメンバーならば true, 計算済みならば false です。</returns>
        bool HasParameterNeverWritten(int index);

        /// <summary>
        /// メンバー毎にそのメンバーで使用した演算回数やウエイト値を初期化します。
        /// </summary>
        /// <param name="foreachMemberOperation">状態をリセットする BlendContext 内における各メンバーの参照です。</param>
        void ResetParameterState(BlendContextForeachMemberOperation foreachMemberOperation);
    }
}
