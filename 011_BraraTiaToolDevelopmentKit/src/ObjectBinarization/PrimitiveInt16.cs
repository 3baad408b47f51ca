/*
 * Converts a boxed value of any supported primitive or enum type to a signed 16-bit short and
 * passes it to EndianBitConverter.GetBytes. The size and alignment properties both report 2.
 * ToBytes maps an enum to its underlying type, then selects one cast branch by exact type
 * identity. Unsupported types throw ArgumentException. Casts from wider or unsigned types run
 * unchecked and wrap instead of failing.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    public class PrimitiveInt16 : IPrimitiveConverter
    {
        public uint PrimitiveSize
        {
            get { return 2; }
        }

        public uint PrimitiveAlign
        {
            get { return 2; }
        }

        public bool IsStruct
        {
            get { return false; }
        }

        /// <summary>
        /// A null argument returns the encoding of short zero instead of throwing.
        /// </summary>
        public byte[] ToBytes(object obj)
        {
            short value;
            Type valueType;

            if (obj != null)
            {
                valueType = obj.GetType();
            }
            else
            {
                return EndianBitConverter.GetBytes(new short());
            }

            if (valueType.IsEnum)
            {
                valueType = Enum.GetUnderlyingType(valueType);
            }

            if (ReferenceEquals(valueType, typeof(bool)))
            {
                value = ((bool)obj) ? (short)1 : (short)0;
            }
            else if (ReferenceEquals(valueType, typeof(byte)))
            {
                // A byte or sbyte widens implicitly with no loss, and an sbyte keeps its sign.
                value = (byte)obj;
            }
            else if (ReferenceEquals(valueType, typeof(double)))
            {
                // A floating value in range drops its fraction toward zero, so -2.7 becomes -2.
                value = (short)(double)obj;
            }
            else if (ReferenceEquals(valueType, typeof(float)))
            {
                value = (short)(float)obj;
            }
            else if (ReferenceEquals(valueType, typeof(int)))
            {
                // A wider integer keeps its low 16 bits: 70000 becomes 4464.
                value = (short)(int)obj;
            }
            else if (ReferenceEquals(valueType, typeof(long)))
            {
                value = (short)(long)obj;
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
                value = (short)(uint)obj;
            }
            else if (ReferenceEquals(valueType, typeof(ulong)))
            {
                value = (short)(ulong)obj;
            }
            else if (ReferenceEquals(valueType, typeof(ushort)))
            {
                // A ushort or char above 32767 wraps negative, so 40000 becomes -25536.
                value = (short)(ushort)obj;
            }
            else if (ReferenceEquals(valueType, typeof(char)))
            {
                value = (short)(char)obj;
            }
            else
            {
                throw new ArgumentException();
            }

            return EndianBitConverter.GetBytes(value);
        }

        /// <summary>
        /// These names are constant literals and are independent of ToBytes.
        /// </summary>
        public string GetTypeString()
        {
            return "s16";
        }

        public string GetResString()
        {
            return "nw::ut::ResS16";
        }
    }
}
