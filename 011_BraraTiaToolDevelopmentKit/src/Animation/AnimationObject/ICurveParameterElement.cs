using System.Collections.Generic;
using BraraTia.ToolDevelopmentKit.Animation.AnimationObject;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>
    /// <see cref="ICurveParameter"/> をリストで保持するインターフェースです。
    /// </summary>
    public interface ICurveParameterElement : IAnimatableMemberAccessor
    {
        /// <summary>
        /// <see cref="ICurveParameter"/> の参照リストを取得します。
        /// </summary>
        IList<ICurveParameter> CurveParameters { get; }
    }
}
