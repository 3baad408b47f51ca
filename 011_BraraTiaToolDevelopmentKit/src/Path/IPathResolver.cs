/*
 * Fixes the composite resolver's type argument to object, adding no members.
 */
namespace BraraTia.ToolDevelopmentKit.Path
{
    public interface IPathResolver : ICompositePathResolver<object> { }
}
