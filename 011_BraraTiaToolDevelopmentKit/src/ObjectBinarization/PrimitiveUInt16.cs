/*
 * Converts a value of any of twelve primitive types, or an enum based on one of them, to a UInt16
 * and returns the two bytes from EndianBitConverter. Size and alignment are both 2. A null value
 * writes zero, and any other type throws ArgumentException. Signed and wider sources are narrowed
 * by casting, so in the default unchecked context the result keeps only the low 16 bits.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    public class PrimitiveUInt16 : IPrimitiveConverter
    {
        public UInt32 PrimitiveSize { get { return 2; } }

        public UInt32 PrimitiveAlign { get { return 2; } }

        public bool IsStruct { get { return false; } }

        public byte[] ToBytes(object obj)
        {
            UInt16 result;

            if (obj == null)
            {
                return EndianBitConverter.GetBytes(default(UInt16));
            }

            var objType = obj.GetType();

            if (objType.IsEnum)
            {
                objType = Enum.GetUnderlyingType(objType);
            }

            switch (objType)
            {
            case var type when type == typeof(Boolean):
                // true becomes 1 and false becomes 0.
                result = ((Boolean)obj) ? (UInt16)1 : (UInt16)0; break;
            case var type when type == typeof(Byte):
                result = (UInt16)(Byte)obj; break;
            case var type when type == typeof(SByte):
                // Negative values wrap around, so SByte -1 becomes 65535.
                result = (UInt16)(SByte)obj; break;
            case var type when type == typeof(Char):
                // A char is written as its UTF-16 code unit unchanged, so 'A' becomes 65.
                result = (UInt16)(Char)obj; break;
            case var type when type == typeof(Int16):
                result = (UInt16)(Int16)obj; break;
            case var type when type == typeof(UInt16):
                result = (UInt16)obj; break;
            case var type when type == typeof(Int32):
                // Only the low 16 bits are kept, so Int32 70000 becomes 4464 (70000 - 65536).
                result = (UInt16)(Int32)obj; break;
            case var type when type == typeof(UInt32):
                result = (UInt16)(UInt32)obj; break;
            case var type when type == typeof(Int64):
                result = (UInt16)(Int64)obj; break;
            case var type when type == typeof(UInt64):
                result = (UInt16)(UInt64)obj; break;
            case var type when type == typeof(Single):
                result = (UInt16)(Single)obj; break;
            case var type when type == typeof(Double):
                // An in-range double is cut off toward zero, so 65535.9 becomes 65535.
                result = (UInt16)(Double)obj; break;
            default:
                throw new ArgumentException();
            }

            return EndianBitConverter.GetBytes(result);
        }

        public string GetTypeString()
        {
            return "u16";
        }

        public string GetResString()
        {
            return "nw::ut::ResU16";
        }
    }
}
