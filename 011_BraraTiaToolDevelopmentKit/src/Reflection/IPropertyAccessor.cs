/*
 * Declares a valued accessor for a property. It adds get, extract and set overloads that take an
 * index argument array, and it exposes the property's reflection info and its abstract, virtual
 * and override flags.
 */
using System.Collections.Generic;
using System.Reflection;

namespace BraraTia.ToolDevelopmentKit.Reflection
{
    public interface IPropertyAccessor : IValuedMemberAccessor
    {
        PropertyInfo Info { get; }

        bool IsAbstract { get; }
        bool IsVirtual { get; }
        bool IsOverride { get; }

        object GetValue( object obj, object[] index );
        IEnumerable<object> ExtractValues( object obj, object[] index );

        void SetValue( object obj, object value, object[] index );
    }
}
