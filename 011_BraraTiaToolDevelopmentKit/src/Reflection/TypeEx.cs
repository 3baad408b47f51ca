/*
 * Reflection helpers that decide whether a type implements IEnumerable and which element type it
 * yields; the property and field accessors use both.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Reflection
{
    internal static class TypeEx
    {
        public static bool IsEnumerable(this Type type)
        {
            Ensure.Argument.NotNull(type);
            return TypeUtility.HasInterface(type, typeof(IEnumerable));
        }

        public static Type GetElementTypeEx(this Type type)
        {
            // Checks in order: array element type (int[] gives int), the type itself being
            // IEnumerable<T>, then the first generic IEnumerable<> among its interfaces. A
            // non-enumerable type gives null, and a type with no generic form, such as ArrayList,
            // gives object.
            Ensure.Argument.NotNull(type);
            Type elementType;
            if (type.IsEnumerable() == false)
                return null;

            elementType = type.GetElementType();
            if (elementType != null) return elementType;

            if (type.IsGenericType)
            {
                var genericArgs = type.GetGenericArguments();
                if (type.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                    return genericArgs[0];
            }

            foreach (var interfaceType in type.GetInterfaces())
            {
                if (interfaceType.IsGenericType == false)
                    continue;

                var genericArgs = interfaceType.GetGenericArguments();
                if (interfaceType.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                    return genericArgs[0];
            }

            return typeof(object);
        }
    }
}
