using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>
    /// 他の IAnimationBlender を保持しブレンドを行うときに使用する <see cref="IAnimationInterpolator"/> インターフェースです。
    /// </summary>
    public interface IAnimationInterpolator : IAnimationBlender
    {
        /// <summary>
        /// ウエイトの配列を取得または設定します。
        /// </summary>
        IList<float> Weights { get; set; }

        /// <summary>
        /// アニメーションの途中結果を保持する IAnimationTarget を取得します。
        /// </summary>
        IAnimationTarget TemporaryAnimationTarget { get; }

        /// <summary>
        /// 指定された IAnimationGroup と IAnimationTarget を用いてキャッシュ情報を構築し、
        /// 評価を行えるバインド状態にします。
        /// IAnimationEvaluator.Bind が 複数回呼び出された場合は、最後に構築した情報が有効となります。
        /// </summary>
        /// <param name="animationGroup">キャッシュ情報を構築するのに使用する IAnimationGroup です。</param>
        /// <param name="animationTarget">キャッシュ情報を構築するのに使用する IAnimationTarget です。</param>
        /// <returns>バインドの成功失敗。 true なら バインド成功、 false なら バインド失敗です。</returns>
        bool Bind(IAnimationGroup animationGroup, IAnimationTarget animationTarget);

        /// <summary>
        /// 指定された IAnimationTarget と IAnimationGroup に基づいて構築したキャッシュ情報を解放し
        /// 評価を行わない状態にします。
        /// </summary>
        void Release();
    }
}
