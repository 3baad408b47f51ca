/*
 * Converts a boxed value of any supported primitive or enum type to a signed 32-bit int and passes
 * it to EndianBitConverter.GetBytes. The size and alignment properties both report 4. ToBytes maps
 * an enum to its underlying type and then takes the single branch whose type matches exactly.
 * Types that are not listed throw ArgumentException. Casts from long, uint and ulong run unchecked
 * and wrap instead of failing.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    public class PrimitiveInt32 : IPrimitiveConverter
    {
        public uint PrimitiveSize
        {
            get { return 4; }
        }

        public uint PrimitiveAlign
        {
            get { return 4; }
        }

        public bool IsStruct
        {
            get { return false; }
        }

        /// <summary>
        /// A null argument returns the encoding of int zero rather than throwing.
        /// </summary>
        public byte[] ToBytes(object obj)
        {
            int value;
            Type valueType;

            if (obj != null)
            {
                valueType = obj.GetType();
            }
            else
            {
                return EndianBitConverter.GetBytes(new int());
            }

            if (valueType.IsEnum)
            {
                valueType = Enum.GetUnderlyingType(valueType);
            }

            if (ReferenceEquals(valueType, typeof(bool)))
            {
                value = ((bool)obj) ? 1 : 0;
            }
            else if (ReferenceEquals(valueType, typeof(byte)))
            {
                value = (byte)obj;
            }
            else if (ReferenceEquals(valueType, typeof(double)))
            {
                // A floating value in range drops its fraction toward zero, so 7.99 becomes 7.
                value = (int)(double)obj;
            }
            else if (ReferenceEquals(valueType, typeof(float)))
            {
                value = (int)(float)obj;
            }
            else if (ReferenceEquals(valueType, typeof(int)))
            {
                value = (int)obj;
            }
            else if (ReferenceEquals(valueType, typeof(long)))
            {
                // A long or ulong keeps its low 32 bits: 0x100000005 becomes 5.
                value = (int)(long)obj;
            }
            else if (ReferenceEquals(valueType, typeof(sbyte)))
            {
                value = (sbyte)obj;
            }
            else if (ReferenceEquals(valueType, typeof(short)))
            {
                value = (short)obj;
            }
            else if (ReferenceEquals(valueType, typeof(uint)))
            {
                // A uint above int.MaxValue wraps negative, so 3000000000 becomes -1294967296.
                value = (int)(uint)obj;
            }
            else if (ReferenceEquals(valueType, typeof(ulong)))
            {
                value = (int)(ulong)obj;
            }
            else if (ReferenceEquals(valueType, typeof(ushort)))
            {
                // A ushort or char widens without change, so 'A' gives 65.
                value = (ushort)obj;
            }
            else if (ReferenceEquals(valueType, typeof(char)))
            {
                value = (char)obj;
            }
            else
            {
                throw new ArgumentException();
            }

            return EndianBitConverter.GetBytes(value);
        }

        /// <summary>
        /// The type and resource names are fixed literals, whatever value is converted.
        /// </summary>
        public string GetTypeString()
        {
            return "s32";
        }

        public string GetResString()
        {
            return "nw::ut::ResS32";
        }
    }
}
