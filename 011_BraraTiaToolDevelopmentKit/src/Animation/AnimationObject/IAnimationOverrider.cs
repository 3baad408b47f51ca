namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>
    /// Plain weighted blender in which every child animation has weight 1, so later children
    /// override earlier ones.
    /// </summary>
    public interface IAnimationOverrider : IAnimationPlainWeightedBlender
    {
    }
}
