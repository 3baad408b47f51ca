/*
 * Gives the generic composite path resolver its steps through the resource tree: to the root, to
 * the parent, or to a named child. It also acts as its own tracer.
 */
using System.Linq;

namespace BraraTia.ToolDevelopmentKit.Resources
{
internal class ResourcePathResolver :
    Path.CompositePathResolver<IResource>,
    IResourcePathResolver,
    Path.ICompositePathTracer<IResource>
{
    public IResource GetAbsolute(IResource from)
    {
        IResource absolute = from;

        // Climbs parents until one has none; that node is the root.
        while (absolute.Parent != null)
        {
            absolute = absolute.Parent;
        }

        return absolute;
    }
    public IResource GetParent(IResource from)
    {
        return from.Parent;
    }
    public IResource GetChild(IResource from, string childName, bool childIsContainer)
    {
        var container = from as IResourceContainer;
        if (container == null)
        {
            // A non-container has no children, so any child step from it returns null.
            return null;
        }

        return container.GetChild(childName, childIsContainer);
    }

    protected override Path.ICompositePathTracer<IResource> GetTracer(IResource from, Path.IPathAnalyzer analyzer)
    {
        // The resolver holds no fields, so the same instance can serve any start node and any
        // analyzer.
        return this;
    }
}

}
