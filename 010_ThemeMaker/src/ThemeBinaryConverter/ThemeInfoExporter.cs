/*
 * Writes a theme info blob into a caller-supplied buffer. The blob is a fixed header of five uints
 * followed by the up and down preview TGA images. The header is written once to reserve its space,
 * the images are checked and appended while their offsets and sizes are recorded in theme, and
 * then the header is written again at position 0 with the real values. The return value is the
 * total number of bytes used. Because the MemoryStream wraps a fixed array, output larger than
 * buffer throws.
 */
using Common;
using System;
using System.IO;

namespace ThemeBinaryConverter
{
	internal class ThemeInfoExporter
	{
		public int export(ThemeData theme, byte[] buffer)
		{
			MemoryStream ms = new MemoryStream(buffer);
			this.writeHeader(ms, theme);
			// The offset is taken after the first header pass, so each image begins after the
			// header and its padding.
			theme.upPreviewImageOffset = ThemeInfoExporter.GetPosition(ms);
			TgaCheckerResult tgaCheckerResult = TgaChecker.check(theme.upPreviewImageFilePath, TgaType.UpPreviewImage);
			// A failed check stops the export with the checker's message before anything is
			// written for that image.
			if (tgaCheckerResult.isFailure())
			{
				throw new Exception(tgaCheckerResult.errorMessage());
			}
			theme.upPreviewImageSize = ThemeBinaryConverter.Bin.writeTga(ms, theme.upPreviewImageFilePath);
			theme.downPreviewImageOffset = ThemeInfoExporter.GetPosition(ms);
			tgaCheckerResult = TgaChecker.check(theme.downPreviewImageFilePath, TgaType.DownPreviewImage);
			if (tgaCheckerResult.isFailure())
			{
				throw new Exception(tgaCheckerResult.errorMessage());
			}
			theme.downPreviewImageSize = ThemeBinaryConverter.Bin.writeTga(ms, theme.downPreviewImageFilePath);
			// The end position is captured before the header is rewritten, because writeHeader
			// moves the stream back to 0.
			int position = (int)ms.Position;
			this.writeHeader(ms, theme);
			return position;
		}

		private void writeHeader(MemoryStream ms, ThemeData theme)
		{
			ms.Position = 0L;
			ThemeBinaryConverter.Bin.writeBinaryUInt(ms, theme.version);
			ThemeBinaryConverter.Bin.writeBinaryUInt(ms, theme.upPreviewImageSize);
			ThemeBinaryConverter.Bin.writeBinaryUInt(ms, theme.upPreviewImageOffset);
			ThemeBinaryConverter.Bin.writeBinaryUInt(ms, theme.downPreviewImageSize);
			ThemeBinaryConverter.Bin.writeBinaryUInt(ms, theme.downPreviewImageOffset);
			ThemeBinaryConverter.Bin.writePaddingAuto(ms);
		}

		private static uint GetPosition(Stream s)
		{
			return (uint)s.Position;
		}
	}
}
