using Common;
using System;
using System.IO;

namespace ThemeBinaryConverter
{
	/// <summary>
	/// Writes the shop icon texture into buffer. Returns the bytes written, 0 when the theme has no
	/// icon file.
	/// </summary>
	internal class ThemeIconExporter
	{
		public int export(ThemeData theme, byte[] buffer)
		{
			if (!File.Exists(theme.iconFilePath))
			{
				return 0;
			}
			TgaCheckerResult tgaCheckerResult = TgaChecker.check(theme.iconFilePath, TgaType.ShopIcon);
			if (tgaCheckerResult.isFailure())
			{
				throw new Exception(tgaCheckerResult.errorMessage());
			}
			MemoryStream ms = new MemoryStream(buffer);
			ThemeBinaryConverter.Bin.writeTga(ms, theme.iconFilePath);
			return (int)ms.Position;
		}
	}
}
