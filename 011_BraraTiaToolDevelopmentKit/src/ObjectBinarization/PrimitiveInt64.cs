/*
 * Converts a value of any of twelve primitive types, or an enum based on one of them, to an Int64
 * and returns the bytes EndianBitConverter produces for it. It reports 8 bytes for both size and
 * alignment. A null value writes zero, and any other type throws ArgumentException. GetTypeString
 * and GetResString return fixed tags for this converter.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    public class PrimitiveInt64 : IPrimitiveConverter
    {
        public UInt32 PrimitiveSize { get { return 8; } }

        public UInt32 PrimitiveAlign { get { return 8; } }

        public bool IsStruct { get { return false; } }

        public byte[] ToBytes(object obj)
        {
            Int64 result;

            if (obj == null)
            {
                // A null value gives the bytes of zero, so a missing value still fills its 8
                // bytes.
                return EndianBitConverter.GetBytes(default(Int64));
            }

            var objType = obj.GetType();

            // An enum is routed by its underlying type and then unboxed as that type, which the
            // runtime allows for a boxed enum.
            if (objType.IsEnum)
            {
                objType = Enum.GetUnderlyingType(objType);
            }

            switch (objType)
            {
            case var type when type == typeof(Boolean):
                // true is written as 1 and false as 0.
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
                result = (Int64)obj; break;
            case var type when type == typeof(UInt64):
                // In an unchecked context the bit pattern is kept, so UInt64.MaxValue becomes -1.
                result = (Int64)(UInt64)obj; break;
            case var type when type == typeof(Single):
                // The fraction is cut off toward zero, so 2.9f gives 2 and -2.9f gives -2.
                result = (Int64)(Single)obj; break;
            case var type when type == typeof(Double):
                result = (Int64)(Double)obj; break;
            default:
                throw new ArgumentException();
            }
            
            return EndianBitConverter.GetBytes(result);
        }

        public string GetTypeString()
        {
            return "s64";
        }

        public string GetResString()
        {
            return "nw::ut::ResS64";
        }
    }
}
