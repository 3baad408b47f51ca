/*
 * Resource-specific forms of the generic factory and path resolver interfaces, plus a query
 * carrying a settable Name.
 */
using BraraTia.ToolDevelopmentKit.Factory;

namespace BraraTia.ToolDevelopmentKit.Resources
{
    public interface IResourceFactory : INameFactory<IResource> { }

    public interface IResourcePathResolver : Path.ICompositePathResolver<IResource> { }

    public interface INameQuery : IResourceQuery
    {
        string Name { get; set; }
    }
}
