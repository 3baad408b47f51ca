/*
 * Extension methods on Type: IsStruct picks non-primitive, non-enum value types, and
 * GetElementTypeEx uses IsEnumerable to find what a sequence yields.
 */
using BraraTia.ToolDevelopmentKit;
using System;
using System.Collections.Generic;

namespace BraraTia.SoundFoundation.Core.Reflection
{
    public static class TypeEx
    {
        public static bool IsStruct(this Type type)
        {
            Ensure.Argument.NotNull(type);

            // decimal and DateTime count as structs here; int and enums do not.
            return
                type.IsValueType &&
                !type.IsPrimitive &&
                !type.IsEnum;
        }

        public static bool IsEnumerable(this Type type)
        {
            Ensure.Argument.NotNull(type);
            return TypeUtility.HasInterface(type, typeof(System.Collections.IEnumerable));
        }

        public static Type GetElementTypeEx(this Type type)
        {
            Ensure.Argument.NotNull(type);

            // A type that is not a sequence gives null, while a sequence whose element type cannot
            // be found gives object.
            if (!type.IsEnumerable())
            {
                return null;
            }

            // 配列のとき.
            Type elementType = type.GetElementType();
            if (elementType != null)
            {
                return elementType;
            }

            // This check is needed because GetInterfaces on IEnumerable<T> itself does not list
            // that interface.
            if (type.IsGenericType &&
                type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IEnumerable<>))
            {
                // IEnumerable<T> 型のとき.
                return type.GetGenericArguments()[0];
            }

            // A List<int> or a string gives int or char here. With several IEnumerable<T>
            // interfaces the first one found wins, and GetInterfaces returns them in no set order.
            Type[] interfaces = type.GetInterfaces();
            foreach (Type i in interfaces)
            {
                if (!i.IsGenericType) { continue; }
                if (i.GetGenericTypeDefinition() != typeof(System.Collections.Generic.IEnumerable<>)) { continue; }
                // IEnumerable<T> を実装しているとき.
                return i.GetGenericArguments()[0];
            }

            return typeof(object);
        }
    }
}
