/*
 * Decodes a TGA image held in a byte array into the color layer, optional alpha layer and optional
 * palette of a ConvertedFile. Decode parses the 18-byte header and turns bit depths into byte
 * counts. It then copies the palette, reads raw or run-length pixel data into a TgaHeader, shifts
 * palette indices and reorders rows so the buffer starts at the top-left corner. The three Create
 * methods then walk that shared buffer in the same order, stepping by bytes per pixel. They test
 * only image types 1 to 3, because ReadPixelData has already mapped RLE types 9 to 11 onto them.
 */
using System;

public class TgaDecoder
{
	/// <summary>
	/// Returns 1 after filling file. Throws LayoutException on a short header, image type 0,
	/// unsupported depths, truncated data or dimensions whose byte size would not fit in an int.
	/// </summary>
	public static int Decode(int length, byte[] data, ConvertedFile file)
	{
		if (data.Length < 18)
		{
			throw new LayoutException(string.Format("DecodeTgaFile(): file {0} has a truncated header", file.SourcePath));
		}

		TgaHeader header = new TgaHeader();
		header.ImageType = data[2];
		header.Width = BitConverter.ToUInt16(data, 12);
		header.Height = BitConverter.ToUInt16(data, 14);
		header.PixelDepth = data[16];
		header.AlphaBits = data[17] & 15;
		header.ColorMapType = data[1];
		header.ColorMapLength = BitConverter.ToUInt16(data, 5);
		header.ColorMapEntryDepth = data[7];
		// Index of the first palette entry; AdjustTgaForPaletteOffset adds it to every pixel
		// index.
		ushort colorMapOffset = BitConverter.ToUInt16(data, 3);
		// The whole descriptor byte is kept because bits 4 and 5 give the pixel origin that
		// FlipImage needs.
		byte descriptor = data[17];

		if (header.ImageType == 0)
		{
			throw new LayoutException(string.Format("DecodeTgaFile(): file {0} contains no image or palette data", file.SourcePath));
		}

		// Turns the entry size from bits into bytes: 15 and 16 both become 2, 24 becomes 3, 32
		// becomes 4, and 0 means no palette.
		switch (header.ColorMapEntryDepth)
		{
		case 0:
			header.ColorMapEntryDepth = 0;
			break;
		case 15:
			header.ColorMapEntryDepth = 2;
			break;
		case 16:
		case 24:
		case 32:
			header.ColorMapEntryDepth >>= 3;
			break;
		default:
			throw new LayoutException(string.Format("DecodeTgaFile(): unsupported palette entry size in file {0}", file.SourcePath));
		}

		// From here PixelDepth is bytes per pixel: 8 becomes 1, 15 and 16 become 2, 24 becomes 3,
		// 32 becomes 4. Any other value, 0 included, is rejected.
		switch (header.PixelDepth)
		{
		case 15:
			header.PixelDepth = 2;
			break;
		case 8:
		case 16:
		case 24:
		case 32:
			header.PixelDepth >>= 3;
			break;
		default:
			throw new LayoutException(string.Format("DecodeTgaFile(): unsupported palette bit depth in file {0}", file.SourcePath));
		}

		// Skips the fixed header and the image ID field, whose length is byte 0; an ID length of 5
		// puts the palette at offset 23.
		int offset = data[0] + 18;
		int colorMapSize = 0;
		if (header.ColorMapType != 0)
		{
			// The size is computed even when the palette is not stored, so that true-color or gray
			// images that carry one still skip it when pixel data is read.
			colorMapSize = header.ColorMapEntryDepth * header.ColorMapLength;
			if (header.ImageType == 1 || header.ImageType == 9)
			{
				if (offset + colorMapSize > data.Length)
				{
					throw new LayoutException(string.Format("DecodeTgaFile(): palette data in file {0} is truncated", file.SourcePath));
				}
				header.ColorMapBytes = new byte[colorMapSize];
				Array.Copy(data, offset, header.ColorMapBytes, 0, header.ColorMapBytes.Length);
			}
		}

		if (header.Width != 0 && header.Height != 0 && header.PixelDepth != 0)
		{
			// The product is taken as a long because 65535 × 65535 × 4 would overflow int.
			if ((long)header.Width * header.Height * header.PixelDepth > int.MaxValue)
			{
				throw new LayoutException(string.Format("DecodeTgaFile(): image dimensions in file {0} are too large", file.SourcePath));
			}
			header.PixelBytes = new byte[header.Width * header.Height * header.PixelDepth];
			// Pixel data follows the palette. Reading must come first because it also normalizes
			// ImageType for the steps after it.
			ReadPixelData(data, offset + colorMapSize, header);
			AdjustTgaForPaletteOffset(header, colorMapOffset);
			// Flipping comes last so every layer builder sees rows from top to bottom and pixels
			// from left to right.
			header.PixelBytes = FlipImage(header.PixelBytes, header.Width, header.Height, header.PixelDepth, descriptor);
		}

		CreateImageColorLayerFromTga(file, header);
		CreateImageAlphaLayerFromTga(file, header);
		CreatePaletteFromTga(file, header);
		return 1;
	}

	/// <summary>
	/// Indexed images pass the raw index in the red argument, true color splits into 8-bit
	/// channels, and gray images copy one intensity into all three.
	/// </summary>
	private static void CreateImageColorLayerFromTga(ConvertedFile file, TgaHeader header)
	{
		LayerFormat format = LayerFormat.Rgb;
		switch (header.ImageType)
		{
		case 1:
			format = LayerFormat.Indexed;
			break;
		case 2:
			format = LayerFormat.Rgb;
			break;
		case 3:
			format = LayerFormat.Rgb;
			break;
		}

		ImageLayer layer = new ImageLayer(format, header.Width, header.Height);
		file.ColorLayer = layer;
		int offset = 0;
		for (int y = 0; y < header.Height; y++)
		{
			for (int x = 0; x < header.Width; x++)
			{
				byte green = 0;
				byte blue = 0;
				// Red is a ushort so it can hold a 16-bit palette index or the sum of three
				// channels before averaging.
				ushort red = 0;
				switch (header.ImageType)
				{
				case 1:
					switch (header.PixelDepth)
					{
					case 1:
						red = header.PixelBytes[offset];
						break;
					case 2:
						red = BitConverter.ToUInt16(header.PixelBytes, offset);
						break;
					default:
						throw new LayoutException(string.Format("CreateImageColorLayerFromTga(): unknown pixel depth for file {0} colormapped data.", file.SourcePath));
					}
					break;
				case 2:
					switch (header.PixelDepth)
					{
					case 2:
					{
						ushort pixel = BitConverter.ToUInt16(header.PixelBytes, offset);
						// Expands each 5-bit field to 8 bits by repeating its top three bits below
						// it: field 31 gives 248 | 7 = 255, field 16 gives 128 | 4 = 132. Bit 15
						// is left to the alpha layer.
						red = (ushort)((pixel & 31744) >> 7 | (pixel & 28672) >> 12);
						green = (byte)((pixel & 992) >> 2 | (pixel & 896) >> 7);
						blue = (byte)((pixel & 31) << 3 | (pixel & 28) >> 2);
						break;
					}
					case 3:
					case 4:
						// TGA stores channels as blue, green, red; a fourth byte, when present, is
						// alpha and is read only by the alpha layer.
						red = header.PixelBytes[offset + 2];
						green = header.PixelBytes[offset + 1];
						blue = header.PixelBytes[offset];
						break;
					default:
						throw new LayoutException(string.Format("CreateImageColorLayerFromTga(): unknown pixel depth for file {0} data.", file.SourcePath));
					}
					break;
				case 3:
					switch (header.PixelDepth)
					{
					case 1:
						red = header.PixelBytes[offset];
						green = (byte)red;
						blue = (byte)red;
						break;
					case 2:
					{
						ushort pixel = BitConverter.ToUInt16(header.PixelBytes, offset);
						red = (ushort)((pixel & 31744) >> 7 | (pixel & 28672) >> 12);
						// Sums the three expanded channels, at most 765, then divides by three to
						// get one gray value.
						red += (ushort)((pixel & 992) >> 2 | (pixel & 896) >> 7);
						red += (ushort)((pixel & 31) << 3 | (pixel & 28) >> 2);
						red /= 3;
						green = (byte)red;
						blue = (byte)red;
						break;
					}
					case 3:
					case 4:
						red = header.PixelBytes[offset + 2];
						red += header.PixelBytes[offset + 1];
						red += header.PixelBytes[offset];
						red /= 3;
						green = (byte)red;
						blue = (byte)red;
						break;
					default:
						throw new LayoutException(string.Format("CreateImageColorLayerFromTga(): unknown pixel depth for file {0} intensity data.", file.SourcePath));
					}
					break;
				}
				layer.SetPixel(x, y, red, green, blue);
				// Steps by the byte count per pixel, matching the tightly packed buffer produced
				// by FlipImage.
				offset += header.PixelDepth;
			}
		}
	}

	/// <summary>
	/// Writes no alpha layer for indexed images or for 24-bit true color. Gray images get one
	/// holding their intensity, averaged for 24-bit. The value goes in the red argument of
	/// SetPixel.
	/// </summary>
	private static void CreateImageAlphaLayerFromTga(ConvertedFile file, TgaHeader header)
	{
		if (header.ImageType == 1)
		{
			return;
		}
		if (header.ImageType == 2 && header.PixelDepth != 2 && header.PixelDepth != 4)
		{
			return;
		}

		ImageLayer layer = new ImageLayer(LayerFormat.Alpha, header.Width, header.Height);
		file.AlphaLayer = layer;
		int offset = 0;
		for (int y = 0; y < header.Height; y++)
		{
			for (int x = 0; x < header.Width; x++)
			{
				ushort alpha = 0;
				switch (header.ImageType)
				{
				case 2:
					switch (header.PixelDepth)
					{
					case 2:
						// Bit 15 of a 16-bit pixel is a one-bit alpha, mapped to 0 or 255.
						if ((BitConverter.ToUInt16(header.PixelBytes, offset) & 32768) == 32768)
						{
							alpha = 255;
						}
						break;
					case 4:
						alpha = header.PixelBytes[offset + 3];
						break;
					}
					break;
				case 3:
					switch (header.PixelDepth)
					{
					case 1:
						alpha = header.PixelBytes[offset];
						break;
					case 2:
						if ((BitConverter.ToUInt16(header.PixelBytes, offset) & 32768) == 32768)
						{
							alpha = 255;
						}
						break;
					case 3:
						alpha = header.PixelBytes[offset + 2];
						alpha += header.PixelBytes[offset + 1];
						alpha += header.PixelBytes[offset];
						alpha /= 3;
						break;
					case 4:
						alpha = header.PixelBytes[offset + 3];
						break;
					default:
						throw new LayoutException(string.Format("CreateImageAlphaLayerFromTga(): intensity file {0} has unknown pixel depth.", file.SourcePath));
					}
					break;
				}
				layer.SetPixel(x, y, alpha, (byte)0, (byte)0);
				offset += header.PixelDepth;
			}
		}
	}

	/// <summary>
	/// ColorMapBytes is set only when the map type is non-zero and the image type was 1 or 9, so
	/// other images get no palette.
	/// </summary>
	private static void CreatePaletteFromTga(ConvertedFile file, TgaHeader header)
	{
		if (header.ColorMapBytes == null)
		{
			return;
		}

		file.Palette = new ColorPalette(header.ColorMapLength);
		int offset = 0;
		for (int index = 0; index < header.ColorMapLength; index++)
		{
			byte red = 0;
			byte green = 0;
			byte blue = 0;
			byte alpha = 0;
			switch (header.ColorMapEntryDepth)
			{
			case 2:
			{
				// Same 5-bit to 8-bit expansion as the color layer, with bit 15 giving alpha 0 or
				// 255.
				ushort entry = BitConverter.ToUInt16(header.ColorMapBytes, offset);
				red = (byte)((entry & 31744) >> 7 | (entry & 28672) >> 12);
				green = (byte)((entry & 992) >> 2 | (entry & 896) >> 7);
				blue = (byte)((entry & 31) << 3 | (entry & 28) >> 2);
				alpha = 0;
				if ((entry & 32768) == 32768)
				{
					alpha = 255;
				}
				offset += 2;
				break;
			}
			case 3:
				red = header.ColorMapBytes[offset + 2];
				green = header.ColorMapBytes[offset + 1];
				blue = header.ColorMapBytes[offset];
				// 24-bit entries carry no alpha, so they are made opaque.
				alpha = 255;
				offset += 3;
				break;
			case 4:
				red = header.ColorMapBytes[offset + 2];
				green = header.ColorMapBytes[offset + 1];
				blue = header.ColorMapBytes[offset];
				alpha = header.ColorMapBytes[offset + 3];
				offset += 4;
				break;
			}
			file.Palette.SetEntry(index, red, green, blue, alpha);
		}
	}

	/// <summary>
	/// Expands TGA run-length packets into destination until width × height pixels are written.
	/// Each header byte gives a count of its low seven bits plus one, so 1 to 128 pixels. With the
	/// high bit clear, count raw pixels follow; with it set, one pixel follows and is repeated. For
	/// example, header 0x83 at 3 bytes per pixel writes one 3-byte pixel four times and advances
	/// the source by 4 bytes. Each packet is checked against both buffers before copying.
	/// </summary>
	private static void DecodeRle(byte[] source, int sourceOffset, byte[] destination, int width, int height, int bytesPerPixel)
	{
		int position = 0;
		int target = 0;
		int pixelCount = 0;
		int total = width * height;
		while (pixelCount < total)
		{
			if (sourceOffset + position >= source.Length)
			{
				throw new LayoutException("DecodeRle(): run-length data is truncated\n");
			}
			byte packet = source[sourceOffset + position];
			int count = (packet & 127) + 1;
			position++;
			if (target + count * bytesPerPixel > destination.Length)
			{
				throw new LayoutException("DecodeRle(): run-length packet exceeds image size\n");
			}
			if ((packet & 128) != 128)
			{
				if (sourceOffset + position + count * bytesPerPixel > source.Length)
				{
					throw new LayoutException("DecodeRle(): run-length data is truncated\n");
				}
				for (int n = 0; n < count; n++)
				{
					for (int b = 0; b < bytesPerPixel; b++)
					{
						destination[target] = source[sourceOffset + position];
						target++;
						position++;
					}
				}
				pixelCount += count;
			}
			else
			{
				if (sourceOffset + position + bytesPerPixel > source.Length)
				{
					throw new LayoutException("DecodeRle(): run-length data is truncated\n");
				}
				for (int n = 0; n < count; n++)
				{
					for (int b = 0; b < bytesPerPixel; b++)
					{
						destination[target] = source[sourceOffset + position + b];
						target++;
					}
				}
				pixelCount += count;
				// The source moves past the repeated pixel only once, after all its copies are
				// written.
				position += bytesPerPixel;
			}
		}
	}

	/// <summary>
	/// Types 0 to 3 are copied raw; types 9 to 11 are run-length decoded and then renamed to their
	/// uncompressed counterparts, so later steps need only handle 1, 2 and 3.
	/// </summary>
	private static void ReadPixelData(byte[] data, int offset, TgaHeader header)
	{
		int size = header.Width * header.Height * header.PixelDepth;
		switch (header.ImageType)
		{
		case 0:
		case 1:
		case 2:
		case 3:
			if (offset + size > data.Length)
			{
				throw new LayoutException("ReadPixelData(): pixel data is truncated\n");
			}
			Array.Copy(data, offset, header.PixelBytes, 0, size);
			break;
		case 9:
		case 10:
		case 11:
			DecodeRle(data, offset, header.PixelBytes, header.Width, header.Height, header.PixelDepth);
			break;
		}

		switch (header.ImageType)
		{
		case 9:
			header.ImageType = 1;
			break;
		case 10:
			header.ImageType = 2;
			break;
		case 11:
			header.ImageType = 3;
			break;
		}
	}

	/// <summary>
	/// Reorders pixels so the output starts with the top row and each row runs left to right.
	/// Descriptor bit 4 means right-to-left and bit 5 means top-to-bottom, giving origin 0
	/// bottom-left, 1 bottom-right, 2 top-left and 3 top-right. Source pixels are read in order
	/// while position walks the output. For width 2, height 2, 1 byte and origin 0, the writes go
	/// to 2 and 3, then rowStep -4 takes position from 4 to 0.
	/// </summary>
	private static byte[] FlipImage(byte[] pixels, int width, int height, int bytesPerPixel, int descriptor)
	{
		int origin = (descriptor & 48) >> 4;
		int position = 0;
		int pixelStep = 0;
		int rowStep = 0;
		switch (origin)
		{
		case 0:
			position = width * bytesPerPixel * (height - 1);
			pixelStep = bytesPerPixel;
			rowStep = -1 * (width * bytesPerPixel) * 2;
			break;
		case 1:
			// A bottom-right origin is a full reversal of pixel order, so position just walks
			// backward from the last pixel with no row jump.
			position = width * bytesPerPixel * height - bytesPerPixel;
			pixelStep = -bytesPerPixel;
			rowStep = 0;
			break;
		case 2:
			// Top-left already matches the output order, so the input array is returned as is.
			return pixels;
		case 3:
			position = width * bytesPerPixel - bytesPerPixel;
			pixelStep = -bytesPerPixel;
			// After each row, position sits one pixel before that row's start; adding two rows
			// lands it on the last pixel of the next row.
			rowStep = width * bytesPerPixel * 2;
			break;
		}

		byte[] result = new byte[width * height * bytesPerPixel];
		int source = 0;
		for (int y = 0; y < height; y++)
		{
			for (int x = 0; x < width; x++)
			{
				for (int b = 0; b < bytesPerPixel; b++)
				{
					result[position + b] = pixels[source++];
				}
				position += pixelStep;
			}
			position += rowStep;
		}
		return result;
	}

	/// <summary>
	/// Adds the first-entry index to every palette index. The casts make byte indices wrap modulo
	/// 256 and 16-bit indices wrap modulo 65536. It runs after ReadPixelData, so RLE indexed images
	/// arrive as type 1.
	/// </summary>
	private static void AdjustTgaForPaletteOffset(TgaHeader header, ushort paletteOffset)
	{
		if (paletteOffset == 0)
		{
			return;
		}
		if (header.ImageType != 1 && header.ImageType != 9)
		{
			return;
		}
		if (header.PixelDepth != 1 && header.PixelDepth != 2)
		{
			throw new LayoutException("AdjustTgaForPaletteOffset(): unsupported pixel depth\n");
		}

		int offset = 0;
		for (int y = 0; y < header.Height; y++)
		{
			for (int x = 0; x < header.Width; x++)
			{
				if (header.PixelDepth == 1)
				{
					header.PixelBytes[offset] = (byte)(header.PixelBytes[offset] + paletteOffset);
					offset++;
				}
				else if (header.PixelDepth == 2)
				{
					ushort value = (ushort)(BitConverter.ToUInt16(header.PixelBytes, offset) + paletteOffset);
					BitConverter.GetBytes(value).CopyTo(header.PixelBytes, offset);
					offset += 2;
				}
			}
		}
	}

	/// <summary>
	/// Working state shared by the decode steps. After Decode's conversions PixelDepth and
	/// ColorMapEntryDepth hold byte counts, not bits. PixelBytes and ColorMapBytes stay null when
	/// there is no pixel data or no stored palette.
	/// </summary>
	private class TgaHeader
	{
		public int ImageType;
		public int Width;
		public int Height;
		public int PixelDepth;
		public int AlphaBits;
		public int ColorMapType;
		public int ColorMapLength;
		public int ColorMapEntryDepth;
		public byte[] PixelBytes;
		public byte[] ColorMapBytes;
	}
}
