using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>
    /// アニメーショングループを保持する IAnimationGroupDescriptionOwner インターフェースです。
    /// </summary>
    public interface IAnimationGroupDescriptionOwner
    {
        /// <summary>
        /// アニメーショングループを保持する IAnimationGroupDescription のリストを取得します。
        /// </summary>
        IList<IAnimationGroupDescription> AnimationGroupDescriptions { get; set; }
    }
}
