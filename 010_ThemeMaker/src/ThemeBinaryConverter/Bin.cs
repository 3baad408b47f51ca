/*
 * Writes values, raw bytes and converted TGA textures to a stream in binary form, each call
 * advancing the stream position. Integers go low byte first, while floats take the machine's byte
 * order from BitConverter. Both writeTga overloads pass the TGA file to Tga2Tex.convert, write the
 * first size bytes of its result, then zero-fill up to the boundary Util.roundUp gives for the new
 * position, so the next write starts aligned.
 */
using System;
using System.IO;

/// <summary>
/// 変換
/// </summary>
namespace ThemeBinaryConverter
{
    class Bin
    {
        /// <summary>
        /// Tga2Texを利用して、TGA画像をTEX情報とする
        /// </summary>
        public static uint writeTga(Stream stream, YamlData yaml, string key)
        {
            uint size = 0;
            // The YAML value under key is a path, resolved by Converter.GetFullPath before
            // conversion.
            string tgaPath = Converter.GetFullPath(yaml.getStr(key));
            byte[] buf = Tga2Tex.convert(tgaPath, out size);
            writeBytes(stream, buf, (int)size);
            writePaddingAuto(stream);
            // The returned size counts only the texture bytes, not the padding written after them.
            return size;
        }

        /// <summary>
        /// Tga2Texを利用して、TGA画像をTEX情報とする
        /// </summary>
        public static uint writeTga(Stream stream, string tgaPath)
        {
            uint size = 0;
            byte[] buf = Tga2Tex.convert(tgaPath, out size);
            writeBytes(stream, buf, (int)size);
            writePaddingAuto(stream);
            return size;
        }

        /// <summary>
        /// Int型の数値をバイナリデータとして書き出す
        /// </summary>
        public static void writeBinaryInt(Stream stream, int val)
        {
            int val_ = val;
            byte[] buf = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                // For a non-negative value each pass stores the lowest remaining byte: 4660
                // (0x1234) stores 0x34, then 0x12, then stops once the value reaches zero, leaving
                // the rest at their zero default, so the stream gets 34 12 00 00.
                buf[i] = (byte)(val_ % 256);
                val_ -= val_ % 256;
                if (val_ == 0) { break; }
                else { val_ /= 256; }
            }
            stream.Write(buf, 0, 4);
        }

        /// <summary>
        /// UInt型の数値をバイナリデータとして書き出す
        /// </summary>
        public static void writeBinaryUInt(Stream stream, uint val)
        {
            uint val_ = val;
            byte[] buf = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                // Same byte order as writeBinaryInt; a value of 0 writes four zero bytes.
                buf[i] = (byte)(val_ % 256);
                val_ -= val_ % 256;
                if (val_ == 0) { break; }
                else { val_ /= 256; }
            }
            stream.Write(buf, 0, 4);
        }

        /// <summary>
        /// Byte型の数値をバイナリデータとして書き出す
        /// </summary>
        public static void writeByte(Stream stream, byte val)
        {
            byte[] buf = new byte[1];
            buf[0] = val;
            stream.Write(buf, 0, 1);
        }

        /// <summary>
        /// Byte型の配列信号をバイナリデータとして書き出す
        /// </summary>
        public static void writeBytes(Stream stream, byte[] val, int size)
        {
            stream.Write(val, 0, size);
        }

        /// <summary>
        /// 小数(Float型)をバイナリデータとして書き出す
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="val"></param>
        public static void writeFloat(Stream stream, float val) {
            byte[] buf = BitConverter.GetBytes(val);
            stream.Write(buf, 0, buf.Length);
        }

        /// <summary>
        /// RGBを書き出す
        /// </summary>
        public static void writeColorRgb(Stream stream, TColor color)
        {
            writeByte(stream, color.r);
            writeByte(stream, color.g);
            writeByte(stream, color.b);
        }

        /// <summary>
        /// パディング処理をバイナリデータとして書き出す
        /// </summary>
        /// <param name="size">パディングサイズ</param>
        public static void writePadding(Stream stream, int size)
        {
            // The source array holds three zero bytes, so size must be 0 to 3; a larger size makes
            // Stream.Write throw.
            writeBytes(stream, new byte[]{0,0,0}, size);
        }

        /// <summary>
        /// tex要素4バイトにアラインされたパディング処理をバイナリデータとして書き出す
        /// </summary>
        public static void writePaddingAuto(Stream stream)
        {
            uint pos = (uint)stream.Position;
            // The gap is written one zero byte at a time; an already aligned position writes
            // nothing.
            uint padding = Util.roundUp(pos) - pos;
            for (int i = 0; i < padding; i++)
            {
                writeByte(stream, 0x0);
            }
        }
    }
}
