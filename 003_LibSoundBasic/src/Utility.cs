/*
 * Converts between raw PCM bytes and arrays of double samples, and supplies the byte, string, path
 * and file helpers that a WAVE or AIFF reader and writer use. The byte-to-double overloads decode
 * mono or interleaved stereo samples of 8, 16, 24 or 32 bits in either byte order into signed
 * integer values held as doubles. The double-to-byte overloads do the reverse and can narrow 24-
 * or 32-bit input to 16 bits. GetSoundFormat and GetChunkData build on CompareByteString and
 * ConvertByteArrayToLong to recognise file headers and read chunk sizes. Every method is static
 * and none keeps state.
 */
using System;
using System.Text;
using System.IO;

namespace LibSoundBasic
{
    /// <summary>
    /// 雑多な関数を含んだクラス。
    /// </summary>
    public class Utility
    {
        /// <summary>
        /// Selects the byte order for the sample and integer converters. In CompareByteString,
        /// BIG_ENDIAN instead reverses the byte run before comparing, and in ConvertBytesToString
        /// it only switches to byte-by-byte decoding.
        /// </summary>
        public enum EndianType
        {
            LITTLE_ENDIAN,
            BIG_ENDIAN
        }

        /// <summary>
        /// Result of GetSoundFormat. FORMAT_NONE covers a missing file, a file shorter than 12
        /// bytes and any header that does not match either recognised pair.
        /// </summary>
        public enum SoundFormat
        {
            FORMAT_WAVE,
            FORMAT_AIFF,
            FORMAT_NONE
        }

        /// <summary>
        /// バイトバッファから 音声用各型に コンバートする。
        /// </summary>
        /// <param name="srcData">元データ</param>
        /// <param name="offset">データのオフセット</param>
        /// <param name="length">データサンプル数</param>
        /// <param name="bitDepth">ビット深度</param>
        /// <param name="dstData">変換先</param>
        /// <param name="endian">エンディアン</param>
        public static void ChangeSoundArrayType(byte[] srcData, int offset, int length, int bitDepth, double[] dstData, EndianType endian)
        {
            // Decodes length samples starting at srcData[offset] into dstData[0] through
            // dstData[length - 1], so the source must hold length * bitDepth / 8 bytes from
            // offset. Little-endian 8-bit data is unsigned, so 128 is subtracted: byte 0 gives
            // -128 and byte 255 gives 127. The casts to short or int supply the sign, so bytes
            // 0xFF 0xFF read little-endian yield -1. Any bit depth or endian value not listed
            // leaves dstData untouched.
            switch (endian)
            {
                case EndianType.LITTLE_ENDIAN:
                    switch (bitDepth)
                    {
                        case 8:
                            for (int i = 0; i < length; i++)
                            {
                                dstData[i] = srcData[offset + i] - 128;
                            }
                            break;
                        case 16:
                            for (int i = 0; i < length; i++)
                            {
                                dstData[i] = (short)(srcData[offset + i * 2] | (srcData[offset + i * 2 + 1] << 8));
                            }
                            break;
                        case 24:
                            // Shift binds tighter than OR, so only the top byte goes through (b <<
                            // 24) >> 8. That arithmetic shift sign-extends it into bits 16-31,
                            // while the two lower bytes are ORed in as they are. For example,
                            // bytes 0x00 0x00 0x80 give 0x80000000 >> 8 = 0xFF800000 = -8388608.
                            for (int i = 0; i < length; i++)
                            {
                                /*
								 * 24bit 型の Sample に対する対応
								 */
                                dstData[i] = (int)(srcData[offset + i * 3] | (srcData[offset + i * 3 + 1] << 8) | (srcData[offset + i * 3 + 2] << 24) >> 8);
                            }
                            break;
                        case 32:
                            for (int i = 0; i < length; i++)
                            {
                                // The OR is done in int, so a top byte of 0x80 or more makes the
                                // sample negative. Bytes 0x00 0x00 0x00 0x80 yield int.MinValue.
                                dstData[i] = (int)(srcData[offset + i * 4] | (srcData[offset + i * 4 + 1] << 8) | (srcData[offset + i * 4 + 2] << 16) | (srcData[offset + i * 4 + 3] << 24));
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                case EndianType.BIG_ENDIAN:
                    switch (bitDepth)
                    {
                        case 8:
                            for (int i = 0; i < length; i++)
                            {
                                // Big-endian 8-bit bytes are read as two's complement with no 128
                                // offset, so 0x80 gives -128 and 0x7F gives 127.
                                dstData[i] = (sbyte)srcData[offset + i];
                            }
                            break;
                        case 16:
                            for (int i = 0; i < length; i++)
                            {
                                // The byte at the lower address is the high byte here, so bytes
                                // 0x01 0x00 give 256 rather than 1.
                                dstData[i] = (short)(srcData[offset + i * 2 + 1] | (srcData[offset + i * 2] << 8));
                            }
                            break;
                        case 24:
                            for (int i = 0; i < length; i++)
                            {
                                // The first byte is the most significant one and is sign-extended
                                // through the same << 24 >> 8 step as the little-endian 24-bit
                                // case.
                                dstData[i] = (int)(srcData[offset + i * 3 + 2] | (srcData[offset + i * 3 + 1] << 8) | (srcData[offset + i * 3] << 24) >> 8);
                            }
                            break;
                        case 32:
                            for (int i = 0; i < length; i++)
                            {
                                // In the big-endian 32-bit case the first byte of each group of
                                // four is the top byte and carries the sign.
                                dstData[i] = (int)(srcData[offset + i * 4 + 3] | (srcData[offset + i * 4 + 2] << 8) | (srcData[offset + i * 4 + 1] << 16) | (srcData[offset + i * 4] << 24));
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// バイトバッファから 音声用各型に コンバートする。
        /// </summary>
        /// <param name="srcData">元データ</param>
        /// <param name="offset">データのオフセット</param>
        /// <param name="length">データサンプル数</param>
        /// <param name="bitDepth">ビット深度</param>
        /// <param name="dstDataL">変換先（L）</param>
        /// <param name="dstDataR">変換先（R）</param>
        /// <param name="endian">エンディアン</param>
        public static void ChangeSoundArrayType(byte[] srcData, int offset, int length, int bitDepth, double[] dstDataL, double[] dstDataR, EndianType endian)
        {
            // Decodes length interleaved stereo frames, left first and then right within each
            // frame. Frame i starts at offset + i * 2 * bitDepth / 8, for example offset + 4i for
            // 16 bits. Both destination arrays need at least length elements. Each channel is
            // decoded the same way as in the mono overload for the same endian and depth, and
            // unknown cases write nothing.
            switch (endian)
            {
                case EndianType.LITTLE_ENDIAN:
                    switch (bitDepth)
                    {
                        case 8:
                            for (int i = 0; i < length; i++)
                            {
                                // In an 8-bit frame, left is the even byte and right the odd byte.
                                // Both are unsigned and have the 128 offset removed.
                                dstDataL[i] = srcData[offset + i * 2] - 128;
                                dstDataR[i] = srcData[offset + i * 2 + 1] - 128;
                            }
                            break;
                        case 16:
                            for (int i = 0; i < length; i++)
                            {
                                // A 16-bit frame is 4 bytes: left in bytes 0-1 and right in bytes
                                // 2-3, each low byte first and cast to short for its sign.
                                dstDataL[i] = (short)(srcData[offset + i * 4] | (srcData[offset + i * 4 + 1] << 8));
                                dstDataR[i] = (short)(srcData[offset + i * 4 + 2] | (srcData[offset + i * 4 + 3] << 8));
                            }
                            break;
                        case 24:
                            // A 24-bit frame is 6 bytes: left in bytes 0-2 and right in bytes 3-5.
                            // Each sample is least significant byte first and is sign-extended
                            // from its third byte, as in the mono case.
                            for (int i = 0; i < length; i++)
                            {
                                /*
								 * 24bit 型の Sample に対する対応
								 */
                                dstDataL[i] = (int)(srcData[offset + i * 6] | (srcData[offset + i * 6 + 1] << 8) | (srcData[offset + i * 6 + 2] << 24) >> 8);
                                dstDataR[i] = (int)(srcData[offset + i * 6 + 3] | (srcData[offset + i * 6 + 4] << 8) | (srcData[offset + i * 6 + 5] << 24) >> 8);
                            }
                            break;
                        case 32:
                            for (int i = 0; i < length; i++)
                            {
                                // A 32-bit frame is 8 bytes: left in bytes 0-3 and right in bytes
                                // 4-7, each least significant byte first.
                                dstDataL[i] = (int)(srcData[offset + i * 8] | (srcData[offset + i * 8 + 1] << 8) | (srcData[offset + i * 8 + 2] << 16) | (srcData[offset + i * 8 + 3] << 24));
                                dstDataR[i] = (int)(srcData[offset + i * 8 + 4] | (srcData[offset + i * 8 + 5] << 8) | (srcData[offset + i * 8 + 6] << 16) | (srcData[offset + i * 8 + 7] << 24));
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                case EndianType.BIG_ENDIAN:
                    switch (bitDepth)
                    {
                        case 8:
                            for (int i = 0; i < length; i++)
                            {
                                // Signed bytes through sbyte, as in the mono big-endian branch.
                                dstDataL[i] = (sbyte)srcData[offset + i * 2];
                                dstDataR[i] = (sbyte)srcData[offset + i * 2 + 1];
                            }
                            break;
                        case 16:
                            for (int i = 0; i < length; i++)
                            {
                                // The short cast makes the result signed, as in the mono branch.
                                dstDataL[i] = (short)(srcData[offset + i * 4 + 1] | (srcData[offset + i * 4] << 8));
                                dstDataR[i] = (short)(srcData[offset + i * 4 + 3] | (srcData[offset + i * 4 + 2] << 8));
                            }
                            break;
                        case 24:
                            for (int i = 0; i < length; i++)
                            {
                                // Same sign-extension as the mono big-endian 24-bit case.
                                dstDataL[i] = (int)(srcData[offset + i * 6 + 2] | (srcData[offset + i * 6 + 1] << 8) | (srcData[offset + i * 6] << 24) >> 8);
                                // The right sample's most significant byte is at offset + i * 6 +
                                // 3, the first byte of the frame's second half.
                                dstDataR[i] = (int)(srcData[offset + i * 6 + 5] | (srcData[offset + i * 6 + 4] << 8) | (srcData[offset + i * 6 + 3] << 24) >> 8);
                            }
                            break;
                        case 32:
                            for (int i = 0; i < length; i++)
                            {
                                // Big-endian 32-bit frames keep left in bytes 0-3 and right in
                                // bytes 4-7, each most significant byte first.
                                dstDataL[i] = (int)(srcData[offset + i * 8 + 3] | (srcData[offset + i * 8 + 2] << 8) | (srcData[offset + i * 8 + 1] << 16) | (srcData[offset + i * 8] << 24));
                                dstDataR[i] = (int)(srcData[offset + i * 8 + 7] | (srcData[offset + i * 8 + 6] << 8) | (srcData[offset + i * 8 + 5] << 16) | (srcData[offset + i * 8 + 4] << 24));
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 音声バッファからバイトバッファに変えます。
        /// </summary>
        /// <param name="srcData">元バッファ</param>
        /// <param name="srcBitDepth">元ビット深度</param>
        /// <param name="dstData">変換先バッファ</param>
        /// <param name="dstBitDepth">変換先ビット深度</param>
        /// <param name="endian">エンディアン</param>
        public static void ChangeSoundArrayType(double[] srcData, int srcBitDepth, byte[] dstData, int dstBitDepth, EndianType endian)
        {
            // Encodes every element of srcData, so dstData must hold srcData.Length times the
            // output byte width. The int cast truncates each value toward zero, and masks then
            // split it into bytes. srcBitDepth selects the input scale and dstBitDepth the output
            // width. For 8- and 16-bit input dstBitDepth is ignored. 24-bit input writes 16 or 24
            // bits, and 32-bit input writes 16 or 32 bits. Any other pairing, bit depth or endian
            // writes nothing.
            int sample;

            switch (endian)
            {
                case EndianType.LITTLE_ENDIAN:
                    switch (srcBitDepth)
                    {
                        case 8:
                            for (int i = 0; i < srcData.GetLength(0); i++)
                            {
                                sample = (int)srcData[i];
                                // Adding 128 is the inverse of the 128 subtracted on read; a
                                // sample of 0 is written as byte 128.
                                dstData[i] = (byte)(sample + 128);
                            }
                            break;
                        case 16:
                            for (int i = 0; i < srcData.GetLength(0); i++)
                            {
                                sample = (int)srcData[i];
                                // Masking keeps the two low bytes of the int. So -1 (0xFFFFFFFF)
                                // is written as 0xFF 0xFF, which the 16-bit reader turns back into
                                // -1.
                                dstData[i * 2] = (byte)(sample & 0xFF);
                                dstData[i * 2 + 1] = (byte)((sample & 0xFF00) >> 8);
                            }
                            break;
                        case 24:
                            if (dstBitDepth == 16)
                            {
                                for (int i = 0; i < srcData.GetLength(0); i++)
                                {
                                    // Narrowing from 24 to 16 bits drops the low byte with an
                                    // arithmetic shift that keeps the sign. For example, 8388607
                                    // >> 8 = 32767 and -8388608 >> 8 = -32768.
                                    sample = (int)srcData[i] >> 8;
                                    dstData[i * 2] = (byte)(sample & 0xFF);
                                    dstData[i * 2 + 1] = (byte)((sample & 0xFF00) >> 8);
                                }
                            }
                            else if (dstBitDepth == 24)
                            {
                                for (int i = 0; i < srcData.GetLength(0); i++)
                                {
                                    sample = (int)srcData[i];
                                    // Only bits 0-23 are written, so -1 becomes FF FF FF, which
                                    // the 24-bit reader sign-extends back to -1.
                                    dstData[i * 3] = (byte)(sample & 0xFF);
                                    dstData[i * 3 + 1] = (byte)((sample & 0xFF00) >> 8);
                                    dstData[i * 3 + 2] = (byte)((sample & 0xFF0000) >> 16);
                                }
                            }
                            break;
                        case 32:
                            if (dstBitDepth == 16)
                            {
                                for (int i = 0; i < srcData.GetLength(0); i++)
                                {
                                    // Narrowing from 32 to 16 bits keeps the top half with its
                                    // sign, so int.MaxValue >> 16 = 32767.
                                    sample = (int)srcData[i] >> 16;
                                    dstData[i * 2] = (byte)(sample & 0xFF);
                                    dstData[i * 2 + 1] = (byte)((sample & 0xFF00) >> 8);
                                }
                            }
                            else if (dstBitDepth == 32)
                            {
                                for (int i = 0; i < srcData.GetLength(0); i++)
                                {
                                    sample = (int)srcData[i];
                                    dstData[i * 4] = (byte)(sample & 0xFF);
                                    dstData[i * 4 + 1] = (byte)((sample & 0xFF00) >> 8);
                                    dstData[i * 4 + 2] = (byte)((sample & 0xFF0000) >> 16);
                                    // Because 0xFF000000L is a long, sample is widened with its
                                    // sign before masking, and the top byte comes out in the range
                                    // 0-255. A sample of -1 gives 0xFF here.
                                    dstData[i * 4 + 3] = (byte)((sample & 0xFF000000L) >> 24);
                                }
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                case EndianType.BIG_ENDIAN:
                    switch (srcBitDepth)
                    {
                        case 8:
                            for (int i = 0; i < srcData.GetLength(0); i++)
                            {
                                sample = (int)srcData[i];
                                // Big-endian 8-bit output is a signed byte with no offset,
                                // matching the sbyte read: -1 is written as 0xFF.
                                dstData[i] = (byte)(sample);
                            }
                            break;
                        case 16:
                            for (int i = 0; i < srcData.GetLength(0); i++)
                            {
                                sample = (int)srcData[i];
                                // The most significant byte comes first, so 256 is written as 0x01
                                // 0x00.
                                dstData[i * 2] = (byte)((sample & 0xFF00) >> 8);
                                dstData[i * 2 + 1] = (byte)(sample & 0xFF);
                            }
                            break;
                        case 24:
                            if (dstBitDepth == 16)
                            {
                                for (int i = 0; i < srcData.GetLength(0); i++)
                                {
                                    // This is the same 24-to-16 narrowing as the little-endian
                                    // branch, but the 16-bit result is stored high byte first.
                                    sample = (int)srcData[i] >> 8;
                                    dstData[i * 2] = (byte)((sample & 0xFF00) >> 8);
                                    dstData[i * 2 + 1] = (byte)(sample & 0xFF);
                                }
                            }
                            else if (dstBitDepth == 24)
                            {
                                for (int i = 0; i < srcData.GetLength(0); i++)
                                {
                                    sample = (int)srcData[i];
                                    // The most significant of the three bytes comes first. The
                                    // masks drop bits 24-31, so a negative value keeps only its
                                    // low 24 bits of two's complement.
                                    dstData[i * 3] = (byte)((sample & 0xFF0000) >> 16);
                                    dstData[i * 3 + 1] = (byte)((sample & 0xFF00) >> 8);
                                    dstData[i * 3 + 2] = (byte)(sample & 0xFF);
                                }
                            }
                            break;
                        case 32:
                            if (dstBitDepth == 16)
                            {
                                for (int i = 0; i < srcData.GetLength(0); i++)
                                {
                                    // This is the same 32-to-16 narrowing as the little-endian
                                    // branch, stored high byte first.
                                    sample = (int)srcData[i] >> 16;
                                    dstData[i * 2] = (byte)((sample & 0xFF00) >> 8);
                                    dstData[i * 2 + 1] = (byte)(sample & 0xFF);
                                }
                            }
                            else if (dstBitDepth == 32)
                            {
                                for (int i = 0; i < srcData.GetLength(0); i++)
                                {
                                    sample = (int)srcData[i];
                                    dstData[i * 4] = (byte)((sample & 0xFF000000L) >> 24);
                                    dstData[i * 4 + 1] = (byte)((sample & 0xFF0000) >> 16);
                                    dstData[i * 4 + 2] = (byte)((sample & 0xFF00) >> 8);
                                    dstData[i * 4 + 3] = (byte)(sample & 0xFF);
                                }
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Uses the same encoding as the whole-array overload, but over a window of samples values
        /// starting at srcData[offset]. Writing always starts at dstData[0]. So srcData needs at
        /// least offset + samples elements, and dstData needs samples times the output byte width,
        /// whatever offset is.
        /// </summary>
        public static void ChangeSoundArrayType(double[] srcData, int offset, int samples, int srcBitDepth, byte[] dstData, int dstBitDepth, EndianType endian)
        {
            int sample;

            switch (endian)
            {
                case EndianType.LITTLE_ENDIAN:
                    switch (srcBitDepth)
                    {
                        case 8:
                            for (int i = 0; i < samples; i++)
                            {
                                sample = (int)srcData[offset + i];
                                // The same 128 offset as the whole-array overload.
                                dstData[i] = (byte)(sample + 128);
                            }
                            break;
                        case 16:
                            for (int i = 0; i < samples; i++)
                            {
                                sample = (int)srcData[offset + i];
                                dstData[i * 2] = (byte)(sample & 0xFF);
                                dstData[i * 2 + 1] = (byte)((sample & 0xFF00) >> 8);
                            }
                            break;
                        case 24:
                            if (dstBitDepth == 16)
                            {
                                for (int i = 0; i < samples; i++)
                                {
                                    // As in the whole-array overload, shifting 24-bit input right
                                    // by 8 gives a 16-bit value with its sign kept.
                                    sample = (int)srcData[offset + i] >> 8;
                                    dstData[i * 2] = (byte)(sample & 0xFF);
                                    dstData[i * 2 + 1] = (byte)((sample & 0xFF00) >> 8);
                                }
                            }
                            else if (dstBitDepth == 24)
                            {
                                for (int i = 0; i < samples; i++)
                                {
                                    sample = (int)srcData[offset + i];
                                    dstData[i * 3] = (byte)(sample & 0xFF);
                                    dstData[i * 3 + 1] = (byte)((sample & 0xFF00) >> 8);
                                    dstData[i * 3 + 2] = (byte)((sample & 0xFF0000) >> 16);
                                }
                            }
                            break;
                        case 32:
                            if (dstBitDepth == 16)
                            {
                                for (int i = 0; i < samples; i++)
                                {
                                    // Keeps the top 16 bits of each 32-bit sample, so 0x12345678
                                    // becomes 0x1234.
                                    sample = (int)srcData[offset + i] >> 16;
                                    dstData[i * 2] = (byte)(sample & 0xFF);
                                    dstData[i * 2 + 1] = (byte)((sample & 0xFF00) >> 8);
                                }
                            }
                            else if (dstBitDepth == 32)
                            {
                                for (int i = 0; i < samples; i++)
                                {
                                    sample = (int)srcData[offset + i];
                                    dstData[i * 4] = (byte)(sample & 0xFF);
                                    dstData[i * 4 + 1] = (byte)((sample & 0xFF00) >> 8);
                                    dstData[i * 4 + 2] = (byte)((sample & 0xFF0000) >> 16);
                                    dstData[i * 4 + 3] = (byte)((sample & 0xFF000000L) >> 24);
                                }
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                case EndianType.BIG_ENDIAN:
                    switch (srcBitDepth)
                    {
                        case 8:
                            for (int i = 0; i < samples; i++)
                            {
                                sample = (int)srcData[offset + i];
                                // Writes a signed byte with no offset, mirroring the big-endian
                                // 8-bit reader.
                                dstData[i] = (byte)(sample);
                            }
                            break;
                        case 16:
                            for (int i = 0; i < samples; i++)
                            {
                                sample = (int)srcData[offset + i];
                                dstData[i * 2] = (byte)((sample & 0xFF00) >> 8);
                                dstData[i * 2 + 1] = (byte)(sample & 0xFF);
                            }
                            break;
                        case 24:
                            if (dstBitDepth == 16)
                            {
                                for (int i = 0; i < samples; i++)
                                {
                                    sample = (int)srcData[offset + i] >> 8;
                                    dstData[i * 2] = (byte)((sample & 0xFF00) >> 8);
                                    dstData[i * 2 + 1] = (byte)(sample & 0xFF);
                                }
                            }
                            else if (dstBitDepth == 24)
                            {
                                for (int i = 0; i < samples; i++)
                                {
                                    sample = (int)srcData[offset + i];
                                    dstData[i * 3] = (byte)((sample & 0xFF0000) >> 16);
                                    dstData[i * 3 + 1] = (byte)((sample & 0xFF00) >> 8);
                                    dstData[i * 3 + 2] = (byte)(sample & 0xFF);
                                }
                            }
                            break;
                        case 32:
                            if (dstBitDepth == 16)
                            {
                                for (int i = 0; i < samples; i++)
                                {
                                    sample = (int)srcData[offset + i] >> 16;
                                    dstData[i * 2] = (byte)((sample & 0xFF00) >> 8);
                                    dstData[i * 2 + 1] = (byte)(sample & 0xFF);
                                }
                            }
                            else if (dstBitDepth == 32)
                            {
                                for (int i = 0; i < samples; i++)
                                {
                                    sample = (int)srcData[offset + i];
                                    dstData[i * 4] = (byte)((sample & 0xFF000000L) >> 24);
                                    dstData[i * 4 + 1] = (byte)((sample & 0xFF0000) >> 16);
                                    dstData[i * 4 + 2] = (byte)((sample & 0xFF00) >> 8);
                                    dstData[i * 4 + 3] = (byte)(sample & 0xFF);
                                }
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 音声バッファからバイトバッファに変えます。
        /// </summary>
        /// <param name="srcData">元バッファ(L)</param>
        /// <param name="srcDataR">元バッファ(R)</param>
        /// <param name="srcBitDepth">元ビット深度</param>
        /// <param name="dstData">変換先バッファ</param>
        /// <param name="dstBitDepth">変換先ビット深度</param>
        /// <param name="endian">エンディアン</param>
        public static void ChangeSoundArrayType(double[] srcData, double[] srcDataR, int srcBitDepth, byte[] dstData, int dstBitDepth, EndianType endian)
        {
            // Interleaves left and right into dstData frame by frame, left first. The frame count
            // is srcData.Length, so srcDataR must be at least that long and dstData must hold
            // twice the bytes of one channel. Depth pairing follows the mono writer: 24-bit input
            // gives 16 or 24 bits, 32-bit input gives 16 or 32 bits, and any other pairing writes
            // nothing.
            int sampleL;
            int sampleR;

            switch (endian)
            {
                case EndianType.LITTLE_ENDIAN:
                    switch (srcBitDepth)
                    {
                        case 8:
                            for (int i = 0; i < srcData.GetLength(0); i++)
                            {
                                sampleL = (int)srcData[i];
                                sampleR = (int)srcDataR[i];
                                // Left goes at even indexes and right at odd ones, with the same
                                // 128 offset as the mono writer.
                                dstData[i * 2] = (byte)(sampleL + 128);
                                dstData[i * 2 + 1] = (byte)(sampleR + 128);
                            }
                            break;
                        case 16:
                            for (int i = 0; i < srcData.GetLength(0); i++)
                            {
                                sampleL = (int)srcData[i];
                                sampleR = (int)srcDataR[i];
                                // Frame i is the 4 bytes starting at i * 4, in the order left low,
                                // left high, right low, right high.
                                dstData[i * 4] = (byte)(sampleL & 0xFF);
                                dstData[i * 4 + 1] = (byte)((sampleL & 0xFF00) >> 8);
                                dstData[i * 4 + 2] = (byte)(sampleR & 0xFF);
                                dstData[i * 4 + 3] = (byte)((sampleR & 0xFF00) >> 8);
                            }
                            break;
                        case 24:
                            if (dstBitDepth == 16)
                            {
                                for (int i = 0; i < srcData.GetLength(0); i++)
                                {
                                    // Each channel is narrowed from 24 to 16 bits by dropping its
                                    // low byte, then packed into the 4-byte frame.
                                    sampleL = (int)srcData[i] >> 8;
                                    sampleR = (int)srcDataR[i] >> 8;
                                    dstData[i * 4] = (byte)(sampleL & 0xFF);
                                    dstData[i * 4 + 1] = (byte)((sampleL & 0xFF00) >> 8);
                                    dstData[i * 4 + 2] = (byte)(sampleR & 0xFF);
                                    dstData[i * 4 + 3] = (byte)((sampleR & 0xFF00) >> 8);
                                }
                            }
                            else if (dstBitDepth == 24)
                            {
                                for (int i = 0; i < srcData.GetLength(0); i++)
                                {
                                    sampleL = (int)srcData[i];
                                    sampleR = (int)srcDataR[i];
                                    // A 24-bit frame is 6 bytes: left in bytes 0-2 and right in
                                    // bytes 3-5, least significant byte first, which is the layout
                                    // the stereo reader expects.
                                    dstData[i * 6] = (byte)(sampleL & 0xFF);
                                    dstData[i * 6 + 1] = (byte)((sampleL & 0xFF00) >> 8);
                                    dstData[i * 6 + 2] = (byte)((sampleL & 0xFF0000) >> 16);
                                    dstData[i * 6 + 3] = (byte)(sampleR & 0xFF);
                                    dstData[i * 6 + 4] = (byte)((sampleR & 0xFF00) >> 8);
                                    dstData[i * 6 + 5] = (byte)((sampleR & 0xFF0000) >> 16);
                                }
                            }
                            break;
                        case 32:
                            if (dstBitDepth == 16)
                            {
                                for (int i = 0; i < srcData.GetLength(0); i++)
                                {
                                    // Keeps the top 16 bits of each 32-bit channel. For example,
                                    // 0x12345678 becomes 0x1234 and is written as 0x34 0x12.
                                    sampleL = (int)srcData[i] >> 16;
                                    sampleR = (int)srcDataR[i] >> 16;
                                    dstData[i * 4] = (byte)(sampleL & 0xFF);
                                    dstData[i * 4 + 1] = (byte)((sampleL & 0xFF00) >> 8);
                                    dstData[i * 4 + 2] = (byte)(sampleR & 0xFF);
                                    dstData[i * 4 + 3] = (byte)((sampleR & 0xFF00) >> 8);
                                }
                            }
                            else if (dstBitDepth == 32)
                            {
                                for (int i = 0; i < srcData.GetLength(0); i++)
                                {
                                    sampleL = (int)srcData[i];
                                    sampleR = (int)srcDataR[i];
                                    // An 8-byte frame holds left then right, each least
                                    // significant byte first. The long mask turns the top byte of
                                    // a negative sample into a value from 0 to 255.
                                    dstData[i * 8] = (byte)(sampleL & 0xFF);
                                    dstData[i * 8 + 1] = (byte)((sampleL & 0xFF00) >> 8);
                                    dstData[i * 8 + 2] = (byte)((sampleL & 0xFF0000) >> 16);
                                    dstData[i * 8 + 3] = (byte)((sampleL & 0xFF000000L) >> 24);
                                    dstData[i * 8 + 4] = (byte)(sampleR & 0xFF);
                                    dstData[i * 8 + 5] = (byte)((sampleR & 0xFF00) >> 8);
                                    dstData[i * 8 + 6] = (byte)((sampleR & 0xFF0000) >> 16);
                                    dstData[i * 8 + 7] = (byte)((sampleR & 0xFF000000L) >> 24);
                                }
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                case EndianType.BIG_ENDIAN:
                    switch (srcBitDepth)
                    {
                        case 8:
                            for (int i = 0; i < srcData.GetLength(0); i++)
                            {
                                sampleL = (int)srcData[i];
                                sampleR = (int)srcDataR[i];
                                // Left goes to the even byte and right to the odd one, written
                                // signed with no offset like the mono big-endian branch.
                                dstData[i * 2] = (byte)(sampleL);
                                dstData[i * 2 + 1] = (byte)(sampleR);
                            }
                            break;
                        case 16:
                            for (int i = 0; i < srcData.GetLength(0); i++)
                            {
                                sampleL = (int)srcData[i];
                                sampleR = (int)srcDataR[i];
                                // Left goes in bytes 0-1 and right in bytes 2-3, each most
                                // significant byte first.
                                dstData[i * 4 + 1] = (byte)(sampleL & 0xFF);
                                dstData[i * 4] = (byte)((sampleL & 0xFF00) >> 8);
                                dstData[i * 4 + 3] = (byte)(sampleR & 0xFF);
                                dstData[i * 4 + 2] = (byte)((sampleR & 0xFF00) >> 8);
                            }
                            break;
                        case 24:
                            if (dstBitDepth == 16)
                            {
                                for (int i = 0; i < srcData.GetLength(0); i++)
                                {
                                    // This is the same 24-to-16 narrowing as the little-endian
                                    // branch, but each 16-bit value is stored high byte first.
                                    sampleL = (int)srcData[i] >> 8;
                                    sampleR = (int)srcDataR[i] >> 8;
                                    dstData[i * 4 + 1] = (byte)(sampleL & 0xFF);
                                    dstData[i * 4] = (byte)((sampleL & 0xFF00) >> 8);
                                    dstData[i * 4 + 3] = (byte)(sampleR & 0xFF);
                                    dstData[i * 4 + 2] = (byte)((sampleR & 0xFF00) >> 8);
                                }
                            }
                            else if (dstBitDepth == 24)
                            {
                                for (int i = 0; i < srcData.GetLength(0); i++)
                                {
                                    sampleL = (int)srcData[i];
                                    sampleR = (int)srcDataR[i];
                                    // Left takes bytes 0-2 and right bytes 3-5, most significant
                                    // byte first.
                                    dstData[i * 6 + 2] = (byte)(sampleL & 0xFF);
                                    dstData[i * 6 + 1] = (byte)((sampleL & 0xFF00) >> 8);
                                    dstData[i * 6] = (byte)((sampleL & 0xFF0000) >> 16);
                                    dstData[i * 6 + 5] = (byte)(sampleR & 0xFF);
                                    dstData[i * 6 + 4] = (byte)((sampleR & 0xFF00) >> 8);
                                    dstData[i * 6 + 3] = (byte)((sampleR & 0xFF0000) >> 16);
                                }
                            }
                            break;
                        case 32:
                            if (dstBitDepth == 16)
                            {
                                for (int i = 0; i < srcData.GetLength(0); i++)
                                {
                                    // Keeps the top 16 bits of each channel. Left goes in bytes
                                    // 0-1 and right in bytes 2-3, high byte first.
                                    sampleL = (int)srcData[i] >> 16;
                                    sampleR = (int)srcDataR[i] >> 16;
                                    dstData[i * 4 + 1] = (byte)(sampleL & 0xFF);
                                    dstData[i * 4] = (byte)((sampleL & 0xFF00) >> 8);
                                    dstData[i * 4 + 3] = (byte)(sampleR & 0xFF);
                                    dstData[i * 4 + 2] = (byte)((sampleR & 0xFF00) >> 8);
                                }
                            }
                            else if (dstBitDepth == 32)
                            {
                                for (int i = 0; i < srcData.GetLength(0); i++)
                                {
                                    sampleL = (int)srcData[i];
                                    sampleR = (int)srcDataR[i];
                                    // Left takes bytes 0-3 and right bytes 4-7, most significant
                                    // byte first.
                                    dstData[i * 8 + 3] = (byte)(sampleL & 0xFF);
                                    dstData[i * 8 + 2] = (byte)((sampleL & 0xFF00) >> 8);
                                    dstData[i * 8 + 1] = (byte)((sampleL & 0xFF0000) >> 16);
                                    dstData[i * 8 + 0] = (byte)((sampleL & 0xFF000000L) >> 24);
                                    dstData[i * 8 + 7] = (byte)(sampleR & 0xFF);
                                    dstData[i * 8 + 6] = (byte)((sampleR & 0xFF00) >> 8);
                                    dstData[i * 8 + 5] = (byte)((sampleR & 0xFF0000) >> 16);
                                    dstData[i * 8 + 4] = (byte)((sampleR & 0xFF000000L) >> 24);
                                }
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// バイト配列と文字列との比較
        /// </summary>
        /// <param name="data">バイト配列</param>
        /// <param name="offset">オフセット</param>
        /// <param name="txt">比較先</param>
        /// <param name="type">エンディアンタイプ</param>
        /// <returns></returns>
        public static bool CompareByteString(byte[] data, int offset, string txt, EndianType type)
        {
            // Builds a string of txt.Length characters by casting each byte to char, so byte 0x41
            // becomes 'A'. It reads txt.Length bytes from offset without a bounds check, so an
            // array shorter than offset + txt.Length throws IndexOutOfRangeException.
            // LITTLE_ENDIAN keeps the stored order, while BIG_ENDIAN reverses the run, so bytes
            // spelling M R O F match "FORM".
            string s = "";

            switch (type)
            {
                case EndianType.LITTLE_ENDIAN:
                    for (int i = 0; i < txt.Length; i++)
                    {
                        s += (char)data[offset + i];
                    }
                    break;
                case EndianType.BIG_ENDIAN:
                    for (int i = 0; i < txt.Length; i++)
                    {
                        // Character i comes from byte offset + txt.Length - 1 - i, so the last
                        // byte of the run becomes the first character.
                        s += (char)data[offset + txt.Length - 1 - i];
                    }
                    break;
                default:
                    break;
            }

            if (s.CompareTo(txt) == 0)
                return true;

            return false;
        }

        /// <summary>
        /// バイトバッファから文字列に変換
        /// </summary>
        /// <param name="data">バイト配列</param>
        /// <param name="offset">オフセット</param>
        /// <param name="length">バイト数</param>
        /// <param name="txt">出力文字列</param>
        public static void GetByteStringFromChar(byte[] data, int offset, int length, out string txt)
        {
            // Decodes length bytes from offset in one call with the encoding for code page 932. A
            // multi-byte sequence in that encoding therefore comes out as one character. The
            // result is returned through the out parameter.
            Encoding enc = Encoding.GetEncoding(932);
            txt = enc.GetString(data, offset, length);
        }

        /// <summary>
        /// バイト列を文字列に
        /// </summary>
        /// <param name="data">バイト列</param>
        /// <param name="offset">オフセット</param>
        /// <param name="length">バイト数</param>
        /// <param name="type">エンディアンタイプ</param>
        /// <returns></returns>
        public static string ConvertBytesToString(byte[] data, int offset, int length, EndianType type)
        {
            string s = "";

            // Both branches use code page 932. LITTLE_ENDIAN decodes the whole run in one call.
            // BIG_ENDIAN and any other value decode one byte at a time, appending each in stored
            // order without reversing, so bytes that form one multi-byte character are decoded
            // separately.
            Encoding enc = Encoding.GetEncoding(932);

            switch (type)
            {
                case EndianType.LITTLE_ENDIAN:
                    s = enc.GetString(data, offset, length);
                    break;
                case EndianType.BIG_ENDIAN:
                default:
                    for (int i = 0; i < length; i++)
                    {
                        s += enc.GetString(data, offset + i, 1);
                    }
                    break;
            }

            return s;
        }

        /// <summary>
        /// バイトデータ配列を 数値へ変換します。（浮動小数点数を除く）
        /// </summary>
        /// <param name="data"></param>
        /// <param name="offset"></param>
        /// <param name="length"></param>
        /// <param name="endian"></param>
        /// <returns></returns>
        public static long ConvertByteArrayToLong(byte[] data, int offset, int length, EndianType endian)
        {
            // Sums each byte multiplied by 256 raised to its significance. LITTLE_ENDIAN treats
            // data[offset] as the least significant byte, and BIG_ENDIAN treats data[offset +
            // length - 1] as the least significant. For example, bytes 0x2C 0x01 give 300
            // little-endian and 11265 (0x2C01) big-endian. An EndianType outside these two cases
            // returns 0.
            long value = 0;

            switch (endian)
            {
                case EndianType.LITTLE_ENDIAN:
                    for (int i = 0; i < length; i++)
                        value += data[offset + i] * (1 << (i * 8));
                    break;
                case EndianType.BIG_ENDIAN:
                    // Here i counts back from the last byte, so data[offset + length - 1] gets
                    // weight 1 and data[offset] gets 256 to the power length - 1.
                    for (int i = 0; i < length; i++)
                        value += data[offset + length - 1 - i] * (1 << (i * 8));
                    break;
            }

            return value;
        }

        /// <summary>
        /// 80bit 浮動小数点のバイトデータ配列を 整数へ変換します。
        /// </summary>
        /// <param name="data">データ</param>
        /// <param name="offset">オフセット</param>
        /// <returns></returns>
        public static int Convert80bitDoubleToInt(byte[] data, int offset)
        {
            // Returns the integer part of an 80-bit extended float stored most significant byte
            // first. Only the exponent's low byte (data[offset + 1]) and the top 32 mantissa bits
            // (data[offset + 2] to data[offset + 5]) are read. data[offset], which holds the sign
            // and the exponent's high bits, and the last four bytes are never read.
            uint v1;
            uint v2 = 0;
            byte i;

            /*
            A8 02 75 29 05 40 0C 10 00 00
            0x10 0C 40 05 29 75 02 A8 00 00

            はるにれ.aiff のサンプル数 7932031

            Windows 標準では
             48Khz 1分20秒
             */
            v1 = (uint)((data[offset + 2] << 24) + (data[offset + 3] << 16) + (data[offset + 4] << 8) + (data[offset + 5] << 0));

            // Shifts the 32-bit mantissa right 30 - data[offset + 1] times, leaving its integer
            // part. With data[offset + 1] = 14 the loop runs 16 times, so mantissa bytes AC 44 00
            // 00 become 0xAC44 = 44100. The counter is a byte, so a value above 30 wraps: 31 gives
            // 255 passes and v1 ends at 0.
            for (i = (byte)(30 - data[offset + 1]); i != 0;)
            {
                v2 = v1;
                v1 >>= 1;
                i--;
            }

            // v2 holds v1 from before the last shift, so its low bit is the last bit shifted out,
            // and a 1 there rounds the result up. For example, 5 (0b101) shifted once gives 2,
            // which rounds to 3. With zero passes v2 stays 0 and no rounding happens.
            if ((v2 & 1) != 0)
                v1++;

            return (int)v1;
        }

        /// <summary>
        /// ファイルのディレクトリ部分を取り出す。
        /// </summary>
        /// <param name="filePath">ファイルパス</param>
        /// <returns></returns>
        public static string GetFileDirectory(string filePath)
        {
            // Splits on backslashes, dropping empty pieces, and rejoins all but the last piece
            // with single backslashes and no trailing separator: "C:\snd\a.wav" gives "C:\snd". A
            // leading or doubled backslash is lost, forward slashes are not treated as separators,
            // and a path of one piece returns an empty string.
            string[] splitStr = filePath.Split(new string[] { "\\" }, StringSplitOptions.RemoveEmptyEntries);
            string ret = "";

            for (int i = 0; i < splitStr.GetLength(0) - 1; i++)
            {
                ret += splitStr[i];
                // Stops at the second-to-last piece so that no separator follows the final
                // directory name.
                if (i == splitStr.GetLength(0) - 2)
                    break;

                ret += "\\";
            }

            return ret;
        }

        /// <summary>
        /// ファイル名だけ取り出す。
        /// </summary>
        /// <param name="filePath">ファイルパス</param>
        /// <returns></returns>
        public static string GetFileName(string filePath)
        {
            // Returns the piece after the last backslash, so "C:\snd\a.wav" gives "a.wav". A
            // string made only of backslashes leaves splitStr empty, and index -1 then throws
            // IndexOutOfRangeException.
            string[] splitStr = filePath.Split(new string[] { "\\" }, StringSplitOptions.RemoveEmptyEntries);
            return splitStr[splitStr.GetLength(0) - 1];
        }

        /// <summary>
        /// ファイル名から拡張子を除いたファイル名だけ出力。
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <returns></returns>
        public static string GetFileNameOnly(string fileName)
        {
            // The split keeps empty pieces so every dot position is preserved. "a.b.wav" gives [a,
            // b, wav] and returns "a.b", while ".wav" gives an empty first piece and returns an
            // empty string.
            string[] splitt = fileName.Split(new string[] { "." }, StringSplitOptions.None);
            // A name without a dot has no extension and is returned whole.
            if (splitt.GetLength(0) == 1)
                return fileName;

            string ret = "";

            for (int i = 0; i < splitt.GetLength(0) - 1; i++)
            {
                // Inner dots are kept; only the part after the last dot is dropped.
                if (i > 0)
                    ret += ".";
                ret += splitt[i];
            }

            return ret;
        }

        /// <summary>
        /// 拡張子が文字列と一致するか判定する。
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <param name="extension">拡張子</param>
        /// <returns></returns>
        public static bool CheckExtension(string fileName, string extension)
        {
            // Compares extension with the text after the last dot, which is lowercased by
            // ToLowerInvariant first. extension itself is not lowercased, so it must be given in
            // lower case without a dot: ("A.WAV", "wav") is true but ("a.wav", "WAV") is false.
            // Because empty pieces are removed, a trailing dot is skipped and a name with no dot
            // is compared whole, so "wav" matches "wav".
            string[] splitt = fileName.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
            // Only an empty name or a name made only of dots leaves no pieces.
            if (splitt.GetLength(0) == 0)
                return false;

            if (extension.CompareTo(splitt[splitt.GetLength(0) - 1].ToLowerInvariant()) == 0)
                return true;

            return false;
        }

        /// <summary>
        /// 範囲外に値を指定した時、角度のように値を一周させる。
        /// 例：360+1 = 1,-1 = 359
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="min">最小</param>
        /// <param name="max">最大</param>
        /// <returns>丸めた値</returns>
        public static int Ring(int value, int min, int max)
        {
            /*
            サンプル数0-3だった場合
            0,1,2,3,0,1
             */
            int width = max + 1 - min;

            // width counts the values in [min, max], for example 360 for 0 to 359. Below min,
            // value becomes max - ((max - value) % width), so -1 gives 359 - (360 % 360) = 359.
            // Above max, it becomes min + ((value - min) % width), so 361 gives 1. Values inside
            // the range are returned unchanged, and the remainder handles distances of more than
            // one lap.
            if (value < min)
            {
                value -= max;
                value = -value;
                value %= width;
                value = -value;
                value += max;
            }
            else if (value > max)
            {
                value -= min;
                value %= width;
                value += min;
            }

            return value;
        }

        /// <summary>
        /// 範囲外に値を指定した時値を丸める
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="min">最小</param>
        /// <param name="max">最大</param>
        /// <returns>丸めた値</returns>
        public static double Round(double value, double min, double max)
        {
            // Clamps value to [min, max], so 1.5 with a range of 0 to 1 gives 1. A NaN value fails
            // both comparisons and is returned as NaN.
            if (value > max)
                return max;
            if (value < min)
                return min;

            return value;
        }

        /// <summary>
        /// 音声データを足しあわせる。
        /// </summary>
        /// <param name="srcData1">ソース1</param>
        /// <param name="srcData2">ソース2</param>
        public static void AddArray(double[] srcData1, double[] srcData2, double[] dstData)
        {
            // The loop runs to dstData.Length, so both sources need at least that many elements.
            // Sums are not clamped, so two samples of 30000 give 60000, outside the 16-bit range.
            // dstData may be one of the sources, because each element is read before it is written
            // at the same index.
            for (int i = 0; i < dstData.GetLength(0); i++)
            {
                dstData[i] = srcData1[i] + srcData2[i];
            }
        }

        /// <summary>
        /// 音声データをかけ合わせる。
        /// </summary>
        /// <param name="srcData1">ソース1</param>
        /// <param name="srcData2">ソース2</param>
        public static void MultipleArray(double[] srcData1, double[] srcData2, double[] dstData, double dataMax)
        {
            // Dividing each product by dataMax keeps full scale at full scale: with dataMax 32767,
            // 32767 * 16384 / 32767 = 16384. Length and aliasing rules are the same as in
            // AddArray. A dataMax of 0 gives infinity or NaN in double arithmetic rather than an
            // exception.
            for (int i = 0; i < dstData.GetLength(0); i++)
            {
                dstData[i] = srcData1[i] * srcData2[i] / dataMax;
            }
        }

        /// <summary>
        /// 音声ファイルのフォーマットを取得
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static SoundFormat GetSoundFormat(string filePath)
        {
            // あったのかチェック
            if (!File.Exists(filePath))
                return SoundFormat.FORMAT_NONE;

            // The stream is opened read-only and closed on every path that follows, both before
            // and after reading.
            FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);

            // A file shorter than the three 4-byte fields read below is rejected before any read.
            if (fs.Length < 12)
            {
                fs.Close();
                return SoundFormat.FORMAT_NONE;
            }

            byte[] cue = new byte[4];
            byte[] size = new byte[4];
            byte[] format = new byte[4];

            // The three reads take the leading id, the size field and the form type in order. The
            // size is read only to move past it and is never examined.
            fs.Read(cue, 0, 4);
            fs.Read(size, 0, 4);
            fs.Read(format, 0, 4);
            fs.Close();

            // Both ids are compared in stored order, since LITTLE_ENDIAN means no reversal in
            // CompareByteString. A RIFF file whose type is not WAVE, or a FORM file whose type is
            // not AIFF, gives FORMAT_NONE.
            if (CompareByteString(cue, 0, "RIFF", EndianType.LITTLE_ENDIAN))
            {
                if (CompareByteString(format, 0, "WAVE", EndianType.LITTLE_ENDIAN))
                    return SoundFormat.FORMAT_WAVE;

                return SoundFormat.FORMAT_NONE;
            }
            else if (CompareByteString(cue, 0, "FORM", EndianType.LITTLE_ENDIAN))
            {
                if (CompareByteString(format, 0, "AIFF", EndianType.LITTLE_ENDIAN))
                    return SoundFormat.FORMAT_AIFF;

                return SoundFormat.FORMAT_NONE;
            }

            return SoundFormat.FORMAT_NONE;
        }

        /// <summary>
        /// サイズデータ取り出します。/返り値が -1 の場合は見つからなかった
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="offset"></param>
        /// <param name="chunkName"></param>
        /// <returns></returns>
        public static int GetChunkData(byte[] buffer, int offset, string chunkName, EndianType type)
        {
            // Returns -1 when fewer than the 8 bytes of the chunk header remain from offset.
            if (buffer.GetLength(0) - offset - 4 - 4 < 0) //Chunk名+Chunk容量 を含まない場合は戻る
                return -1;
            // The chunk name is always compared in stored byte order whatever type is. type only
            // affects the 4-byte size at offset + 4, where RIFF stores sizes little-endian and
            // AIFF big-endian.
            if (!CompareByteString(buffer, offset, chunkName, EndianType.LITTLE_ENDIAN))
                return -1;

            // For example, bytes 10 00 00 00 after the name return 16 with LITTLE_ENDIAN. A
            // missing or mismatched chunk is distinguished from a size only by the -1 return.
            return (int)(ConvertByteArrayToLong(buffer, offset + 4, 4, type));
        }

        /// <summary>
        /// ファイルストリームから読み込み
        /// </summary>
        /// <param name="fs">ファイルストリーム</param>
        /// <param name="offset">オフセット</param>
        /// <param name="dstData">ターゲット</param>
        /// <param name="length">読み込みサイズ</param>
        /// <returns></returns>
        public static bool ReadFileStream(FileStream fs, long offset, out byte[] dstData, int length)
        {
            int tempInt;

            // Seeks from the start of the stream, so earlier reads on fs do not change where this
            // read begins.
            fs.Seek(offset, SeekOrigin.Begin);

            // A new array of exactly length bytes is assigned before any read, so dstData is set
            // even when the method returns false.
            dstData = new byte[length];

            for (int i = 0; i < length; i++)
            {
                tempInt = fs.ReadByte();
                // ReadByte returns -1 at the end of the stream. The method stops there and returns
                // false, leaving the bytes read so far in dstData followed by zeros.
                if (tempInt == -1)
                {
                    return false;
                }
                dstData[i] = (byte)tempInt;
            }

            return true;
        }
    }
}
