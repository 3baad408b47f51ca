/*
 * Declares a source of class accessors looked up by type, with an event for filtering types.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.Reflection
{
    public interface ITypeAccessorManager
    {
        event EventHandler<TypeFilterEventArgs> TypeFilter;

        IClassAccessor GetAccessor( Type type );
    }
}
