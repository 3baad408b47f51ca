/*
 * Converts a boxed value of any supported primitive or enum type to a 16-bit char and passes it to
 * EndianBitConverter.GetBytes. ToBytes resolves the runtime type, maps an enum to its underlying
 * integral type, and selects one cast branch by exact type identity. Anything outside the listed
 * types throws ArgumentException. Narrowing casts run unchecked, so wider integers keep only their
 * low 16 bits.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    /// <summary>
    /// Converts supported values to a 16-bit char; the size below states the 2 bytes a char holds,
    /// and the alignment below states 1.
    /// </summary>
    public class PrimitiveChar : IPrimitiveConverter
    {
        public uint PrimitiveSize
        {
            get { return 2; }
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
        /// A null argument returns the encoding of char zero ('\0') rather than throwing.
        /// </summary>
        public byte[] ToBytes(object obj)
        {
            char value;
            Type valueType;

            if (obj != null)
            {
                valueType = obj.GetType();
            }
            else
            {
                return EndianBitConverter.GetBytes(new char());
            }

            // An enum takes the branch of its underlying type, for example an enum over byte takes
            // the byte branch.
            if (valueType.IsEnum)
            {
                valueType = Enum.GetUnderlyingType(valueType);
            }

            if (ReferenceEquals(valueType, typeof(bool)))
            {
                value = ((bool)obj) ? (char)1 : (char)0;
            }
            else if (ReferenceEquals(valueType, typeof(byte)))
            {
                value = (char)(byte)obj;
            }
            else if (ReferenceEquals(valueType, typeof(double)))
            {
                // Floating values pass through ushort first, so 65.9 becomes 65, the character
                // 'A'.
                value = (char)(ushort)(double)obj;
            }
            else if (ReferenceEquals(valueType, typeof(float)))
            {
                value = (char)(ushort)(float)obj;
            }
            else if (ReferenceEquals(valueType, typeof(int)))
            {
                // Only the low 16 bits of a wider integer survive: 0x1F600 becomes 0xF600.
                value = (char)(int)obj;
            }
            else if (ReferenceEquals(valueType, typeof(long)))
            {
                value = (char)(long)obj;
            }
            else if (ReferenceEquals(valueType, typeof(sbyte)))
            {
                // A negative sbyte is sign-extended before it is truncated, so -1 becomes 0xFFFF.
                value = (char)(sbyte)obj;
            }
            else if (ReferenceEquals(valueType, typeof(short)))
            {
                value = (char)(short)obj;
            }
            else if (ReferenceEquals(valueType, typeof(uint)))
            {
                value = (char)(uint)obj;
            }
            else if (ReferenceEquals(valueType, typeof(ulong)))
            {
                value = (char)(ulong)obj;
            }
            else if (ReferenceEquals(valueType, typeof(ushort)))
            {
                value = (char)(ushort)obj;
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
        /// Both methods return the same literal "char", unlike the byte, double, Int16 and Int32
        /// converters, which return two different names.
        /// </summary>
        public string GetTypeString()
        {
            return "char";
        }

        public string GetResString()
        {
            return "char";
        }
    }
}
