/*
 * Static helpers for loading or saving a whole file as a byte array and for walking a byte buffer
 * with a shared position cursor. Each get or write helper works at pos and then advances pos by
 * the value's size, so callers chain calls to parse or build a binary layout field by field.
 * Multi-byte values go through BitConverter and so use the machine's byte order.
 */
using System;
using System.Text;
using System.IO;

namespace NW4CTGARotator
{
	class Util
	{
		public static byte[] getFileBuffer(string filepath, out UInt32 size)
		{
			FileStream fs = new FileStream(filepath, FileMode.Open, FileAccess.Read);
			// The stream length sets both the out size and the buffer size, so callers get the
			// byte count without measuring the array.
			size = (UInt32)fs.Length;
			byte[] buffer = new byte[size];
			fs.Read(buffer, 0, (int)size);
			fs.Close();
				return buffer;
		}
		public static void saveFileBuffer(string filepath, ref byte[] buffer)
		{
			FileStream fs = new FileStream(filepath, FileMode.Create, FileAccess.Write);
			fs.Write(buffer, 0, buffer.Length);
			fs.Close();
		}
		public static UInt16 getUShortAndSeekIteratorFromBuffer(ref byte[] buffer, ref int pos)
		{
			UInt16 rslt = 0;
			rslt = BitConverter.ToUInt16(buffer, pos);

			pos += 2;
			return rslt;
		}
		public static UInt32 getUIntAndSeekIteratorFromBuffer(ref byte[] buffer, ref int pos)
		{
			UInt32 rslt = 0;
			rslt = BitConverter.ToUInt32(buffer, pos);

			pos += 4;
			return rslt;
		}
		public static int getIntAndSeekIteratorFromBuffer(ref byte[] buffer, ref int pos)
		{
			int rslt = 0;
			rslt = BitConverter.ToInt32(buffer, pos);

			pos += 4;
			return rslt;
		}
		public static byte getByteAndSeekIteratorFromBuffer(ref byte[] buffer, ref int pos)
		{
			byte rslt = 0;
			rslt = buffer[pos];

			pos += 1;
			return rslt;
		}
		public static void writeByteAndSeekIteratorFromBuffer(ref byte[] buffer, ref int pos, byte val)
		{
			buffer[pos] = val;
			pos += 1;
		}
		public static void writeBytesAndSeekIteratorFromBuffer(ref byte[] buffer, ref int pos, byte[] val)
		{
			Array.Copy(val, 0, buffer, pos, val.Length);
			pos += val.Length;
		}
		public static void writeUShortAndSeekIteratorFromBuffer(ref byte[] buffer, ref int pos, UInt16 val)
		{
			byte[] buf = BitConverter.GetBytes(val);
			// The two bytes from BitConverter are written by the array-copy helper, and Array.Copy
			// throws if they would run past the end of buffer.
			writeBytesAndSeekIteratorFromBuffer(ref buffer, ref pos, buf);
		}
		public static void writeUIntAndSeekIteratorFromBuffer(ref byte[] buffer, ref int pos, UInt32 val)
		{
			byte[] buf = BitConverter.GetBytes(val);
			writeBytesAndSeekIteratorFromBuffer(ref buffer, ref pos, buf);
		}
		public static void writeStringAndSeekIteratorFromBuffer(ref byte[] buffer, ref int pos, string val)
		{
			// ASCII writes one byte per character with no terminator or length prefix, so a reader
			// must know the length from elsewhere.
			byte[] buf = ASCIIEncoding.ASCII.GetBytes(val);
			writeBytesAndSeekIteratorFromBuffer(ref buffer, ref pos, buf);
		}
		public static int roundUpIn2Power(int origNum)
		{
			int retval = origNum;
			// Any input outside 1 to 1024 returns -1 instead of a size.
			if ((origNum <= 0) || (origNum > Math.Pow(2, 10)))
			{
				return -1;
			}
			// Picks the first of 8, 16, …, 1024 strictly above the input: 100 gives 128, 5 gives
			// 8, 128 gives 256, and 1024 finds none and is returned unchanged.
			for (int i = 3; i <= 10; i++)
			{
				int w = (int)Math.Pow(2, i);
				if (retval < w)
				{
					retval = w;
					break;
				}
			}

			return retval;
		}
	}
}
