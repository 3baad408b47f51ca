using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>
    /// アニメーションの演算を行う複数のオペレーションを保持する <see cref="IBlendOperationSet"/> インターフェースです。
    /// </summary>
    public interface IBlendOperationSet : ISettable
    {
        /// <summary>
        /// <see cref="IBlendOperationSet"/> を格納する IList を取得または設定します。
        /// </summary>
        IList<IBlendOperation> Operations { get; set; }
    }
}
