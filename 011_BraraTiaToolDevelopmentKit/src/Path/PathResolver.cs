/*
 * Fixes the composite resolver's item type to object for IPathResolver.
 */
namespace BraraTia.ToolDevelopmentKit.Path
{
    public abstract class PathResolver : CompositePathResolver<object>, IPathResolver
    {

    }
}
