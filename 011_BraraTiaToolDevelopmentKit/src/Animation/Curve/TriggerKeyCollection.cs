using BraraTia.ToolDevelopmentKit.Animation.Common;
namespace BraraTia.ToolDevelopmentKit.Animation.Curve
{
    /// <summary>
    /// Provides a collection of <see cref="ITriggerKey"/>s.
    /// </summary>
    public class TriggerKeyCollection : AnimationKeyCollection<ITriggerKey>, ITriggerKeyCollection
    {
    }
}
