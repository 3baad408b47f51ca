using BraraTia.ToolDevelopmentKit.Animation.Member;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>
    /// IAnimationEvaluator から IAnimationTarget の Member にアクセスするのに使用する、
    /// IAnimationEvaluator から Property の情報にアクセスするのに使用する オーナーを設定できる IMemberAccessor です。
    /// </summary>
    public interface IAnimatableMemberAccessor : IMemberAnimationTarget
    {
        /// <summary>
        /// このアクセッサが持つオーナー情報です。
        /// </summary>
        object Owner { get; set; }
    }

}
