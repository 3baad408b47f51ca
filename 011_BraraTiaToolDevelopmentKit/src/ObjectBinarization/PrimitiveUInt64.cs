/*
 * Converts one boxed value of a built-in numeric type, bool, char or enum into the bytes of a
 * 64-bit unsigned primitive. ToBytes picks a branch by the value's runtime type, unboxes to that
 * exact type, converts the result to ulong and passes it to EndianBitConverter. The other members
 * return fixed size, alignment and type strings for the same primitive.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    /// <summary>
    /// 64ビット符号なし整数型のプリミティブクラスです。
    /// </summary>
    public class PrimitiveUInt64 : IPrimitiveConverter
    {
        /// <summary>
        /// プリミティブのサイズを取得します。
        /// </summary>
        public uint PrimitiveSize { get { return 8; } }
        /// <summary>
        /// プリミティブのアライメントを取得します。
        /// </summary>
        public uint PrimitiveAlign { get { return 8; } }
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
            ulong ret = 0;
            Type type = null;

            if (obj != null)
            {
                // A boxed value can only be unboxed to its exact runtime type, so each branch
                // casts to that type first and only then converts to ulong.
                type = obj.GetType();

                // Signed sources are sign-extended, so an int or sbyte of -1 becomes
                // 0xFFFFFFFFFFFFFFFF. A uint, ushort, byte or char is zero-extended instead. A
                // float or double loses its fraction, so 2.7 becomes 2.
                if (type == typeof(bool)) ret = (ulong)((bool)obj ? 1 : 0);
                else if (type == typeof(byte)) ret = (byte)obj;
                else if (type == typeof(sbyte)) ret = (ulong)(sbyte)obj;
                else if (type == typeof(short)) ret = (ulong)(short)obj;
                else if (type == typeof(ushort)) ret = (ushort)obj;
                else if (type == typeof(int)) ret = (ulong)(int)obj;
                else if (type == typeof(uint)) ret = (uint)obj;
                else if (type == typeof(long)) ret = (ulong)(long)obj;
                else if (type == typeof(ulong)) ret = (ulong)obj;
                else if (type == typeof(char)) ret = (char)obj;
                else if (type == typeof(float)) ret = (ulong)(float)obj;
                else if (type == typeof(double)) ret = (ulong)(double)obj;
                else if (type.IsEnum)
                {
                    // A boxed enum can be unboxed to its underlying integral type, so that type is
                    // looked up and matched instead of the enum type itself.
                    type = Enum.GetUnderlyingType(type);

                    // Each enum branch repeats the integer rules above. An underlying type not
                    // listed here, or any runtime type not matched earlier, throws
                    // ArgumentException and writes nothing.
                    if (type == typeof(byte)) ret = (byte)obj;
                    else if (type == typeof(sbyte)) ret = (ulong)(sbyte)obj;
                    else if (type == typeof(short)) ret = (ulong)(short)obj;
                    else if (type == typeof(ushort)) ret = (ushort)obj;
                    else if (type == typeof(int)) ret = (ulong)(int)obj;
                    else if (type == typeof(uint)) ret = (uint)obj;
                    else if (type == typeof(long)) ret = (ulong)(long)obj;
                    else if (type == typeof(ulong)) ret = (ulong)obj;
                    else throw new ArgumentException();
                }
                else throw new ArgumentException();
            }

            // Whatever the input type, only this ulong reaches the byte conversion.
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
            return "u64";
        }

        /// <summary>
        /// リソース宣言文字列を取得します。
        /// </summary>
        /// <returns>リソース宣言文字列</returns>
        public string GetResString()
        {
            return "nw::ut::ResU64";
        }
    }
}
