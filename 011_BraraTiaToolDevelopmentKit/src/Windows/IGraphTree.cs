/*
 * Declares a graph object that holds a list of other graph objects.
 */
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    public interface IGraphTree : IGraphObject
    {
        IList<IGraphObject> Objects {
            get;
        }
    }
}
