/*
 * Writes theme values as raw bytes to a file stream. Integers go out as four little-endian bytes,
 * floats in BitConverter's host byte order, and colors as the three bytes r, g, b. Zero padding
 * extends the stream up to the length Util.roundUp gives for the current position.
 */
using System;
using System.IO;
using System.Text;

namespace ThemeBinaryConverter {

	class BinaryWriter {

		public void writeBinaryInt(FileStream binaryFileStream, Int32 val) {
			Int32 x = val;
			var buf = new Byte[4];
			// Each pass stores the low byte, strips it and shifts right one byte, stopping once
			// nothing is left, so unused bytes stay zero. Example: 0x1234 gives 34 12 00 00.
			for (int i = 0; i < 4; i++) {
				buf[i] = (byte)(x % 0x100);
				x -= x % 0x100;
				if (x == 0) {
					break;
				}
				x = x / 0x100;
			}
			binaryFileStream.Write(buf, 0, 4);
		}

		public void writeBinaryUInt(FileStream binaryFileStream, UInt32 val) {
			UInt32 x = val;
			var buf = new Byte[4];
			for (int i = 0; i < 4; i++) {
				buf[i] = (byte)(x % 0x100);
				x -= x % 0x100;
				if (x == 0) {
					break;
				}
				x = x / 0x100;
			}
			binaryFileStream.Write(buf, 0, 4);
		}

		public void writeByte(FileStream binaryFileStream, byte val) {
			var dest = new Byte[1];
			dest[0] = val;
			binaryFileStream.Write(dest, 0, 1);
		}

		public void writeBytes(FileStream binaryFileStream, byte[] val, int size) {
			binaryFileStream.Write(val, 0, size);
		}

		public void writeFloat(FileStream binaryFileStream, float val) {
			var writeBytes = BitConverter.GetBytes(val);
			binaryFileStream.Write(writeBytes, 0, writeBytes.Length);
		}

		public void writeColorRgb(FileStream fs, TColor color) {
			writeByte(fs, color.r);
			writeByte(fs, color.g);
			writeByte(fs, color.b);
		}

		public void writePaddingAuto(FileStream fs) {
			// The current file position decides how many zero bytes follow. A position already
			// equal to its rounded value adds none.
			uint size = (uint)fs.Position;
			uint padding = Util.roundUp(size) - size;
			for (int i = 0; i < (int)padding; ++i) {
				writeByte(fs, 0);
			}
		}
	};

}
