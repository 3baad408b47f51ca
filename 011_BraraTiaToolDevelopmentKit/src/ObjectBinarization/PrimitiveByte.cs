/*
 * Converts a boxed value of any supported primitive or enum type to one unsigned byte and passes
 * it to EndianBitConverter.GetBytes. The properties and the two string methods return fixed
 * metadata for this 8-bit unsigned case. ToBytes first finds the runtime type and replaces an enum
 * with its underlying integral type. It then picks exactly one cast branch by type identity, so
 * nothing falls through to another branch. Narrowing casts here run unchecked, so wider integers
 * keep only their low 8 bits.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    public class PrimitiveByte : IPrimitiveConverter
    {
        public uint PrimitiveSize
        {
            get { return 1; }
        }

        public uint PrimitiveAlign
        {
            get { return 1; }
        }

        public bool IsStruct
        {
            get { return false; }
        }

        /// <summary>
        /// A null argument returns the encoding of byte zero instead of failing. Any type not
        /// listed below, such as decimal or string, throws ArgumentException.
        /// </summary>
        public byte[] ToBytes(object obj)
        {
            byte value;
            Type valueType;

            if (obj != null)
            {
                valueType = obj.GetType();
            }
            else
            {
                return EndianBitConverter.GetBytes(new byte());
            }

            // Enums are matched through their underlying type, so an enum declared over short
            // takes the short branch below.
            if (valueType.IsEnum)
            {
                valueType = Enum.GetUnderlyingType(valueType);
            }

            // Each type has a single Type object, so ReferenceEquals tests exact type identity; a
            // boxed int never matches the long branch.
            if (ReferenceEquals(valueType, typeof(bool)))
            {
                value = ((bool)obj) ? (byte)1 : (byte)0;
            }
            else if (ReferenceEquals(valueType, typeof(byte)))
            {
                value = (byte)obj;
            }
            else if (ReferenceEquals(valueType, typeof(double)))
            {
                // A floating value in byte range drops its fraction, for example 3.9 becomes 3.
                value = (byte)(double)obj;
            }
            else if (ReferenceEquals(valueType, typeof(float)))
            {
                value = (byte)(float)obj;
            }
            else if (ReferenceEquals(valueType, typeof(int)))
            {
                // Integer narrowing keeps the low 8 bits: 300 (0x12C) becomes 44 (0x2C), and in
                // the sbyte branch -1 becomes 255.
                value = (byte)(int)obj;
            }
            else if (ReferenceEquals(valueType, typeof(long)))
            {
                value = (byte)(long)obj;
            }
            else if (ReferenceEquals(valueType, typeof(sbyte)))
            {
                value = (byte)(sbyte)obj;
            }
            else if (ReferenceEquals(valueType, typeof(short)))
            {
                value = (byte)(short)obj;
            }
            else if (ReferenceEquals(valueType, typeof(uint)))
            {
                value = (byte)(uint)obj;
            }
            else if (ReferenceEquals(valueType, typeof(ulong)))
            {
                value = (byte)(ulong)obj;
            }
            else if (ReferenceEquals(valueType, typeof(ushort)))
            {
                value = (byte)(ushort)obj;
            }
            else if (ReferenceEquals(valueType, typeof(char)))
            {
                // A char keeps only the low byte of its code, so U+263A becomes 0x3A.
                value = (byte)(char)obj;
            }
            else
            {
                throw new ArgumentException();
            }

            return EndianBitConverter.GetBytes(value);
        }

        /// <summary>
        /// These names are constant literals and do not depend on any value passed to ToBytes.
        /// </summary>
        public string GetTypeString()
        {
            return "u8";
        }

        public string GetResString()
        {
            return "nw::ut::ResU8";
        }
    }
}
