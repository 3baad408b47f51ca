/*
 * Base for the searches that ResourceContainer.Search runs. Subclasses decide in Transact which
 * visited resources go into Results, and can override IsInterrupt to end the walk early.
 */
using System.Collections.Generic;
using BraraTia.ToolDevelopmentKit.Collections;
using BraraTia.ToolDevelopmentKit.ComponentModel;

namespace BraraTia.ToolDevelopmentKit.Resources
{
public abstract class ResourceQuery : ObservableObject, IResourceQuery
{
    private readonly IList<IResource> results = new ObservableInstanceList<IResource>();

    protected ResourceQuery()
    {
    }

    public virtual bool IsInterrupt
    {
        // This is false by default, so a search visits the whole tree.
        get { return false; }
    }

    public IList<IResource> Results
    {
        get { return this.results; }
    }

    public abstract object Clone();

    public virtual void Set(object source)
    {
        Set(source as IResourceQuery);
    }
    public virtual void Set(IResourceQuery query)
    {
        Ensure.Argument.NotNull(query);

        // Results are replaced, not merged: the same list object is cleared and refilled with the
        // source's resource references.
        Results.Clear();

        foreach (var resource in query.Results)
        {
            Results.Add(resource);
        }
    }

    public abstract void Transact(IResource resource);
}

}
