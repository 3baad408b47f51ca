using System;
using System.Linq;
using System.Text;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    /// <summary>
    /// Endian モードを指定して数値と Byte 配列の変換を行うクラスです。
    /// </summary>
    public static class EndianBitConverter
    {
        #region Endian enum

        /// <summary>
        /// エンディアンモードの Enum です。
        /// </summary>
        public enum Endian
        {
            /// <summary>
            /// リトルエンディアンモードです。
            /// </summary>
            LittleEndian = 0,

            /// <summary>
            /// ビッグエンディアンモードです。
            /// </summary>
            BigEndian
        }
        #endregion

        #region public accessor

        /// <summary>
        /// Static and shared by every caller in the process. The default is LittleEndian, because
        /// that member has the value 0.
        /// </summary>
        private static Endian s_targetEndian;

        /// <summary>
        /// 現在のエンディアンモードを取得・設定します。
        /// </summary>
        public static Endian TargetEndian {
            // Changing this affects every later conversion on every thread, including conversions
            // already in progress elsewhere.
            set { s_targetEndian = value; }
            get { return s_targetEndian; }
        }

        #endregion

        #region GetBytes

        /// <summary>
        /// 指定した数値 byteValue を Supplied endian order を使って、byte 配列に変換して返します。
        /// </summary>
        /// <param name="value">byte 数値</param>
        /// <returns>バイト数値の byte 表現</returns>
        public static byte[] GetBytes( byte value ) {
            // A single byte has no byte order, so the endian mode is not consulted.
            return new byte[] { value };
        }

        /// <summary>
        /// 指定した数値 byte value を Supplied endian order を使って、byte 配列に変換して返します。
        /// </summary>
        /// <param name="value">sbyte 数値</param>
        /// <returns>バイト数値の sbyte 表現</returns>
        public static byte[] GetBytes( sbyte value ) {
            // The cast keeps the bit pattern. Example: -1 becomes 0xFF.
            return new byte[] { (byte)(value) };
        }
        /// <summary>
        /// 指定した数値 bool value を Supplied endian order を使って、byte 配列に変換して返します。
        /// </summary>
        /// <param name="value">bool 数値</param>
        /// <returns>バイト数値の bool 表現</returns>
        public static byte[] GetBytes( bool value ) {
            // BitConverter writes in machine order. encoding_bytes then reorders the result to
            // TargetEndian; it does nothing for this one-byte result.
            return encoding_bytes( BitConverter.GetBytes( value ) );
        }

        /// <summary>
        /// 指定した数値 char value を Supplied endian order を使って、byte 配列に変換して返します。
        /// </summary>
        /// <param name="value">char 数値</param>
        /// <returns>バイト数値の char 表現</returns>
        public static byte[] GetBytes( char value ) {
            // A char is two bytes. On a little-endian machine with BigEndian mode, 'A' (0x0041)
            // becomes { 0x00, 0x41 }.
            return encoding_bytes( BitConverter.GetBytes( value ) );
        }

        /// <summary>
        /// 指定した数値 double value を Supplied endian order を使って、byte 配列に変換して返します。
        /// </summary>
        /// <param name="value">double 数値</param>
        /// <returns>バイト数値の double 表現</returns>
        public static byte[] GetBytes( double value ) {
            // Eight bytes, reordered as one unit to the target order.
            return encoding_bytes( BitConverter.GetBytes( value ) );
        }

        /// <summary>
        /// 指定した数値 short value を Supplied endian order を使って、byte 配列に変換して返します。
        /// </summary>
        /// <param name="value">short 数値</param>
        /// <returns>バイト数値の short 表現</returns>
        public static byte[] GetBytes( short value ) {
            // Two bytes. Example: 0x1234 with BigEndian mode gives { 0x12, 0x34 } on any machine.
            return encoding_bytes( BitConverter.GetBytes( value ) );
        }

        /// <summary>
        /// 指定した数値 int value を Supplied endian order を使って、byte 配列に変換して返します。
        /// </summary>
        /// <param name="value">int 数値</param>
        /// <returns>バイト数値の int 表現</returns>
        public static byte[] GetBytes( int value ) {
            // Four bytes. Example: 1 gives { 0,0,0,1 } with BigEndian mode and { 1,0,0,0 } with
            // LittleEndian mode.
            return encoding_bytes( BitConverter.GetBytes( value ) );
        }

        /// <summary>
        /// 指定した数値 long value を Supplied endian order を使って、byte 配列に変換して返します。
        /// </summary>
        /// <param name="value">long 数値</param>
        /// <returns>バイト数値の long 表現</returns>
        public static byte[] GetBytes( long value ) {
            // Eight bytes, reordered to TargetEndian.
            return encoding_bytes( BitConverter.GetBytes( value ) );
        }

        /// <summary>
        /// 指定した数値 single value を Supplied endian order を使って、byte 配列に変換して返します。
        /// </summary>
        /// <param name="value">single 数値</param>
        /// <returns>バイト数値の single 表現</returns>
        public static byte[] GetBytes( float value ) {
            // Four bytes in IEEE single layout, reordered to TargetEndian.
            return encoding_bytes( BitConverter.GetBytes( value ) );
        }

        /// <summary>
        /// 指定した数値 ushort value を Supplied endian order を使って、byte 配列に変換して返します。
        /// </summary>
        /// <param name="value">ushort 数値</param>
        /// <returns>バイト数値の ushort 表現</returns>
        public static byte[] GetBytes( ushort value ) {
            // Two bytes, reordered to TargetEndian.
            return encoding_bytes( BitConverter.GetBytes( value ) );
        }

        /// <summary>
        /// 指定した数値 uint value を Supplied endian order を使って、byte 配列に変換して返します。
        /// </summary>
        /// <param name="value">uint 数値</param>
        /// <returns>バイト数値の uint 表現</returns>
        public static byte[] GetBytes( uint value ) {
            // Four bytes, reordered to TargetEndian.
            return encoding_bytes( BitConverter.GetBytes( value ) );
        }

        /// <summary>
        /// 指定した数値 ulong value を Supplied endian order を使って、byte 配列に変換して返します。
        /// </summary>
        /// <param name="value">ulong 数値</param>
        /// <returns>バイト数値の ulong 表現</returns>
        public static byte[] GetBytes( ulong value ) {
            // Eight bytes, reordered to TargetEndian.
            return encoding_bytes( BitConverter.GetBytes( value ) );
        }

        #endregion

        #region ToX( byte[], int )
        /// <summary>
        /// Supplied endian order を与えて、型変換に使う byte 配列 value と型変換を行う startIndex を用い、指定された 1 バイト符号なし整数を返します。
        /// </summary>
        /// <param name="value">1 バイト符号なし整数に変換される値を格納する byte 配列</param>
        /// <param name="startIndex">変換を行う value 内の位置</param>
        /// <returns>1 バイト符号なし整数</returns>
        public static byte ToByte( byte[] value, int startIndex ) {
            // Reads one byte directly and ignores the endian mode. An out-of-range startIndex
            // throws the array's own index exception.
            Ensure.Argument.NotNull( value );
            return value[ startIndex ];
        }
        /// <summary>
        /// Supplied endian order を与えて、型変換に使う byte 配列 value と型変換を行う startIndex を用い、指定された 1 バイト符号あり整数を返します。
        /// </summary>
        /// <param name="value">1 バイト符号あり整数に変換される値を格納する byte 配列</param>
        /// <param name="startIndex">変換を行う value 内の位置</param>
        /// <returns>1 バイト符号あり整数</returns>
        public static sbyte ToSByte( byte[] value, int startIndex ) {
            Ensure.Argument.NotNull( value );
            // The cast reinterprets the bits. Example: 0xFF becomes -1.
            return (sbyte)value[ startIndex ];
        }

        /// <summary>
        /// Supplied endian order を与えて、型変換に使う byte 配列 value と型変換を行う startIndex を用い、指定された Boolean 値を含むバイトを返します。
        /// </summary>
        /// <param name="value">型変換を実行する値を含む byte 配列</param>
        /// <param name="startIndex">変換を行う value 内の位置</param>
        /// <returns>Boolean 値。value が 0 に等しい場合は false。0 以外の場合は true。</returns>
        public static bool ToBoolean( byte[] value, int startIndex ) {
            // Only the value's own bytes at startIndex are copied out and reordered, so the
            // caller's array is left as it is.
            return BitConverter.ToBoolean( encoding_bytes( new ArraySegment<byte>( value, startIndex, sizeof( bool ) ).ToArray() ), 0 );
        }

        /// <summary>
        /// Supplied endian order を与えて、型変換に使う byte 配列 value と型変換を行う startIndex を用い、指定された Unicode 文字を返します。
        /// </summary>
        /// <param name="value">型変換を実行する文字を含む byte 配列</param>
        /// <param name="startIndex">変換を行う value 内の位置</param>
        /// <returns>二つのバイト位置から convert のバイト順で来 value から形成された文字</returns>
        public static char ToChar( byte[] value, int startIndex ) {
            // Same copy as above. BitConverter reads its two bytes in machine order.
            return BitConverter.ToChar( encoding_bytes( new ArraySegment<byte>( value, startIndex, sizeof( char ) ).ToArray() ), 0 );
        }

        /// <summary>
        /// Supplied endian order を与えて、型変換に使う byte 配列 value と型変換を行う startIndex を用い、8 バイトの浮動小数点数を返します。
        /// </summary>
        /// <param name="value">型変換を実行するバイトを含む byte 配列</param>
        /// <param name="startIndex">変換を行う value 内の位置</param>
        /// <returns>value の 8 バイトから始まる 8 バイトの浮動小数点数。</returns>
        public static double ToDouble( byte[] value, int startIndex ) {
            // Same copy. Eight bytes are needed from startIndex or it throws.
            return BitConverter.ToDouble( encoding_bytes( new ArraySegment<byte>( value, startIndex, sizeof( double ) ).ToArray() ), 0 );
        }

        /// <summary>
        /// Supplied endian order を与えて、型変換に使う byte 配列 value と型変換を行う startIndex を用い、2 バイト符号あり整数を返します。
        /// </summary>
        /// <param name="value">型変換を実行するバイトを含む byte 配列</param>
        /// <param name="startIndex">変換を行う value 内の位置</param>
        /// <returns>value の 2 バイトから始まる 2 バイト符号あり整数。</returns>
        public static short ToInt16( byte[] value, int startIndex ) {
            // Same copy. Two bytes are read from startIndex.
            return BitConverter.ToInt16( encoding_bytes( new ArraySegment<byte>( value, startIndex, sizeof( short ) ).ToArray() ), 0 );
        }

        /// <summary>
        /// Supplied endian order を与えて、型変換に使う byte 配列 value と型変換を行う startIndex を用い、4 バイト符号あり整数を返します。
        /// </summary>
        /// <param name="value">型変換を実行するバイトを含む byte 配列</param>
        /// <param name="startIndex">変換を行う value 内の位置</param>
        /// <returns>value の 4 バイトから始まる 4 バイト符号あり整数。</returns>
        public static int ToInt32( byte[] value, int startIndex ) {
            // Same copy. Four bytes are read from startIndex.
            return BitConverter.ToInt32( encoding_bytes( new ArraySegment<byte>( value, startIndex, sizeof( int ) ).ToArray() ), 0 );
        }

        /// <summary>
        /// Supplied endian order を与えて、型変換に使う byte 配列 value と型変換を行う startIndex を用い、8 バイト符号あり整数を返します。
        /// </summary>
        /// <param name="value">型変換を実行するバイトを含む byte 配列</param>
        /// <param name="startIndex">変換を行う value 内の位置</param>
        /// <returns>value の 8 バイトから始まる 8 バイト符号あり整数。</returns>
        public static long ToInt64( byte[] value, int startIndex ) {
            // Same copy. Eight bytes are read from startIndex.
            return BitConverter.ToInt64( encoding_bytes( new ArraySegment<byte>( value, startIndex, sizeof( long ) ).ToArray() ), 0 );
        }

        /// <summary>
        /// Supplied endian order を与えて、型変換に使う byte 配列 value と型変換を行う startIndex を用い、単精度浮動小数点数を返します。
        /// </summary>
        /// <param name="value">変換を行うバイトを含む配列。</param>
        /// <param name="startIndex">変換を行う value 内の位置</param>
        /// <returns>value の 4 バイトから始まる単精度浮動小数点数。</returns>
        public static Single ToSingle( byte[] value, int startIndex ) {
            // Same copy. Four bytes are read from startIndex.
            return BitConverter.ToSingle( encoding_bytes( new ArraySegment<byte>( value, startIndex, sizeof( float ) ).ToArray() ), 0 );
        }

        /// <summary>
        /// Supplied endian order を与えて、型変換に使う byte 配列 value と型変換を行う startIndex を用い、2 バイト符号なし整数を返します。
        /// </summary>
        /// <param name="value">型変換を実行するバイトを含む byte 配列</param>
        /// <param name="startIndex">変換を行う value 内の位置</param>
        /// <returns>value の 2 バイトから始まる 2 バイト符号なし整数。</returns>
        public static UInt16 ToUInt16( byte[] value, int startIndex ) {
            // Same copy. Two bytes are read from startIndex.
            return BitConverter.ToUInt16( encoding_bytes( new ArraySegment<byte>( value, startIndex, sizeof( ushort ) ).ToArray() ), 0 );
        }

        /// <summary>
        /// Supplied endian order を与えて、型変換に使う byte 配列 value と型変換を行う startIndex を用い、4 バイト符号なし整数に返します。
        /// </summary>
        /// <param name="value">型変換を実行するバイトを含む byte 配列</param>
        /// <param name="startIndex">変換を行う value 内の位置</param>
        /// <returns>value の 4 バイトから始まる 4 バイト符号なし整数。</returns>
        public static UInt32 ToUInt32( byte[] value, int startIndex ) {
            // Same copy. Four bytes are read from startIndex.
            return BitConverter.ToUInt32( encoding_bytes( new ArraySegment<byte>( value, startIndex, sizeof( uint ) ).ToArray() ), 0 );
        }

        /// <summary>
        /// Supplied endian order を与えて、型変換に使う byte 配列 value と型変換を行う startIndex を用い、8 バイト符号なし整数を返します。
        /// </summary>
        /// <param name="value">型変換を実行するバイトを含む byte 配列</param>
        /// <param name="startIndex">変換を行う value 内の位置</param>
        /// <returns>value の 8 バイトから始まる 8 バイト符号なし整数。</returns>
        public static UInt64 ToUInt64( byte[] value, int startIndex ) {
            // Same copy. Eight bytes are read from startIndex.
            return BitConverter.ToUInt64( encoding_bytes( new ArraySegment<byte>( value, startIndex, sizeof( ulong ) ).ToArray() ), 0 );
        }

        #endregion

        #region ToX( byte[] )
        /// <summary>
        /// Supplied endian order を与えて、型変換に使う byte 配列 value を用い、指定された 1 バイト符号なし整数を返します。
        /// </summary>
        /// <param name="value">1 バイト符号なし整数に変換される値を格納する byte 配列</param>
        /// <returns>1 バイト符号なし整数</returns>
        public static byte ToByte( byte[] value ) {
            // Reads from index 0. The one-byte readers do not touch the caller's array.
            return ToByte( value, 0 );
        }
        /// <summary>
        /// Supplied endian order を与えて、型変換に使う byte 配列 value を用い、指定された 1 バイト符号あり整数を返します。
        /// </summary>
        /// <param name="value">1 バイト符号あり整数に変換される値を格納する byte 配列</param>
        /// <returns>1 バイト符号あり整数</returns>
        public static sbyte ToSByte( byte[] value ) {
            return ToSByte( value, 0 );
        }

        /// <summary>
        /// Supplied endian order を与えて、型変換に使う byte 配列 value を用い、指定された Boolean 値を含むバイトを返します。
        /// </summary>
        /// <param name="value">型変換を実行する値を含む byte 配列</param>
        /// <returns>Boolean 値。value が 0 に等しい場合は false。0 以外の場合は true。</returns>
        public static bool ToBoolean( byte[] value ) {
            // Passes the array through to the overload above, which leaves it as it is.
            return ToBoolean( value, 0 );
        }

        /// <summary>
        /// Supplied endian order を与えて、型変換に使う byte 配列 value を用い、指定された Unicode 文字を返します。
        /// </summary>
        /// <param name="value">型変換を実行する文字を含む byte 配列</param>
        /// <returns>二つのバイト位置から convert のバイト順で来 value から形成された文字</returns>
        public static char ToChar( byte[] value ) {
            return ToChar( value, 0 );
        }

        /// <summary>
        /// Supplied endian order を与えて、型変換に使う byte 配列 value と型変換を行う startIndex を用い、8 バイトの浮動小数点数を返します。
        /// </summary>
        /// <param name="value">型変換を実行するバイトを含む byte 配列</param>
        /// <returns>value の 8 バイトから始まる 8 バイトの浮動小数点数。</returns>
        public static double ToDouble( byte[] value ) {
            // Reads from index 0. Bytes after the first eight are not read.
            return ToDouble( value, 0 );
        }

        /// <summary>
        /// Supplied endian order を与えて、型変換に使う byte 配列 value と型変換を行う startIndex を用い、2 バイト符号あり整数を返します。
        /// </summary>
        /// <param name="value">型変換を実行するバイトを含む byte 配列</param>
        /// <returns>value の 2 バイトから始まる 2 バイト符号あり整数。</returns>
        public static short ToInt16( byte[] value ) {
            return ToInt16( value, 0 );
        }

        /// <summary>
        /// Supplied endian order を与えて、型変換に使う byte 配列 value と型変換を行う startIndex を用い、4 バイト符号あり整数を返します。
        /// </summary>
        /// <param name="value">型変換を実行するバイトを含む byte 配列</param>
        /// <returns>value の 4 バイトから始まる 4 バイト符号あり整数。</returns>
        public static int ToInt32( byte[] value ) {
            // Reads from index 0. Example: { 0,0,0,1 } with BigEndian mode on a little-endian
            // machine yields 1.
            return ToInt32( value, 0 );
        }

        /// <summary>
        /// Supplied endian order を与えて、型変換に使う byte 配列 value と型変換を行う startIndex を用い、8 バイト符号あり整数を返します。
        /// </summary>
        /// <param name="value">型変換を実行するバイトを含む byte 配列</param>
        /// <returns>value の 8 バイトから始まる 8 バイト符号あり整数。</returns>
        public static long ToInt64( byte[] value ) {
            return ToInt64(value, 0);
        }

        /// <summary>
        /// Supplied endian order を与えて、型変換に使う byte 配列 value と型変換を行う startIndex を用い、単精度浮動小数点数を返します。
        /// </summary>
        /// <param name="value">変換を行うバイトを含む配列。</param>
        /// <returns>value の 4 バイトから始まる単精度浮動小数点数。</returns>
        public static Single ToSingle( byte[] value ) {
            return ToSingle( value, 0 );
        }

        /// <summary>
        /// Supplied endian order を与えて、型変換に使う byte 配列 value を用い、2 バイト符号なし整数を返します。
        /// </summary>
        /// <param name="value">型変換を実行するバイトを含む byte 配列</param>
        /// <returns>value の 2 バイトから始まる 2 バイト符号なし整数。</returns>
        public static UInt16 ToUInt16( byte[] value ) {
            return ToUInt16( value, 0 );
        }

        /// <summary>
        /// Supplied endian order を与えて、型変換に使う byte 配列 value を用い、4 バイト符号なし整数に返します。
        /// </summary>
        /// <param name="value">型変換を実行するバイトを含む byte 配列</param>
        /// <returns>value の 4 バイトから始まる 4 バイト符号なし整数。</returns>
        public static UInt32 ToUInt32( byte[] value ) {
            return ToUInt32(value, 0);
        }

        /// <summary>
        /// Supplied endian order を与えて、型変換に使う byte 配列 value を用い、8 バイト符号なし整数を返します。
        /// </summary>
        /// <param name="value">型変換を実行するバイトを含む byte 配列</param>
        /// <returns>value の 8 バイトから始まる 8 バイト符号なし整数。</returns>
        public static UInt64 ToUInt64( byte[] value ) {
            return ToUInt64( value, 0 );
        }

        #endregion

        #region Utility Functions
        /// <summary>
        /// エンディアンモードの差異に対応するため、引数 value の並びを反転させます。
        /// </summary>
        /// <param name="value">反転を行う対象配列</param>
        /// <returns>反転を行った byte 配列</returns>
        private static byte[] encoding_bytes( byte[] value ) {

            // A null array is rejected here before any reordering is done.
            Ensure.Argument.NotNull( value );

            // Reversal happens only when the target order differs from the machine's order. When
            // they match, the array passes through unchanged.
            switch (TargetEndian)
            {
                case Endian.BigEndian:
                    if( BitConverter.IsLittleEndian == true ) {
                        // Array.Reverse works in place on the array it was given, so this returns
                        // the same array object, not a copy.
                        Array.Reverse( value );
                    }
                    break;

                case Endian.LittleEndian:
                    if( BitConverter.IsLittleEndian == false ) {
                        Array.Reverse( value );
                    }
                    break;
            }

            // The returned reference is the argument itself, reordered or not.
            return value;
        }
        #endregion
    }
}
