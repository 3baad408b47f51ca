/*
 * Declares converter-side option codes for recommended row count, icon base style and title
 * balloon style.
 */
namespace ThemeBinaryConverter
{
	internal enum RecommendRowType
	{
		None,
		Row1,
		Row2,
		Row3,
		Row4,
		Row5,
		Row6
	}

	internal enum IconBaseType
	{
		None,
		Color,
		Image,
		Max
	}

	internal enum TitleBalloonType
	{
		None,
		Color,
		Invisible,
		Max
	}
}
