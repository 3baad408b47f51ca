using System;
using System.ComponentModel;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>
    /// IAnimationEvaluator と IAnimationTarget を結びつける IAnimationBinding インターフェースです。
    /// </summary>
    public interface IAnimationBinding : INotifyPropertyChanged, ICloneable, ISettable
    {
        /// <summary>
        /// IAnimationEvaluator が持つアニメーショングループの情報を取得または設定します。
        /// </summary>
        IAnimationGroup AnimationGroup { get; set; }

        /// <summary>
        /// IAnimationEvaluator によって更新されるアニメーションターゲットを取得または設定します。
        /// </summary>
        IAnimationTarget AnimationTarget { get; set; }

        /// <summary>
        /// IAnimationEvaluator が AnimationTarget を更新する際アニメーションを適用しない
        /// AnimationTarget を取得または設定します。
        /// </summary>
        IAnimationTarget OriginalTarget { get; set; }

        /// <summary>
        /// IAnimationEvaluator が持つアニメーションを格納する IBaseAnimationObject を取得または設定します。
        /// </summary>
        IBaseAnimationObject AnimationDataOwner { get; set; }

        /// <summary>
        /// IAnimationEvaluator を評価します。
        /// </summary>
        void Evaluate();

        /// <summary>
        /// アニメーションターゲットにアニメーションを適用する前の状態にします。
        /// </summary>
        void RestoreTargetWithOriginalValue();

        /// <summary>
        /// 指定した IAnimationBinding の状態をコピーしインスタンスの状態を設定します。
        /// ただし、AnimationTarget と OriginalTarget の状態は浅いコピーを行います。
        /// </summary>
        /// <param name="source"> IAnimationBinding を設定するための IAnimationBinding インスタンスです。 </param>
        void SetShallowly(IAnimationBinding source);
    }
}
