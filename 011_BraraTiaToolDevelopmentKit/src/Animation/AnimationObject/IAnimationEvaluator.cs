namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>
    /// 更新するアニメーションターゲットの評価を行う <see cref="IAnimationEvaluator"/> インターフェースです。
    /// </summary>
    public interface IAnimationEvaluator : IAnimationObject
    {
        /// <summary>
        /// <see cref="IAnimationGroup"/> のインデックスからジャンプする為のテーブルを取得または設定します。
        /// </summary>
        int[] BindIndexTable { get; set; }

        /// <summary>
        /// 指定した <see cref="IAnimationGroup"/> に基づきキャッシュ情報を構築し、
        /// 評価を行えるバインド状態にします。
        /// </summary>
        /// <param name="animationGroup">キャッシュ情報を構築する元の情報です。</param>
        /// <returns>バインドの成功失敗。 true なら バインド成功、 false なら バインド失敗です。</returns>
        bool Bind(IAnimationGroup animationGroup);

        /// <summary>
        /// <see cref="Bind"/> によって構築したキャッシュ情報を解放し、評価を行わない状態にします。
        /// </summary>
        void Release();
    }
}
