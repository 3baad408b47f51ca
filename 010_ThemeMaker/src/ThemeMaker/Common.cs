/*
 * Declares the editor's theme option enums for folders, icon bases, upper and lower backgrounds
 * and their motion, title balloons, banners and sound effects. Most of these enums end in a Max
 * member that follows the last real option, so its value equals the number of options before it.
 * For example, eFolderType.Max is 3 and eBgMoveType.Max is 5. The remaining enums, eCommonType,
 * eRecommendRowType and eBgParaparaAnimType, have no Max member. Members use default numbering
 * from 0 in declaration order, so inserting or reordering a member changes every later value.
 */
namespace ThemeMaker
{
	#region Theme Enums

	//--------------------------------
	//  　 　共　通　用　定　義　　  |
	//--------------------------------
	public enum eCommonType
	{
		None,
		Use
	}
	
	//--------------------------------
	//  　 　フォルダ　定　義　　  |
	//--------------------------------
	public enum eRecommendRowType
	{
		None,
		Row1,
		Row2,
		Row3,
		Row4,
		Row5,
		Row6
	}

	public enum eFolderPatternType
	{
		Plane,
		DotLarge,
		DotSmall,
		Stripe,
		Max
	}

	public enum eFolderType
	{
		None,
		Color,
		Image,
		Max
	}
	
	//--------------------------------
	//  　アイコンベース　定　義　　  |
	//--------------------------------
	public enum eIconBaseType
	{
		None,
		Color,
		Image,
		Max
	}	

	//--------------------------------
	//  　背景　定　義　　  |
	//--------------------------------
	public enum eUpBgImageType
	{
		None,
		Color,
		Pattern,
		Wallpaper,
		Max
	}

	public enum eDownBgImageType
	{
		None,
		Color,
		Pattern,
		Wallpaper,
		Max
	}
	
	public enum eBgMoveType
	{
		Normal,
		Fix,
		Parapara,
		Float,
		RandomParapara,
		Max
	}

	public enum eBgImageSizeType
	{
		None,
		Fix,
		Panorama,
		Parapara,
		RandomParapara,
		Max
	}

	public enum eBgParaparaAnimType
	{
		Type1,
		Type2
	}

	//--------------------------------
	//  　タイトルバルーン　定　義　　  |
	//--------------------------------
	public enum eTitleBalloonType
	{
		None,
		Color,
		Invisible,
		Max
	}

	//--------------------------------
	//  　告知　定　義　　  |
	//--------------------------------
	public enum eBannerType
	{
		None,
		Color,
		Image,
		Max
	}

	public enum eBannerAlphaType
	{
		Flat,			// 最初から透過しない
		Normal,			// カーソルを下に入る度に半透過になる(透けるのは、下画像)。それ以外は、透過しない
		Soft,			// アルファタイプ２
		Max
	}

	//--------------------------------
	//  　SE　定　義　　  |
	//--------------------------------
	internal enum eSeType
	{
		Scroll,			// スクロール
		Select,			// カーソル移動
		Decide,			// 適応
		OK,				// OK
		NG,				// キャンセル
		Anim1,			// アニメ１
		Anim2,			// アニメ２
		Anim3,			// アニメ３
		Pos,			// 位置
		/// <summary>
		/// Equals 9, the number of sound-effect slots listed above it.
		/// </summary>
		Max,
	}
	
	#endregion
}
