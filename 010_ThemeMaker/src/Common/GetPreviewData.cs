/*
 * Declares the pixel formats and the image roles that theme TGA files are checked against, such as
 * previews and backgrounds.
 */
namespace Common
{
	internal enum TgaFormat
	{
		ETC1 = -1,
		None = 0,
		L8 = 1,
		RGB565 = 2,
		RGB8 = 3,
		RGBA8 = 4,
	};

	internal enum TgaType
	{
		None,
		ShopIcon,
		UpBgImage_Slide,
		UpBgImage_Fixed,
		UpBgImage_Small,
		DownBgImage_Slide,
		DownBgImage_Parapara,
		DownBgImage_Fixed,
		FolderCloseImage,
		FolderOpenImage,
		IconBaseImage_Big,
		IconBaseImage_Small,
		UpPreviewImage,
		DownPreviewImage,
	};


}
