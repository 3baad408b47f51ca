using System;
using System.IO;
using System.Text;

namespace Common
{
	/// <summary>
	/// Width, height and texture format of one TGA image.
	/// </summary>
	internal class TgaImageInfo
	{
		public int width;
		public int height;
		public TgaFormat format = TgaFormat.None;
	}

	/// <summary>
	/// What TgaChecker found (real) against what the image type needs (expected).
	/// </summary>
	internal class TgaCheckerResult
	{
		public TgaImageInfo real = new TgaImageInfo();
		public TgaImageInfo expected = new TgaImageInfo();
		public string message = null;

		public bool isFailure()
		{
			return message != null;
		}

		public string errorMessage()
		{
			return message;
		}
	}

	/// <summary>
	/// Checks the tagged TGA files the theme uses: an 18-byte TGA header, a 16-byte version and the
	/// 4-byte absolute offset of the first block, then blocks of a 12-byte key, a 4-byte size
	/// (the 16-byte block header plus the data length) and the data, up to vallelio_end. vallelio_tfm holds the texture
	/// format name, vallelio_txd the texture data.
	/// </summary>
	internal static class TgaChecker
	{
		const int KEY_LENGTH = 12;

		public static TgaCheckerResult check(string path, TgaType type)
		{
			TgaCheckerResult result = new TgaCheckerResult();
			setExpected(result.expected, type);
			byte[] tga;
			try
			{
				tga = File.ReadAllBytes(path);
			}
			catch (Exception e)
			{
				result.message = "Cannot read [" + path + "]: " + e.Message;
				return result;
			}
			uint texSize;
			int offset;
			if (tga.Length < 38 || !getTgaTxd(tga, out texSize, out offset))
			{
				result.message = "Not a texture TGA [" + path + "]";
				return result;
			}
			result.real.width = BitConverter.ToUInt16(tga, 12);
			result.real.height = BitConverter.ToUInt16(tga, 14);
			result.real.format = getFormat(getBlockText(tga, "vallelio_tfm"));
			if (result.real.width != result.expected.width || result.real.height != result.expected.height
				|| result.real.format != result.expected.format)
			{
				result.message = "Wrong image [" + path + "]: " + result.real.width + "x" + result.real.height + " " + Util.TgaFormat2String(result.real.format)
					+ ", expected " + result.expected.width + "x" + result.expected.height + " " + Util.TgaFormat2String(result.expected.format);
			}
			return result;
		}

		/// <summary>
		/// Finds the texture data block; false when the file has none or its blocks run past the end.
		/// </summary>
		public static bool getTgaTxd(byte[] tga, out uint texSize, out int offset)
		{
			int size;
			offset = findBlock(tga, "vallelio_txd", out size);
			texSize = (uint)size;
			return offset >= 0;
		}

		// Returns where the data of the block with this key starts, and its length, or -1.
		static int findBlock(byte[] tga, string key, out int size)
		{
			size = 0;
			if (tga.Length < 38)
			{
				return -1;
			}
			long pos = BitConverter.ToUInt32(tga, 34);
			while (pos + KEY_LENGTH + 4 <= tga.Length)
			{
				string blockKey = Encoding.ASCII.GetString(tga, (int)pos, KEY_LENGTH);
				uint blockSize = BitConverter.ToUInt32(tga, (int)pos + KEY_LENGTH);
				if (blockKey == "vallelio_end" || blockSize < KEY_LENGTH + 4 || pos + blockSize > tga.Length)
				{
					return -1;
				}
				if (blockKey == key)
				{
					size = (int)blockSize - KEY_LENGTH - 4;
					return (int)pos + KEY_LENGTH + 4;
				}
				pos += blockSize;
			}
			return -1;
		}

		static string getBlockText(byte[] tga, string key)
		{
			int size;
			int offset = findBlock(tga, key, out size);
			return offset < 0 ? null : Encoding.ASCII.GetString(tga, offset, size);
		}

		static TgaFormat getFormat(string tfm)
		{
			switch (tfm == null ? "" : tfm.TrimEnd('\0').ToUpperInvariant())
			{
				case "L8": return TgaFormat.L8;
				case "RGB565": return TgaFormat.RGB565;
				case "RGB8": return TgaFormat.RGB8;
				case "RGBA8": return TgaFormat.RGBA8;
				case "ETC1": return TgaFormat.ETC1;
				default: return TgaFormat.None;
			}
		}

		// The texture each image type needs: power-of-two sizes that hold the screen or part image.
		static void setExpected(TgaImageInfo info, TgaType type)
		{
			switch (type)
			{
				case TgaType.ShopIcon: set(info, 48, 48, TgaFormat.RGB565); break;
				case TgaType.UpBgImage_Slide:
				case TgaType.DownBgImage_Slide:
				case TgaType.DownBgImage_Parapara: set(info, 1024, 256, TgaFormat.RGB565); break;
				case TgaType.UpBgImage_Fixed:
				case TgaType.DownBgImage_Fixed: set(info, 512, 256, TgaFormat.RGB565); break;
				case TgaType.UpPreviewImage:
				case TgaType.DownPreviewImage: set(info, 256, 256, TgaFormat.RGB565); break;
				case TgaType.UpBgImage_Small: set(info, 64, 64, TgaFormat.L8); break;
				case TgaType.FolderCloseImage:
				case TgaType.FolderOpenImage:
				case TgaType.IconBaseImage_Big: set(info, 128, 64, TgaFormat.RGBA8); break;
				case TgaType.IconBaseImage_Small: set(info, 64, 32, TgaFormat.RGBA8); break;
			}
		}

		static void set(TgaImageInfo info, int width, int height, TgaFormat format)
		{
			info.width = width;
			info.height = height;
			info.format = format;
		}
	}

	internal static class Util
	{
		public static string TgaFormat2String(TgaFormat format)
		{
			return format == TgaFormat.None ? "-" : format.ToString();
		}
	}
}
