/*
 * Declares an accessor for a member that holds a value: it reads and writes that value on a given
 * object, reports the value type and element type, and extracts values when the value is
 * enumerable.
 */
using System;
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Reflection
{
    public interface IValuedMemberAccessor : IMemberAccessor
    {
        Type ValueType { get; }
        Type ElementValueType { get; }

        bool IsEnumerable { get; }

        object GetValue( object obj );
        IEnumerable<object> ExtractValues( object obj );

        void SetValue( object obj, object value );
    }
}
