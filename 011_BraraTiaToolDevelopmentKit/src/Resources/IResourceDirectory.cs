/*
 * Declares a resource container that exposes its resources as a list.
 */
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Resources
{
    public interface IResourceDirectory : IResourceContainer
    {
        IList<IResource> Resources {
            get;
        }
    }
}
