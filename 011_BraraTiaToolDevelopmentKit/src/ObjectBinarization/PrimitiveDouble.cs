/*
 * Widens a boxed value of any supported primitive or enum type to a double and passes it to
 * EndianBitConverter.GetBytes. The size and alignment properties both report 8. As in the other
 * converters, an enum is first replaced by its underlying type, and one branch is chosen by exact
 * type identity. Unlisted types throw ArgumentException. No branch truncates, but the largest
 * integers can be rounded.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    public class PrimitiveDouble : IPrimitiveConverter
    {
        public uint PrimitiveSize
        {
            get { return 8; }
        }

        public uint PrimitiveAlign
        {
            get { return 8; }
        }

        public bool IsStruct
        {
            get { return false; }
        }

        /// <summary>
        /// A null argument returns the encoding of 0.0 instead of throwing.
        /// </summary>
        public byte[] ToBytes(object obj)
        {
            double value;
            Type valueType;

            if (obj != null)
            {
                valueType = obj.GetType();
            }
            else
            {
                return EndianBitConverter.GetBytes(new double());
            }

            if (valueType.IsEnum)
            {
                valueType = Enum.GetUnderlyingType(valueType);
            }

            if (ReferenceEquals(valueType, typeof(bool)))
            {
                // true and false become 1.0 and 0.0.
                value = ((bool)obj) ? 1 : 0;
            }
            else if (ReferenceEquals(valueType, typeof(byte)))
            {
                value = (byte)obj;
            }
            else if (ReferenceEquals(valueType, typeof(double)))
            {
                value = (double)obj;
            }
            else if (ReferenceEquals(valueType, typeof(float)))
            {
                // A float widens exactly, so its value is kept unchanged.
                value = (float)obj;
            }
            else if (ReferenceEquals(valueType, typeof(int)))
            {
                value = (int)obj;
            }
            else if (ReferenceEquals(valueType, typeof(long)))
            {
                // A long or ulong can round, because a double holds 53 significant bits:
                // 9007199254740993 becomes 9007199254740992.
                value = (long)obj;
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
                value = (uint)obj;
            }
            else if (ReferenceEquals(valueType, typeof(ulong)))
            {
                value = (ulong)obj;
            }
            else if (ReferenceEquals(valueType, typeof(ushort)))
            {
                value = (ushort)obj;
            }
            else if (ReferenceEquals(valueType, typeof(char)))
            {
                // A char becomes its numeric code, so 'A' gives 65.0.
                value = (char)obj;
            }
            else
            {
                throw new ArgumentException();
            }

            return EndianBitConverter.GetBytes(value);
        }

        /// <summary>
        /// The type and resource names are fixed literals that do not vary with the value
        /// converted.
        /// </summary>
        public string GetTypeString()
        {
            return "f64";
        }

        public string GetResString()
        {
            return "nw::ut::ResF64";
        }
    }
}
