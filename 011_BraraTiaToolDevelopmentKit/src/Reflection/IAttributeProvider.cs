/*
 * Uniform attribute access over an ICustomAttributeProvider. Attributes lists every attribute, and
 * the Has, Get and GetAttributes methods filter by attribute type, each in a Type form and a
 * generic form.
 */
using System;
using System.Reflection;
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Reflection
{
    public interface IAttributeProvider
    {
        ICustomAttributeProvider Info { get; }

        IEnumerable<Attribute> Attributes { get; }

        bool HasAttribute(Type attrType);
        bool HasAttribute<TAttribute>() where TAttribute : Attribute;

        Attribute GetAttribute(Type attrType);
        TAttribute GetAttribute<TAttribute>() where TAttribute : Attribute;

        IEnumerable<Attribute> GetAttributes(Type attrType);
        IEnumerable<TAttribute> GetAttributes<TAttribute>() where TAttribute : Attribute;
    }
}
