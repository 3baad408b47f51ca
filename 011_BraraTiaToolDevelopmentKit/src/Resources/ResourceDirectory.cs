/*
 * A concrete container that keeps its children in an observable list built with this directory.
 * AddChild, RemoveChild and enumeration work directly on that list.
 */
using System.Collections.Generic;
using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.ToolDevelopmentKit.Resources
{
public class ResourceDirectory : ResourceContainer, IResourceDirectory
{
    private readonly IList<IResource> resources;

    protected internal ResourceDirectory()
    {
        this.resources = new ObservableChildList<IResourceContainer, IResource>(this);
    }

    public IList<IResource> Resources
    {
        // The live list is exposed, so adding or removing through it bypasses the AddChild and
        // RemoveChild overrides.
        get { return this.resources; }
    }

    public override void Clear()
    {
        // Walks backwards so that removing the item at i does not shift the indexes still to be
        // visited. Nested containers are emptied before they are removed.
        for (int i = this.resources.Count - 1; i >= 0; i--)
        {
            var resource = this.resources[i];
            var resourceContainer = resource as IResourceContainer;
            if (resourceContainer != null)
            {
                resourceContainer.Clear();
            }

            RemoveChild(resource);
        }
    }

    public override void AddChild(IResource resource)
    {
        this.resources.Add(resource);
    }
    public override bool RemoveChild(IResource resource)
    {
        return this.resources.Remove(resource);
    }

    public override IEnumerator<IResource> GetEnumerator()
    {
        return this.resources.GetEnumerator();
    }
}

}
