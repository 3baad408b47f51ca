/*
 * Abstraction over a reflected field. It exposes the FieldInfo members and signatures it needs,
 * plus a generic attribute lookup and the underlying MemberInfo, so fields can be read and written
 * through one surface.
 */
using System;
using System.Reflection;
using System.Globalization;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    public interface IFieldInfo
    {
        MemberInfo MemberInfo { get; }
        FieldAttributes Attributes { get; }
        Type DeclaringType { get; }
        Type FieldType { get; }
        bool IsSpecialName { get; }
        MemberTypes MemberType { get; }
        string Name { get; }
        Type ReflectedType { get; }
    
        object[] GetCustomAttributes(bool inherit);
        object[] GetCustomAttributes(Type attributeType, bool inherit);
        TAttribute[] GetCustomAttributes<TAttribute>(bool inherit) where TAttribute : System.Attribute;
    
        object GetValue(object obj);
    
        bool IsDefined(Type attributeType, bool inherit);
    
        void SetValue(object obj, object value);
        /// <summary>
        /// Same parameters as the five-argument FieldInfo.SetValue: binding flags, binder and
        /// culture.
        /// </summary>
        void SetValue(object obj, object value, BindingFlags invokeAttr, Binder binder, CultureInfo culture);
    }
}
