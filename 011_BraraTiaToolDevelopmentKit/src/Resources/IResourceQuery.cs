/*
 * Declares a resource query that can be cloned and set from another query. Resources are passed to
 * it through Transact, and it collects results and exposes an interrupt flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace BraraTia.ToolDevelopmentKit.Resources
{
    public interface IResourceQuery : ICloneable , INotifyPropertyChanged , ISettable
    {
        bool IsInterrupt {
            get;
        }
        IList<IResource> Results {
            get;
        }

        void Set( IResourceQuery query );

        void Transact( IResource resource );
    }
}
