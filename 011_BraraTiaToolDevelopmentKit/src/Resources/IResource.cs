/*
 * Declares a named resource that has a path, belongs to a container and raises property change
 * notifications.
 */
using System.ComponentModel;

namespace BraraTia.ToolDevelopmentKit.Resources
{
    public interface IResource : INamedObject ,
        IChildObject<IResourceContainer> ,
        INotifyPropertyChanged
    {
        string Path {
            get;
        }
    }
}
