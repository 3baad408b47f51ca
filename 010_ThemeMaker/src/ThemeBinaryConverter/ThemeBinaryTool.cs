/*
 * Declares the numeric option codes that the binary converter uses for folders, backgrounds,
 * background motion and animation type.
 */
using Common;

namespace ThemeBinaryConverter
{
	internal enum CommonType
	{
		None,
		Use
	}

	internal enum FolderType
	{
		None,
		Color,
		Image,
		Max
	}

	internal enum BgType
	{
		None,
		Color,
		Pattern,
		Wallpaper
	}

	internal enum BgMoveType
	{
		Normal,
		Fix,
		Parapara,
		Float,
		ParaparaType2
	}

	internal enum BgParaparaAnimType
	{
		Type1,
		Type2
	}
}
