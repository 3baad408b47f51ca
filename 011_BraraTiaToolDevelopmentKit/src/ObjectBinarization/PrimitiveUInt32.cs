/*
 * Converts one boxed value of a built-in numeric type, bool, char or enum into the bytes of a
 * 32-bit unsigned primitive. ToBytes picks a branch by the value's runtime type, unboxes to that
 * exact type, converts the result to uint and passes it to EndianBitConverter. The other members
 * return fixed size, alignment and type strings for the same primitive.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    /// <summary>
    /// 32ビット符号なし整数型のプリミティブクラスです。
    /// </summary>
    public class PrimitiveUInt32 : IPrimitiveConverter
    {
        /// <summary>
        /// プリミティブのサイズを取得します。
        /// </summary>
        public uint PrimitiveSize { get { return 4; } }
        /// <summary>
        /// プリミティブのアライメントを取得します。
        /// </summary>
        public uint PrimitiveAlign { get { return 4; } }
        /// <summary>
        /// プリミティブが構造体であるかを取得します。
        /// </summary>
        public bool IsStruct { get { return false; } }

        /// <summary>
        /// バイト列に変換します。
        /// </summary>
        /// <param name="obj">変数</param>
        /// <returns>バイト列</returns>
        public byte[] ToBytes(object obj)
        {
            // Starting at zero means a null argument skips every branch and is serialized as 0.
            uint ret = 0;
            Type type = null;

            if (obj != null)
            {
                // A boxed value can only be unboxed to its exact runtime type, so each branch
                // casts to that type first and only then converts to uint.
                type = obj.GetType();

                // These casts do no range checks in the default unchecked context. An int of -1
                // becomes 0xFFFFFFFF, a long keeps only its low 32 bits, and a float or double
                // loses its fraction, so 3.9 becomes 3.
                if (type == typeof(bool)) ret = (uint)((bool)obj ? 1 : 0);
                else if (type == typeof(byte)) ret = (byte)obj;
                else if (type == typeof(sbyte)) ret = (uint)(sbyte)obj;
                else if (type == typeof(short)) ret = (uint)(short)obj;
                else if (type == typeof(ushort)) ret = (ushort)obj;
                else if (type == typeof(int)) ret = (uint)(int)obj;
                else if (type == typeof(uint)) ret = (uint)obj;
                else if (type == typeof(long)) ret = (uint)(long)obj;
                else if (type == typeof(ulong)) ret = (uint)(ulong)obj;
                else if (type == typeof(char)) ret = (char)obj;
                else if (type == typeof(float)) ret = (uint)(float)obj;
                else if (type == typeof(double)) ret = (uint)(double)obj;
                else if (type.IsEnum)
                {
                    // A boxed enum can be unboxed to its underlying integral type, so that type is
                    // looked up and matched instead of the enum type itself.
                    type = Enum.GetUnderlyingType(type);

                    // Each enum branch repeats the integer rules above. An underlying type not
                    // listed here, or any runtime type not matched earlier, throws
                    // ArgumentException and writes nothing.
                    if (type == typeof(byte)) ret = (byte)obj;
                    else if (type == typeof(sbyte)) ret = (uint)(sbyte)obj;
                    else if (type == typeof(short)) ret = (uint)(short)obj;
                    else if (type == typeof(ushort)) ret = (ushort)obj;
                    else if (type == typeof(int)) ret = (uint)(int)obj;
                    else if (type == typeof(uint)) ret = (uint)obj;
                    else if (type == typeof(long)) ret = (uint)(long)obj;
                    else if (type == typeof(ulong)) ret = (uint)(ulong)obj;
                    else throw new ArgumentException();
                }
                else throw new ArgumentException();
            }

            // Whatever the input type, only this uint reaches the byte conversion.
            return EndianBitConverter.GetBytes(ret);
        }

        /// <summary>
        /// 型文字列を取得します。
        /// </summary>
        /// <returns>型文字列</returns>
        public string GetTypeString()
        {
            // This is a fixed short name for the primitive and does not depend on any value passed
            // to ToBytes.
            return "u32";
        }

        /// <summary>
        /// リソース宣言文字列を取得します。
        /// </summary>
        /// <returns>リソース宣言文字列</returns>
        public string GetResString()
        {
            return "nw::ut::ResU32";
        }
    }
}
