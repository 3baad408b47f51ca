/*
 * Reflection accessors that wrap a Type and its members. A class accessor lists its members by
 * kind, by index or by name, links to the accessor for its base class, and refers to an
 * ITypeAccessorManager. The field accessor types Info as FieldInfo.
 */
using System;
using System.Reflection;
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Reflection
{
    public interface IClassAccessor : IMemberAccessor
    {
        ITypeAccessorManager AccessorManager { get; set; }
        Type Info { get; }
        IClassAccessor Base { get; }
        IEnumerable<IMemberAccessor> Members { get; }
        IEnumerable<IValuedMemberAccessor> ValuedMembers { get; }
        IEnumerable<IFieldAccessor> Fields { get; }
        IEnumerable<IPropertyAccessor> Properties { get; }
        IEnumerable<IMethodAccessor> Methods { get; }

        IMemberAccessor GetMember(int index);
        /// <summary>
        /// Returns a set because one name can match several members, such as method overloads.
        /// </summary>
        HashSet<IMemberAccessor> GetMembers(string name);
    }

    public interface IFieldAccessor : IValuedMemberAccessor
    {
        FieldInfo Info { get; }
    }

    public interface IMemberAccessor : IAttributeProvider
    {
        MemberInfo Info { get; }
        string Name { get; }
    }
}
