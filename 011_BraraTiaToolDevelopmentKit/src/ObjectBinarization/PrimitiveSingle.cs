/*
 * Converts a value of any of twelve primitive types, or an enum based on one of them, to a Single
 * and returns the four bytes from EndianBitConverter. Size and alignment are both 4. A null value
 * writes 0.0, and any other type throws ArgumentException. The integer cases use implicit widening
 * to float, so they never throw, but large values are rounded.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    public class PrimitiveSingle : IPrimitiveConverter
    {
        public UInt32 PrimitiveSize { get { return 4; } }

        public UInt32 PrimitiveAlign { get { return 4; } }

        public bool IsStruct { get { return false; } }

        public byte[] ToBytes(object obj)
        {
            Single result;

            if (obj == null)
            {
                return EndianBitConverter.GetBytes(default(Single));
            }

            var objType = obj.GetType();

            if (objType.IsEnum)
            {
                objType = Enum.GetUnderlyingType(objType);
            }

            switch (objType)
            {
            case var type when type == typeof(Boolean):
                // true is written as 1.0 and false as 0.0.
                result = ((Boolean)obj) ? 1 : 0; break;
            case var type when type == typeof(Byte):
                result = (Byte)obj; break;
            case var type when type == typeof(SByte):
                result = (SByte)obj; break;
            case var type when type == typeof(Char):
                result = (Char)obj; break;
            case var type when type == typeof(Int16):
                result = (Int16)obj; break;
            case var type when type == typeof(UInt16):
                result = (UInt16)obj; break;
            case var type when type == typeof(Int32):
                result = (Int32)obj; break;
            case var type when type == typeof(UInt32):
                result = (UInt32)obj; break;
            case var type when type == typeof(Int64):
                // A Single holds 24 bits of mantissa, so Int64 16777217 rounds to 16777216. The
                // same loss applies to large Int32 and UInt32 values.
                result = (Int64)obj; break;
            case var type when type == typeof(UInt64):
                result = (Single)(UInt64)obj; break;
            case var type when type == typeof(Single):
                result = (Single)obj; break;
            case var type when type == typeof(Double):
                // A double is rounded to the nearest Single. Values beyond the Single range become
                // infinity.
                result = (Single)(Double)obj; break;
            default:
                throw new ArgumentException();
            }

            return EndianBitConverter.GetBytes(result);
        }

        public string GetTypeString()
        {
            return "f32";
        }

        public string GetResString()
        {
            return "nw::ut::ResF32";
        }
    }
}
