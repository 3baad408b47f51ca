/*
 * Uses reflection to collect the values of a type's public static properties and fields whose
 * declared type is exactly TType.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace BraraTia.SoundFoundation.Core.Reflection
{
    public static class ObjectFinder
    {
        public static IEnumerable<TType> FindStaticValues<TType>(Type type, BindingFlags targetFlags)
        {
            // Because this method is an iterator, the exception is thrown only when enumeration
            // starts, not at the call.
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            // Properties are yielded first, then fields; the exact type match skips members
            // declared as a subclass of TType.
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Static | BindingFlags.Public | targetFlags))
                if (property.PropertyType == typeof(TType))
                    yield return (TType)property.GetValue(null, null);

            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | targetFlags))
                if (field.FieldType == typeof(TType))
                    yield return (TType)field.GetValue(null);
        }
    }
}
