namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>
    /// アニメーションを評価するインターフェースです。
    /// </summary>
    public interface IAnimationObject : IBaseAnimationObject
    {
        /// <summary>
        /// <see cref="IAnimationGroup"/> を取得または設定します。
        /// </summary>
        IAnimationGroup AnimationGroup { get; set; }

        /// <summary>
        /// アニメーションターゲットに対して副作用を起こす <see cref="IAnimationObject"/> かを表す値を取得します。
        /// <see langword="true"/> ならアニメーションターゲットに対して副作用を起こす <see cref="IAnimationObject"/> です。
        /// <see langword="false"/> ならアニメーションターゲットに対して副作用を起こさない <see cref="IAnimationObject"/> です。
        /// </summary>
        bool HasSideEffect { get; }

        /// <summary>
        /// アニメーフレームを更新し、キャッシュ情報を構築します。
        /// </summary>
        void UpdateCache();

        /// <summary>
        /// アニメーフレームを更新のみを行います。
        ///
        /// １、アニメーションセットの中から AnimationGroup と関連があるアニメーションに対して UpdateCache を行います。
        /// ２、アニメーションターゲットの各メンバーに対するアニメーション更新の種類
        /// 　　（アニメーションの代入を行うか、加算を行うか、回数を無視するか）を判定します。
        /// 　　２、の判定は AnimationEvaluatorBlendContext の MarkEvaluation によって制御されます。
        /// 　　この情報はアニメーションターゲットの各メンバーへのアノテーションとして保存されます。
        /// ３、計算に必要な情報をアニメーションターゲットのメンバーのアノテーションに格納します。
        /// </summary>
        void UpdateFrame();

        /// <summary>
        /// アノテーションが持つ情報に合わせて各メンバーにアニメーションを適用します。
        /// </summary>
        /// <param name="target">更新するアニメーションターゲットです。</param>
        /// <param name="originalTarget">アノテーションを保持しているが演算が行われないアニメーションターゲットです。</param>
        /// <param name="context">アニメーションの状態を記録する為の AnimationBlendContext です。</param>
        void Evaluate(IAnimationTarget target, IAnimationTarget originalTarget, IAnimationBlendContext context);
    }
}
