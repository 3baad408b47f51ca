/*
 * Static helpers shared by the converter: framing error text, rounding sizes up to multiples of
 * 16, zeroing buffers, and reading a file's size or whole contents.
 */
using System;
using System.IO;

namespace ThemeBinaryConverter
{
    class Util
    {
        public static string errorMessage(string mes)
        {
            string message = "\n\n";
            message += " [ERROR] ----------------------------------------------------------------" + "\n";
            message += mes + "\n";
            message += " ------------------------------------------------------------------------" + "\n";
            return (message);
        }

        /// <summary>
        /// Rounds up to the next multiple of 16: 17 gives 32, 32 stays 32 and 0 stays 0.
        /// </summary>
        public static uint roundUp(uint i)
        {
            if (i % 16 == 0)
            {
                return i;
            }
            else
            {
                return i + (16 - (i % 16));
            }
        }

        public static void setZero(byte[] buf)
        {
            System.Array.Clear(buf, 0, buf.Length);
        }

        public static uint getFileSize(string filepath)
        {
            FileInfo fileInfo = new FileInfo(filepath);
            return (uint)fileInfo.Length;
        }

        public static byte[] getFileBuffer(string filepath, out uint size)
        {
            FileStream fileStream = new FileStream(filepath, FileMode.Open, FileAccess.Read);
            // The stream length is cast to uint for size and to int for the single Read into a
            // buffer of that length.
            size = (uint)fileStream.Length;
            byte[] buf = new byte[size];
            fileStream.Read(buf, 0, (int)size);
            fileStream.Close();
            return (buf);
        }
    }
}
