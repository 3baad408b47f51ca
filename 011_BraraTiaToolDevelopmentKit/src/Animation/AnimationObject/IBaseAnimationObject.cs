using System;


namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>
    /// <see cref="ICurveParameter"/> 、 <see cref="IBindedAnimator"/> 、 <see cref="IAnimationEvaluator"/> が共通で持つ最も抽象度の高いインターフェースです。
    /// アニメーションを更新するインターフェースです。
    /// </summary>
    public interface IBaseAnimationObject : ICloneable, ISettable
    {
        /// <summary>
        /// <see cref="IAnimationData"/> を取得または設定します。
        /// </summary>
        IAnimationData AnimationData { get; set; }

        /// <summary>
        /// <see cref="IAnimationFrameController"/> を取得します。
        /// </summary>
        IAnimationFrameController AnimationFrameController { get; }

        /// <summary>
        /// 指定した <see cref="IAnimationTarget"/> に対してアニメーションを評価(アニメーションの適用)を行います。
        /// </summary>
        /// <param name="target">値を更新するアニメーションターゲットです。</param>
        /// <param name="original">オリジナルのアニメーションターゲットです。</param>
        void Evaluate(IAnimationTarget target, IAnimationTarget original);

        /// <summary>
        /// メンバーのアニメーション情報があるかをを取得する。
        /// </summary>
        /// <param name="memberIndex">メンバーのインデックスです。</param>
        /// <returns><see langword="true" />ならメンバーのアニメーション情報があります。</returns>
        bool HasAnimation(int memberIndex);
    }
}
