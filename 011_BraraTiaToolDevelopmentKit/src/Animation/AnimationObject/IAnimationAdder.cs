using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>
    /// ウエイトに基づいた単純な IAnimationTarget の加算を行うときに使用する <see cref="IAnimationAdder"/> インターフェースです。
    /// </summary>
    public interface IAnimationAdder : IAnimationPlainWeightedBlender
    {
        /// <summary>
        /// Redeclares the weights here; the plain blender base type has no Weights member.
        /// </summary>
        IList<float> Weights { get; set; }
    }
}
