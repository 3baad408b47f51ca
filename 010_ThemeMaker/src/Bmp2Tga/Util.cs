/*
 * Provides whole-file read and write helpers, cursor-style readers and writers over a byte array,
 * and a power-of-two rounding helper. The readers and writers take the buffer and a position by
 * ref and advance the position by the width they handled. Consecutive calls therefore walk through
 * a packed layout without the caller tracking offsets. Values are converted with BitConverter, so
 * they use the machine's byte order.
 */
using System;
using System.IO;

namespace Bmp2Tga
{
	internal class Util
	{
		/// <summary>
		/// Reads the entire file in one call and reports its length through size. The file length
		/// is cast to uint and then to int for the read.
		/// </summary>
		public static byte[] getFileBuffer(string filepath, out uint size)
		{
			FileStream fileStream = new FileStream(filepath, FileMode.Open, FileAccess.Read);
			size = (uint)fileStream.Length;
			byte[] array = new byte[size];
			fileStream.Read(array, 0, (int)size);
			fileStream.Close();
			return array;
		}

		public static void saveFileBuffer(string filepath, ref byte[] buffer)
		{
			FileStream fileStream = new FileStream(filepath, FileMode.Create, FileAccess.Write);
			fileStream.Write(buffer, 0, buffer.Length);
			fileStream.Close();
		}

		/// <summary>
		/// Reads 2 bytes at pos and moves pos past them. For example, pos 10 becomes 12.
		/// </summary>
		public static ushort getUShortAndSeekIteratorFromBuffer(ref byte[] buffer, ref int pos)
		{
			ushort result = 0;
			result = BitConverter.ToUInt16(buffer, pos);
			pos += 2;
			return result;
		}

		public static uint getUIntAndSeekIteratorFromBuffer(ref byte[] buffer, ref int pos)
		{
			uint result = default(uint);
			result = BitConverter.ToUInt32(buffer, pos);
			pos += 4;
			return result;
		}

		public static int getIntAndSeekIteratorFromBuffer(ref byte[] buffer, ref int pos)
		{
			int result = 0;
			result = BitConverter.ToInt32(buffer, pos);
			pos += 4;
			return result;
		}

		/// <summary>
		/// Writers do no bounds checks of their own. Writing past the end of buffer throws from the
		/// array access or from Array.Copy.
		/// </summary>
		public static void writeByteAndSeekIteratorFromBuffer(ref byte[] buffer, ref int pos, byte val)
		{
			buffer[pos] = val;
			pos++;
		}

		public static void writeBytesAndSeekIteratorFromBuffer(ref byte[] buffer, ref int pos, byte[] val)
		{
			Array.Copy(val, 0, buffer, pos, val.Length);
			pos += val.Length;
		}

		public static void writeUShortAndSeekIteratorFromBuffer(ref byte[] buffer, ref int pos, ushort val)
		{
			byte[] bytes = BitConverter.GetBytes(val);
			Util.writeBytesAndSeekIteratorFromBuffer(ref buffer, ref pos, bytes);
		}

		public static void writeUIntAndSeekIteratorFromBuffer(ref byte[] buffer, ref int pos, uint val)
		{
			byte[] bytes = BitConverter.GetBytes(val);
			Util.writeBytesAndSeekIteratorFromBuffer(ref buffer, ref pos, bytes);
		}

		/// <summary>
		/// Characters outside ASCII are encoded as '?'. No length prefix or terminator is written,
		/// so pos advances by exactly val.Length.
		/// </summary>
		public static void writeStringAndSeekIteratorFromBuffer(ref byte[] buffer, ref int pos, string val)
		{
			byte[] bytes = System.Text.Encoding.ASCII.GetBytes(val);
			Util.writeBytesAndSeekIteratorFromBuffer(ref buffer, ref pos, bytes);
		}

		/// <summary>
		/// Returns the smallest power of two from 8 to 2^30 that is not less than origNum, so 8
		/// stays 8, 5 becomes 8 and 1100 becomes 2048. It returns -1 for values of 0 or less or
		/// above 2^30.
		/// </summary>
		public static int roundUpIn2Power(int origNum)
		{
			int result = origNum;
			if (result <= 0)
			{
				result = -1;
			}
			else if (result > Math.Pow(2.0, 30.0))
			{
				result = -1;
			}
			else
			{
				// Tries 8, 16, … up to 2^30 in order, so the first power that is at least origNum
				// wins. The range check above guarantees a match before the loop ends.
				for (int i = 3; i <= 30; i++)
				{
					int powerOfTwo = (int)Math.Pow(2.0, i);
					if (result <= powerOfTwo)
					{
						result = powerOfTwo;
						break;
					}
				}
			}
			return result;
		}
	}
}
