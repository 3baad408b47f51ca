using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>
    /// アニメーターの Update を行うインターフェースです。
    /// </summary>
    public interface IAnimator : ICurveParameterListOwner
    {
        /// <summary>
        /// 更新可能かを表します。
        /// </summary>
        bool IsUpdatable { get; }

        /// <summary>
        /// IAnimationObject で使われる時間の管理インターフェースを取得します。
        /// </summary>
        IEnumerable<IAnimationFrameController> AnimationFrameControllers { get; }

        /// <summary>
        /// 渡された値をフレームステップにアニメーションフレームを更新し、
        /// 関連付けられたアニメーションターゲットにアニメーションを適用します。
        /// </summary>
        /// <param name="step">ステップフレーム数です。</param>
        void UpdateAll(float step);

        /// <summary>
        /// アニメーションターゲットにアニメーションを適用する前の状態にします。
        /// </summary>
        void RestoreTargetWithOriginalValue();
    }
}
