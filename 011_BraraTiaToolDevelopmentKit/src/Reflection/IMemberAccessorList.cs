/*
 * Declares a list of member accessors that can also be looked up by a string key, with each key
 * giving a set of accessors.
 */
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Reflection
{
    public interface IMemberAccessorList : IList<IMemberAccessor>
    {
        HashSet<IMemberAccessor> GetValues( string key );
        bool TryGetValues( string key, out HashSet<IMemberAccessor> values );

        bool ContainsKey( string key );
    }
}
