/*
 * Generic helpers for an enum type TEnum: listing and counting its values, Flags detection, and
 * conversions between the enum and integers or other values, all through System.Enum and
 * reflection on typeof(TEnum).
 */
using System;
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit
{
    public static class EnumUtility<TEnum>
        where TEnum : struct
    {
        static EnumUtility()
        {
            // Runs once per TEnum. Being an Assertion, this enum check exists only in DEBUG
            // builds.
            Assertion.Argument.True(typeof(TEnum).IsEnum);
        }


        public static void GetValues(IList<TEnum> list)
        {
            Ensure.Argument.NotNull(list);

            foreach (var value in Enum.GetValues(typeof(TEnum)))
            {
                TEnum item = (TEnum)value;
                list.Add(item);
            }
        }


        public static bool IsFlags()
        {
            var attributes = typeof(TEnum).GetCustomAttributes(typeof(FlagsAttribute), false);

            return attributes.Length > 0;
        }


        public static int GetLength()
        {
            return Enum.GetValues(typeof(TEnum)).Length;
        }


        public static TEnum ToEnum(int value)
        {
            return (TEnum)Enum.ToObject(typeof(TEnum), value);
        }


        public static TEnum ToEnum(float value)
        {
            // The cast truncates toward zero: 2.9f gives 2 and -1.5f gives -1.
            return (TEnum)Enum.ToObject(typeof(TEnum), (int)value);
        }


        public static TEnum ToEnum(object value)
        {
            return (TEnum)Enum.ToObject(typeof(TEnum), value);
        }


        public static int ToInt(TEnum value)
        {
            // Unboxing requires an int underlying type, so an enum based on byte or long throws
            // InvalidCastException here.
            return (int)(object)value;
        }
    }
}
