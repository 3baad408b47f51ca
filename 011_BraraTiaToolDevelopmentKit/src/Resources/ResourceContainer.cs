/*
 * A tree node that holds child resources and gives path-based access to them. Add and Remove
 * resolve a path through Get, which hands it to a fresh ResourcePathResolver starting from this
 * container, then call the target parent's AddChild or RemoveChild from a subclass. Clear and
 * Search walk the tree depth-first, recursing into nested containers.
 */
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Resources
{
public abstract class ResourceContainer : Resource, IResourceContainer
{
    protected internal ResourceContainer()
    {
    }

    public virtual bool Add(string locationPath, IResource resource)
    {
        // A path that resolves to nothing, or to a non-container, returns false and adds nothing.
        var parent = Get(locationPath) as IResourceContainer;
        if (parent == null)
        {
            return false;
        }

        parent.AddChild(resource);
        return true;
    }
    public virtual IResource Remove(string resourcePath)
    {
        var resource = Get(resourcePath);
        // The root has no parent, so it cannot be removed and returns null, just like an
        // unresolved path.
        if (resource == null || resource.Parent == null)
        {
            return null;
        }

        if (!resource.Parent.RemoveChild(resource))
        {
            return null;
        }

        return resource;
    }

    public virtual void Clear()
    {
        foreach (var resource in this)
        {
            var resourceContainer = resource as IResourceContainer;
            if (resourceContainer != null)
            {
                resourceContainer.Clear();
            }

            RemoveChild(resource);
        }
    }

    public virtual IResource Get(string path)
    {
        IResourcePathResolver resolver = new ResourcePathResolver();
        return resolver.Resolve(this, path);
    }

    public virtual void Search(IResourceQuery query)
    {
        Ensure.Argument.NotNull(query);

        if (query.IsInterrupt)
        {
            return;
        }

        // The walk is pre-order: the container itself goes to Transact before its children, and
        // each nested container transacts itself when its Search recurses.
        query.Transact(this);
        
        foreach (var resource in this)
        {
            // The same query is checked before every child at every level, so setting IsInterrupt
            // stops the whole walk.
            if (query.IsInterrupt)
            {
                return;
            }

            var resourceContainer = resource as IResourceContainer;
            if (resourceContainer != null)
            {
                resourceContainer.Search(query);
            }
            else
            {
                query.Transact(resource);
            }
        }
    }

    public virtual IResource GetChild(string name, bool isContainer)
    {
        foreach (var resource in this)
        { 
            // Returns the first child whose Name matches exactly, or null.
            if (resource.Name == name)
            {
                return resource;
            }
        }

        return null;
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public abstract void AddChild(IResource resouce);
    public abstract bool RemoveChild(IResource resource);

    public abstract IEnumerator<IResource> GetEnumerator();
}

}
