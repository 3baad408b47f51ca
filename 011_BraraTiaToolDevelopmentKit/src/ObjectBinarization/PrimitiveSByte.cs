/*
 * Converts a value of any of twelve primitive types, or an enum based on one of them, to a single
 * signed byte for EndianBitConverter. Size and alignment are both 1. A null value writes zero and
 * any other type throws ArgumentException. Because almost every source type is wider, most cases
 * narrow the value, and in the default unchecked context the result depends only on the low eight
 * bits.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    public class PrimitiveSByte : IPrimitiveConverter
    {
        public UInt32 PrimitiveSize { get { return 1; } }

        public UInt32 PrimitiveAlign { get { return 1; } }

        public bool IsStruct { get { return false; } }

        public byte[] ToBytes(object obj)
        {
            SByte result;

            if (obj == null)
            {
                // A null value still takes up its byte, written as zero.
                return EndianBitConverter.GetBytes(default(SByte));
            }

            var objType = obj.GetType();

            if (objType.IsEnum)
            {
                objType = Enum.GetUnderlyingType(objType);
            }

            switch (objType)
            {
            case var type when type == typeof(Boolean):
                result = ((Boolean)obj) ? (SByte)1 : (SByte)0; break;
            case var type when type == typeof(Byte):
                // Values above 127 wrap around, so Byte 200 becomes -56 (200 - 256).
                result = (SByte)(Byte)obj; break;
            case var type when type == typeof(SByte):
                result = (SByte)obj; break;
            case var type when type == typeof(Char):
                result = (SByte)(Char)obj; break;
            case var type when type == typeof(Int16):
                result = (SByte)(Int16)obj; break;
            case var type when type == typeof(UInt16):
                result = (SByte)(UInt16)obj; break;
            case var type when type == typeof(Int32):
                // Only the low byte is kept, so Int32 300 (0x12C) becomes 44 (0x2C).
                result = (SByte)(Int32)obj; break;
            case var type when type == typeof(UInt32):
                result = (SByte)(UInt32)obj; break;
            case var type when type == typeof(Int64):
                result = (SByte)(Int64)obj; break;
            case var type when type == typeof(UInt64):
                result = (SByte)(UInt64)obj; break;
            case var type when type == typeof(Single):
                result = (SByte)(Single)obj; break;
            case var type when type == typeof(Double):
                // An in-range double is cut off toward zero, so -3.7 becomes -3.
                result = (SByte)(Double)obj; break;
            default:
                throw new ArgumentException();
            }

            return EndianBitConverter.GetBytes(result);
        }

        public string GetTypeString()
        {
            return "s8";
        }

        public string GetResString()
        {
            return "nw::ut::ResS8";
        }
    }
}
