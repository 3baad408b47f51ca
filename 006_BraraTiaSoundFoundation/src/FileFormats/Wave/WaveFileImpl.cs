/*
 * Converts raw PCM byte buffers of several widths and byte orders into 16-bit signed samples, one
 * output per input sample. Wider samples keep only their two most significant bytes.
 * ToInt16Handler lets a caller hold whichever converter matches a file's format.
 */
using System;
using BraraTia.SoundFoundation.Core.IO;
using BraraTia.SoundFoundation.FileFormats.Wave;

namespace BraraTia.SoundFoundation.FileFormats.Wave
{
    internal class WaveFileImpl
    {
        /// <summary>
        /// Each signed byte becomes the high byte of the result. For example, 0x80 (-128) becomes
        /// -32768 and 0x7F becomes 32512.
        /// </summary>
        public static Int16[] S8ToInt16(Byte[] buffer)
        {
            Int16[] retBuffer = new Int16[buffer.Length];
            Int32 rIndex = 0;

            for (Int32 wIndex = 0; rIndex < buffer.Length; rIndex++, wIndex++)
            {
                retBuffer[wIndex] = (Int16)((SByte)buffer[rIndex] << 8);
            }

            return retBuffer;
        }

        /// <summary>
        /// Unsigned 8-bit samples carry a bias of 128, which is removed before shifting. So 0
        /// becomes -32768, 128 becomes 0 and 255 becomes 32512.
        /// </summary>
        public static Int16[] U8ToInt16(Byte[] buffer)
        {
            Int16[] retBuffer = new Int16[buffer.Length];
            Int32 rIndex = 0;

            for (Int32 wIndex = 0; rIndex < buffer.Length; rIndex++, wIndex++)
            {
                retBuffer[wIndex] = (Int16)((buffer[rIndex] - 128) << 8);
            }

            return retBuffer;
        }

        /// <summary>
        /// The first byte is the high one, and casting it through SByte keeps its sign. For
        /// example, 0xFF 0x38 gives -256 | 0x38 = -200. The buffer length must be even; otherwise
        /// the last pass reads past both arrays and throws IndexOutOfRangeException.
        /// </summary>
        public static Int16[] BigS16ToInt16(Byte[] buffer)
        {
            Int16[] retBuffer = new Int16[buffer.Length / 2];
            Int32 rIndex = 0;

            for (Int32 wIndex = 0; rIndex < buffer.Length; rIndex += 2, wIndex++)
            {
                retBuffer[wIndex] = (Int16)((SByte)buffer[rIndex] << 8 | buffer[rIndex + 1]);
            }

            return retBuffer;
        }

        /// <summary>
        /// Same as the big-endian version, but the second byte of each pair is the signed high
        /// byte.
        /// </summary>
        public static Int16[] LittleS16ToInt16(Byte[] buffer)
        {
            Int16[] retBuffer = new Int16[buffer.Length / 2];
            Int32 rIndex = 0;

            for (Int32 wIndex = 0; rIndex < buffer.Length; rIndex += 2, wIndex++)
            {
                retBuffer[wIndex] = (Int16)((SByte)buffer[rIndex + 1] << 8 | buffer[rIndex]);
            }

            return retBuffer;
        }

        /// <summary>
        /// Keeps the first two of every three bytes and drops the least significant one. For
        /// example, 0x12 0x34 0x56 becomes 0x1234.
        /// </summary>
        public static Int16[] BigS24ToInt16(Byte[] buffer)
        {
            Int16[] retBuffer = new Int16[buffer.Length / 3];
            Int32 rIndex = 0;

            for (Int32 wIndex = 0; rIndex < buffer.Length; rIndex += 3, wIndex++)
            {
                retBuffer[wIndex] = (Int16)((SByte)buffer[rIndex] << 8 | buffer[rIndex + 1]);
            }

            return retBuffer;
        }

        /// <summary>
        /// In little-endian order the top two bytes are at offsets 2 and 1, so byte 0 of each
        /// sample is dropped.
        /// </summary>
        public static Int16[] LittleS24ToInt16(Byte[] buffer)
        {
            Int16[] retBuffer = new Int16[buffer.Length / 3];
            Int32 rIndex = 0;

            for (Int32 wIndex = 0; rIndex < buffer.Length; rIndex += 3, wIndex++)
            {
                retBuffer[wIndex] = (Int16)((SByte)buffer[rIndex + 2] << 8 | buffer[rIndex + 1]);
            }

            return retBuffer;
        }

        /// <summary>
        /// Keeps bytes 0 and 1 of every four, so the low 16 bits of each 32-bit sample are
        /// discarded.
        /// </summary>
        public static Int16[] BigS32ToInt16(Byte[] buffer)
        {
            Int16[] retBuffer = new Int16[buffer.Length / 4];
            Int32 rIndex = 0;

            for (Int32 wIndex = 0; rIndex < buffer.Length; rIndex += 4, wIndex++)
            {
                retBuffer[wIndex] = (Int16)((SByte)buffer[rIndex] << 8 | buffer[rIndex + 1]);
            }

            return retBuffer;
        }

        /// <summary>
        /// Little-endian 32-bit samples keep offsets 3 and 2 as the high and low bytes of the
        /// result.
        /// </summary>
        public static Int16[] LittleS32ToInt16(Byte[] buffer)
        {
            Int16[] retBuffer = new Int16[buffer.Length / 4];
            Int32 rIndex = 0;

            for (Int32 wIndex = 0; rIndex < buffer.Length; rIndex += 4, wIndex++)
            {
                retBuffer[wIndex] = (Int16)((SByte)buffer[rIndex + 3] << 8 | buffer[rIndex + 2]);
            }

            return retBuffer;
        }
        
        public delegate Int16[] ToInt16Handler(Byte[] buffer);
    }
}
