/*
 * Partial of the main WPF window that edits a shared `theme` object for three areas: the
 * folder-open image path, the settings button, and the lower main background. The SetThemeViewer
 * methods copy `theme` values into the controls. Radio, combo, lost-focus, file-pick and drop
 * handlers write back into `theme`, refresh the enabled and highlighted groups through the
 * checkInvalid methods, and then call ChangeTitleAndWarning. Each colour is chosen in its own
 * modeless ColorSetSelectorPrototype window, kept in a field; its Closed handler copies the result
 * only when it changed, then detaches itself. Image paths pass TgaChecker and a default-name
 * conflict test before they are stored.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.IO;
using Common;
using ThemeMaker.Properties;


namespace ThemeMaker.Views
{
	/// <summary>
	/// RootWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class RootWindow : Window
	{

		//クリックで選択
		private void Button_Click_3(object sender, RoutedEventArgs e)
		{
			//ファイル選択
			var files = Mo.Common.SelectFile( "Please Select TGA File", "*.tga" );
			// A null result from SelectFile means no file came back, so nothing in the theme or
			// the text box changes.
			if ( files == null )
			{
				return;
			}
			// The chosen path goes through the same SetFolderOpenImageFilePath route as a dropped
			// file, so both inputs get identical handling.
			SetFolderOpenImageFilePath( files );
		}

		//ドラッグ&ドロップ
		private void FolderOpenImageFilePath_PreviewDragOver( object sender, DragEventArgs e )
		{
			// Marking the preview event handled stops the TextBox's built-in drag handling from
			// refusing the drag, which lets the Drop handler below receive dropped files.
			e.Handled = true;
		}
		private void FolderOpenImageFilePath_Drop( object sender, DragEventArgs e )
		{
			// The `as` cast gives null when the drop holds no file list, such as dragged text, and
			// the handler then ignores it.
			var pathArray = e.Data.GetData( DataFormats.FileDrop ) as string[];
			if ( pathArray == null )
			{ return; }
			// When several files are dropped, only the first one is used; the rest are ignored.
			string path = pathArray[ 0 ];
			// The comparison is exact and case-sensitive: for "bg.TGA" GetExtension returns
			// ".TGA", which is not equal to ".tga", so that file is silently rejected.
			if ( System.IO.Path.GetExtension( path ) != ".tga" )
			{
				return;
			}

			SetFolderOpenImageFilePath( path );
		}


		//フォルダ(CLOSE)画像テキストボックス退避
		private void textBox_FolderCloseImageFilePath_LostFocus( object sender, RoutedEventArgs e )
		{
			// Typed text is stored as it stands, without the TGA format and default-name checks
			// that the picker and drop paths apply.
			theme.FolderCloseImageName = textBox_FolderCloseImageFilePath.Text;
			ChangeTitleAndWarning();
		}
		//フォルダ(OPEN)画像テキストボックス退避
		private void textBox_FolderOpenImageFilePath_LostFocus( object sender, RoutedEventArgs e )
		{
			theme.FolderOpenImageName = textBox_FolderOpenImageFilePath.Text;
			ChangeTitleAndWarning();
		}

		//決定ボタン
		//src:テーマファイル
		private void SetThemeViewerSettingButton()
		{
			// 表示方法を選択する
			switch ( theme.SettingButtonType )
			{
				// Only None and Use map to a radio button; any other value leaves both radios as
				// they were.
				case eCommonType.None:
					radioButton_SettingButton_None.IsChecked = true;
					break;
				case eCommonType.Use:
					radioButton_SettingButton_Use.IsChecked = true;
					break;
			}

			// Both colour previews are refreshed so that the rectangles and labels match the
			// loaded theme even if no radio event fires.
			SetSettingButtonPictColorViewer();
			SetSettingButtonBaseColorViewer();
		}

		//決定ボタンの可／不可 チェック
		private void checkInvalidSettingButtonUI()
		{
			// The null test skips the work while the window is still being built, when a Checked
			// event can arrive before these named controls have been assigned.
			if ( Enable_Category_SettingButton_None != null )
			{
				// Every sub-area is first set to disabled, dimmed and plain-bordered; the switch
				// below then turns back on only the one that matches the theme, so exactly one
				// area looks active for None or Use.
				Enable_Category_SettingButton_None.IsEnabled = false;
				Enable_Category_SettingButton_None.Opacity = disableOpacity;
				GroupBox_SettingButton_None.BorderBrush = disableBorderBrush;


				Enable_Category_SettingButton_Use.IsEnabled = false;
				Enable_Category_SettingButton_Use.Opacity = disableOpacity;
				GroupBox_SettingButton_Use.BorderBrush = disableBorderBrush;

				GroupBox_SettingButton_Pict.BorderBrush = disableBorderBrush;
				GroupBox_SettingButton_Base.BorderBrush = disableBorderBrush;

				// Use also gives the picture and base colour group boxes the accent border; any
				// other value leaves every area disabled.
				switch ( theme.SettingButtonType )
				{
					case eCommonType.None:
						Enable_Category_SettingButton_None.IsEnabled = true;
						Enable_Category_SettingButton_None.Opacity = enableOpacity;
						GroupBox_SettingButton_None.BorderBrush = enableBorderBrush;
						break;
					case eCommonType.Use:
						Enable_Category_SettingButton_Use.IsEnabled = true;
						Enable_Category_SettingButton_Use.Opacity = enableOpacity;
						GroupBox_SettingButton_Use.BorderBrush = enableBorderBrush;
						GroupBox_SettingButton_Pict.BorderBrush = accentBorderBrush;
						GroupBox_SettingButton_Base.BorderBrush = accentBorderBrush;
						break;
				}
			}

		}

		//決定ボタンチェック無効
		private void RadioButton_SettingButton_None_Checked( object sender, RoutedEventArgs e )
		{
			// `theme` can still be null while the window initialises, and the handler returns
			// early rather than writing into it.
			if ( theme == null )
			{ return; }
			// The order matters: the theme value is written first, because
			// checkInvalidSettingButtonUI reads SettingButtonType to decide which area to enable.
			theme.SettingButtonType = eCommonType.None;
			checkInvalidSettingButtonUI();
			ChangeTitleAndWarning();
		}
		//決定ボタンチェック有効
		private void RadioButton_SettingButton_Use_Checked( object sender, RoutedEventArgs e )
		{
			theme.SettingButtonType = eCommonType.Use;
			checkInvalidSettingButtonUI();
			ChangeTitleAndWarning();
		}

		//決定ボタン画像色選択ウィンドウ起動
		private void Rectangle_SettingButton_Pict_MouseDown( object sender, MouseButtonEventArgs e )
		{
			// A new selector opens only if none exists or the last one is no longer visible, so
			// clicking while one is open does nothing.
			if ( colorSelector_SettingButtonPict == null || colorSelector_SettingButtonPict.IsVisible == false )
			{
				// A fresh window is created each time because a closed WPF window cannot be shown
				// again.
				colorSelector_SettingButtonPict = new ColorSetSelectorPrototype();
				colorSelector_SettingButtonPict.Owner = this;
				colorSelector_SettingButtonPict.Title = ThemeMaker.Properties.Resources.ColorSet_Name
					+ " - " + ThemeMaker.Properties.Resources.SettingButton_Name
					+ "(" + ThemeMaker.Properties.Resources.SettingButton_Color_Pict + ")";
				// The window is seeded with the shared template colours and the current theme
				// colour, and it opens at the position held in the saved settings.
				colorSelector_SettingButtonPict.templateColors = templateColors;
				colorSelector_SettingButtonPict.origColor = theme.SettingButtonPictColor;
				colorSelector_SettingButtonPict.Top = Settings.Default.ColorSetWindowY;
				colorSelector_SettingButtonPict.Left = Settings.Default.ColorSetWindowX;
				// The Closed handler is attached before Show and removed inside that same handler,
				// so each window reports back exactly once.
				colorSelector_SettingButtonPict.Closed += SettingButtonPictColorSelector_Closed;
				colorSelector_SettingButtonPict.Show();
			}
		}


		//決定ボタン画像色選択ウィンドウ閉じたっ
		void SettingButtonPictColorSelector_Closed( object sender, EventArgs e )
		{
			// isChanged gates the copy; closing the window without a change leaves the theme
			// untouched.
			if ( colorSelector_SettingButtonPict.isChanged )
			{
				theme.SettingButtonPictColor = colorSelector_SettingButtonPict.outputColor;
				SetSettingButtonPictColorViewer();

				// When the theme reports a change, setTheme runs and the Use radio is checked.
				// Checking it raises its Checked handler if it was not already checked, which
				// switches the area to Use mode.
				if ( theme.IsChanged() )
				{
					setTheme();
					radioButton_SettingButton_Use.IsChecked = true;
				}
			}
			// After detaching, the field still refers to the closed window, and the IsVisible test
			// in the MouseDown handler treats it as gone.
			colorSelector_SettingButtonPict.Closed -= SettingButtonPictColorSelector_Closed;
		}

		private void SetSettingButtonPictColorViewer()
		{
			// The preview rectangle takes the colour set's brush, and the labels read, for
			// example, "<Common_ColorSetName>Name" and "<Common_ColorRGB> R:255 G:128 B:0" for
			// MainColor (255,128,0).
			rect_SettingButton_Pict_Select.Fill = theme.SettingButtonPictColor.MainColorBrush;
			label_SettingButton_Pict_ColorSetName.Text =
				ThemeMaker.Properties.Resources.Common_ColorSetName
				+ theme.SettingButtonPictColor.Name;
			label_SettingButton_Pict_ColorRGB.Text =
				ThemeMaker.Properties.Resources.Common_ColorRGB + " R:"
				+ theme.SettingButtonPictColor.MainColor.R + " G:"
				+ theme.SettingButtonPictColor.MainColor.G + " B:"
				+ theme.SettingButtonPictColor.MainColor.B;
		}


		//決定ボタンベース選択ウィンドウ起動
		private void Rectangle_SettingButton_Base_MouseDown( object sender, MouseButtonEventArgs e )
		{
			// Same single-window rule as the picture colour selector, but this one holds the base
			// colour.
			if ( colorSelector_SettingButtonBase == null || colorSelector_SettingButtonBase.IsVisible == false )
			{
				colorSelector_SettingButtonBase = new ColorSetSelectorPrototype();
				colorSelector_SettingButtonBase.Owner = this;
				colorSelector_SettingButtonBase.Title = ThemeMaker.Properties.Resources.ColorSet_Name
					+ " - " + ThemeMaker.Properties.Resources.SettingButton_Name
					+ "(" + ThemeMaker.Properties.Resources.SettingButton_Color_Base + ")";
				colorSelector_SettingButtonBase.templateColors = templateColors;
				colorSelector_SettingButtonBase.origColor = theme.SettingButtonBaseColor;
				colorSelector_SettingButtonBase.Top = Settings.Default.ColorSetWindowY;
				colorSelector_SettingButtonBase.Left = Settings.Default.ColorSetWindowX;
				colorSelector_SettingButtonBase.Closed += SettingButtonBaseColorSelector_Closed;
				colorSelector_SettingButtonBase.Show();
			}
		}


		//決定ボタンベース選択ウィンドウ閉じたっ
		void SettingButtonBaseColorSelector_Closed( object sender, EventArgs e )
		{
			// Same flow as the picture colour close handler: copy only on isChanged, refresh the
			// preview, and switch to Use when the theme reports a change.
			if ( colorSelector_SettingButtonBase.isChanged )
			{
				theme.SettingButtonBaseColor = colorSelector_SettingButtonBase.outputColor;
				SetSettingButtonBaseColorViewer();
				if ( theme.IsChanged() )
				{
					setTheme();
					radioButton_SettingButton_Use.IsChecked = true;
				}
			}
			colorSelector_SettingButtonBase.Closed -= SettingButtonBaseColorSelector_Closed;
		}

		private void SetSettingButtonBaseColorViewer()
		{
			// Mirrors SetSettingButtonPictColorViewer for the base colour: brush fill, colour-set
			// name, and R/G/B components.
			rect_SettingButton_Base_Select.Fill = theme.SettingButtonBaseColor.MainColorBrush;
			label_SettingButton_Base_ColorSetName.Text =
				ThemeMaker.Properties.Resources.Common_ColorSetName
				+ theme.SettingButtonBaseColor.Name;
			label_SettingButton_Base_ColorRGB.Text =
				ThemeMaker.Properties.Resources.Common_ColorRGB + " R:"
					+ theme.SettingButtonBaseColor.MainColor.R + " G:"
					+ theme.SettingButtonBaseColor.MainColor.G + " B:"
					+ theme.SettingButtonBaseColor.MainColor.B;
		}

		//メイン背景(下)
		//src:テーマファイル
		private void SetThemeViewerBGDown()
		{
			//無し
			if ( theme.DownBgType == eDownBgImageType.None )
			{
				// Each DownBgType value selects its own radio; the radio's Checked handler then
				// updates the enabled areas.
				radioButton_BGDownNone.IsChecked = true;
			}
			//色
			else if ( theme.DownBgType == eDownBgImageType.Color )
			{
				radioButton_BGDownColor.IsChecked = true;
			}
			//画像
			else if ( theme.DownBgType == eDownBgImageType.Wallpaper )
			{
				radioButton_BGDownUse.IsChecked = true;
			}
			// 表示方法を選択する
			switch ( theme.DownBgImageSizeType )
			{
				// These combo indexes must stay in step with the switch in
				// ComboBox_DownBgImage_SelectionChanged. For example, Panorama loads as index 2,
				// and index 2 maps back to Panorama.
				case eBgImageSizeType.None:
					comboBox_DownBgImageType.SelectedIndex = 0;
					break;
				case eBgImageSizeType.Fix:
					comboBox_DownBgImageType.SelectedIndex = 1;
					break;
				case eBgImageSizeType.Panorama:
					comboBox_DownBgImageType.SelectedIndex = 2;
					break;
				case eBgImageSizeType.Parapara:
					comboBox_DownBgImageType.SelectedIndex = 3;
					break;
				case eBgImageSizeType.RandomParapara:
					comboBox_DownBgImageType.SelectedIndex = 4;
					break;
			}
			// Only Normal and Float map to a radio button; any other value leaves the move-type
			// radios unchanged.
			switch ( theme.DownBgSlidePanoramaMoveType )
			{
				case eBgMoveType.Normal:
					radioButton_BGDownAnimNormal.IsChecked = true;
					break;
				case eBgMoveType.Float:
					radioButton_BGDownAnimFloat.IsChecked = true;
					break;
			}
			// The paraparaanimation type is shown the same way, with Type1 and Type2 each mapped
			// to one radio.
			switch ( theme.DownBgSlideParaparaAnimType )
			{
				case eBgParaparaAnimType.Type1:
					radioButton_BGDownParaparaAnim1.IsChecked = true;
					break;
				case eBgParaparaAnimType.Type2:
					radioButton_BGDownParaparaAnim2.IsChecked = true;
					break;
			} //textbox

			// All four image-name text boxes are filled whatever the current size type, so
			// switching the combo later shows paths that are already loaded. The panorama name
			// goes into textBox_DownBGImageFilePath.
			textBox_DownBGFixSizeImageFilePath.Text = theme.DownBgFixSizeImageName;
			textBox_DownBGImageFilePath.Text = theme.DownBgPanoramaSizeImageName;
			textBox_DownBGParaparaSizeImageFilePath.Text = theme.DownBgParaparaSizeImageName;
			textBox_DownBGRandomParaparaImageFilePath.Text = theme.DownBgRandomParaparaImageName;
			// Both the icon plate and the base colour previews are refreshed so that they match
			// the loaded theme.
			SetDownBgColorViewer();
			SetIconPlateColorViewer();
		}

		//メイン背景(下)の可／不可 チェック
		private void checkInvalidBGDownUI()
		{
			// Same guard as the settings button check: skip while the named controls are not yet
			// created.
			if ( Enable_Category_BGDown_None != null )
			{
				// None, Color and Image are all reset to disabled first. The switch then
				// re-enables the one matching DownBgType and gives its inner group boxes the
				// accent border.
				Enable_Category_BGDown_None.IsEnabled = false;
				GroupBox_BGDown_None.BorderBrush = disableBorderBrush;
				Enable_Category_BGDown_None.Opacity = disableOpacity;

				Enable_Category_BGDown_Color.IsEnabled = false;
				GroupBox_BGDown_Color.BorderBrush = disableBorderBrush;
				GroupBox_BGDown_Color_IconPlate.BorderBrush = disableBorderBrush;
				GroupBox_BGDown_Color_Base.BorderBrush = disableBorderBrush;
				Enable_Category_BGDown_Color.Opacity = disableOpacity;

				Enable_Category_BGDown_Image.IsEnabled = false;
				GroupBox_BGDown_Image.BorderBrush = disableBorderBrush;
				groupBox_DownBgPanoramaImageFileName.BorderBrush = disableBorderBrush;
				groupBox_DownBgPanoramaMoveType.BorderBrush = disableBorderBrush;
				groupBox_DownBgFixImageFileName.BorderBrush = disableBorderBrush;
				groupBox_DownBgParaparaImageFileName.BorderBrush = disableBorderBrush;
				groupBox_DownBgParaparaAnimPatternType.BorderBrush = disableBorderBrush;
				groupBox_DownBgRandomImageFileName.BorderBrush = disableBorderBrush;
				Enable_Category_BGDown_Image.Opacity = disableOpacity;

				// A DownBgType outside these three cases leaves every area disabled.
				switch ( theme.DownBgType )
				{
					case eDownBgImageType.None:
						Enable_Category_BGDown_None.IsEnabled = true;
						GroupBox_BGDown_None.BorderBrush = enableBorderBrush;
						Enable_Category_BGDown_None.Opacity = enableOpacity;
						break;
					case eDownBgImageType.Color:
						Enable_Category_BGDown_Color.IsEnabled = true;
						GroupBox_BGDown_Color.BorderBrush = enableBorderBrush;
						GroupBox_BGDown_Color_IconPlate.BorderBrush = accentBorderBrush;
						GroupBox_BGDown_Color_Base.BorderBrush = accentBorderBrush;
						Enable_Category_BGDown_Color.Opacity = enableOpacity;
						break;
					case eDownBgImageType.Wallpaper:
						Enable_Category_BGDown_Image.IsEnabled = true;
						GroupBox_BGDown_Image.BorderBrush = enableBorderBrush;
						groupBox_DownBgPanoramaImageFileName.BorderBrush = accentBorderBrush;
						groupBox_DownBgPanoramaMoveType.BorderBrush = accentBorderBrush;
						groupBox_DownBgFixImageFileName.BorderBrush = accentBorderBrush;
						groupBox_DownBgParaparaImageFileName.BorderBrush = accentBorderBrush;
						groupBox_DownBgParaparaAnimPatternType.BorderBrush = accentBorderBrush;
						groupBox_DownBgRandomImageFileName.BorderBrush = accentBorderBrush;

						Enable_Category_BGDown_Image.Opacity = enableOpacity;
						break;
				}
			}
		}

		//アニメーションSEパラパラ提案アセット改変用のUI表示不表示
		private void CheckAnimSEVisibility()
		{
			// This guard keeps the check from running before the description border exists.
			if ( border_DownBgFixImageDescription != null )
			{
				// The animation sound entry is shown only when both conditions hold. For example,
				// DownBgType Color with the Parapara size type still hides it and clears
				// themeSound.mIsEnableParapara.
				if ( ( theme.DownBgType == eDownBgImageType.Wallpaper )
					&& ( theme.DownBgImageSizeType == eBgImageSizeType.Parapara ) )
				{
					listboxitem_AnimSE.Visibility = Visibility.Visible;
					separator_AnimSE.Visibility = Visibility.Visible;
					themeSound.mIsEnableParapara = true;
				}
				else
				{
					listboxitem_AnimSE.Visibility = Visibility.Collapsed;
					separator_AnimSE.Visibility = Visibility.Collapsed;
					themeSound.mIsEnableParapara = false;
				}
			}
		}

		//メイン背景(下)チェック無効
		private void RadioButton_Checked_2( object sender, RoutedEventArgs e )
		{
			// This returns early when `theme` is still null during initialisation.
			if ( theme == null )
			{ return; }
			// The order is write the type, then refresh the enabled areas, then the sound entry,
			// then the title. Both refresh methods read DownBgType, so it must be written first.
			theme.DownBgType = eDownBgImageType.None;
			checkInvalidBGDownUI();
			CheckAnimSEVisibility();
            ChangeTitleAndWarning();
		}
		//メイン背景(下)画像
		private void RadioButton_Checked_3( object sender, RoutedEventArgs e )
		{
			// Same sequence as the None handler, for the wallpaper image mode.
			theme.DownBgType = eDownBgImageType.Wallpaper;
			checkInvalidBGDownUI();
			CheckAnimSEVisibility();
            ChangeTitleAndWarning();
		}

		//メイン背景(下)色
		private void RadioButton_BGDownColor_Checked( object sender, RoutedEventArgs e )
		{
			// Same sequence, for the colour mode.
			theme.DownBgType = eDownBgImageType.Color;
			checkInvalidBGDownUI();
			CheckAnimSEVisibility();
            ChangeTitleAndWarning();
		}

		//メイン背景(下)色選択アイコンプレート色用ウィンドウ起動
		private void rect_IconPlateColor_MouseDown( object sender, MouseButtonEventArgs e )
		{
			// Same single-window rule as the other colour selectors, here for the icon plate
			// colour of the lower background.
			if ( colorSelector_IconPlate == null || colorSelector_IconPlate.IsVisible == false )
			{
				colorSelector_IconPlate = new ColorSetSelectorPrototype();
				colorSelector_IconPlate.Owner = this;
				colorSelector_IconPlate.Title = ThemeMaker.Properties.Resources.ColorSet_Name
					+ " - " + ThemeMaker.Properties.Resources.BGDown_Name
					+ "(" + ThemeMaker.Properties.Resources.BGDown_Color_IconPlate + ")";
				colorSelector_IconPlate.templateColors = templateColors;
				colorSelector_IconPlate.origColor = theme.IconPlateColor;
				colorSelector_IconPlate.Top = Settings.Default.ColorSetWindowY;
				colorSelector_IconPlate.Left = Settings.Default.ColorSetWindowX;
				colorSelector_IconPlate.Closed += IconPlateColorSelector_Closed;
				colorSelector_IconPlate.Show();
			}

		}

		//メイン背景(下)色選択アイコンプレート色用ウィンドウ閉じたっ
		void IconPlateColorSelector_Closed( object sender, EventArgs e )
		{
			if ( colorSelector_IconPlate.isChanged )
			{
				// Only a changed selection is copied into the theme, and the preview refreshes at
				// once.
				theme.IconPlateColor = colorSelector_IconPlate.outputColor;

				SetIconPlateColorViewer();
				// When the theme reports a change, setTheme runs, the colour mode radio is checked
				// so the lower background switches to colour, and ChangeTitleAndWarning is called
				// directly.
				if ( theme.IsChanged() )
				{
					setTheme();
					radioButton_BGDownColor.IsChecked = true;
                    ChangeTitleAndWarning();
				}
			}
			// The handler detaches itself from the closed window, as in the other colour close
			// handlers.
			colorSelector_IconPlate.Closed -= IconPlateColorSelector_Closed;
		}

		//メイン背景(下)色選択アイコンプレート色用
		private void SetIconPlateColorViewer()
		{
			rect_IconPlateColorSelect.Fill = theme.IconPlateColor.MainColorBrush;
			label_IconPlateColorSetName.Text =
				ThemeMaker.Properties.Resources.Common_ColorSetName
				+ theme.IconPlateColor.Name;
			label_IconPlateColorRGB.Text =
				ThemeMaker.Properties.Resources.Common_ColorRGB + " R:"
					+ theme.IconPlateColor.MainColor.R + " G:"
					+ theme.IconPlateColor.MainColor.G + " B:"
					+ theme.IconPlateColor.MainColor.B;
		}

		//メイン背景(下)色選択BG色用ウィンドウ起動
		private void rect_DownBgColor_MouseDown( object sender, MouseButtonEventArgs e )
		{
			// Same single-window rule, for the lower background's base colour.
			if ( colorSelector_DownBG == null || colorSelector_DownBG.IsVisible == false )
			{
				colorSelector_DownBG = new ColorSetSelectorPrototype();
				colorSelector_DownBG.Owner = this;
				colorSelector_DownBG.Title = ThemeMaker.Properties.Resources.ColorSet_Name
					+ " - " + ThemeMaker.Properties.Resources.BGDown_Name
					+ "(" + ThemeMaker.Properties.Resources.BGDown_Color_BG + ")";
				colorSelector_DownBG.templateColors = templateColors;
				colorSelector_DownBG.origColor = theme.DownBgColor;
				colorSelector_DownBG.Top = Settings.Default.ColorSetWindowY;
				colorSelector_DownBG.Left = Settings.Default.ColorSetWindowX;
				colorSelector_DownBG.Closed += DownBgColorSelector_Closed;
				colorSelector_DownBG.Show();
			}
		}

		//メイン背景(下)色選択BG色用ウィンドウ閉じたっ
		void DownBgColorSelector_Closed( object sender, EventArgs e )
		{
			// Same flow as the icon plate close handler, applied to DownBgColor.
			if ( colorSelector_DownBG.isChanged )
			{
				theme.DownBgColor = colorSelector_DownBG.outputColor;

				SetDownBgColorViewer();
				if ( theme.IsChanged() )
				{
					setTheme();
					radioButton_BGDownColor.IsChecked = true;
                    ChangeTitleAndWarning();
				}
			}
			colorSelector_DownBG.Closed -= DownBgColorSelector_Closed;
		}

		//メイン背景(下)色選択BG色用
		private void SetDownBgColorViewer()
		{
			// Shows DownBgColor as a brush fill, its colour-set name, and its R/G/B components.
			rect_DownBgColorSelect.Fill = theme.DownBgColor.MainColorBrush;
			label_DownBgColorSetName.Text =
				ThemeMaker.Properties.Resources.Common_ColorSetName
				+ theme.DownBgColor.Name;
			label_DownBgColorRGB.Text =
				ThemeMaker.Properties.Resources.Common_ColorRGB + " R:"
					+ theme.DownBgColor.MainColor.R + " G:"
					+ theme.DownBgColor.MainColor.G + " B:"
					+ theme.DownBgColor.MainColor.B;
		}

		//メイン背景(下)背景画像ファイル名(パノラマスクロール)
		private void SetDownBGImageFilePath( string filePath )
		{
			// TGAファイルの適正を確認
			TgaCheckerResult res = TgaChecker.check( filePath, TgaType.DownBgImage_Slide );

			// A file that fails TgaChecker for the slide (panorama) layout only shows the format
			// error dialog, and the theme keeps its previous path.
			if ( res.isFailure() )
			{
				System.Windows.MessageBox.Show( this, ThemeMaker.Properties.Resources.Dialog_Err_Format_Long, ThemeMaker.Properties.Resources.Dialog_Err_Header );
			}
			else if ( defaultTgaFileNameList.Contains( System.IO.Path.GetFileName( filePath ) ) )
			{
				// The conflict test compares only the file-name part against
				// defaultTgaFileNameList. A file whose name matches a default image is refused,
				// whichever folder it comes from.
				System.Windows.MessageBox.Show( this, ThemeMaker.Properties.Resources.Dialog_Err_ConflictDefaultImage_Long, ThemeMaker.Properties.Resources.Dialog_Err_Header );
			}
			else
			{
				// On success the text box and the theme get the same full path, and the wallpaper
				// radio is checked so the image mode becomes active.
				textBox_DownBGImageFilePath.Text = filePath;
				theme.DownBgPanoramaSizeImageName = filePath;
				radioButton_BGDownUse.IsChecked = true;
				ChangeTitleAndWarning();
			}
		}

		//クリックで選択
		private void Button_Click_1( object sender, RoutedEventArgs e )
		{
			//ファイル選択
			var files = Mo.Common.SelectFile( "Please Select TGA File", "*.tga" );
			// A null return means no file came back, and nothing changes.
			if ( files == null )
			{
				return;
			}
			SetDownBGImageFilePath( files );
		}

		// ドラッグ&ドロップ
		private void DownBGImageFilePath_PreviewDragOver( object sender, DragEventArgs e )
		{
			// Handled in preview for the same reason as the folder image box: it lets file drops
			// reach the Drop handler.
			e.Handled = true;
		}
		private void DownBGImageFilePath_Drop( object sender, DragEventArgs e )
		{
			// ドロップされたパスを取得
			var pathArray = e.Data.GetData( DataFormats.FileDrop ) as string[];
			if ( pathArray == null )
			{ return; }
			// Only the first dropped file is used, and only when its extension is exactly ".tga"
			// in lowercase.
			string path = pathArray[ 0 ];
			if ( System.IO.Path.GetExtension( path ) != ".tga" )
			{
				return;
			}
			SetDownBGImageFilePath( path );
		}

		//メイン背景(下)背景画像ファイル名(固定)
		private void SetDownBGFixSizeImageFilePath( string filePath )
		{
			// TGAファイルの適正を確認
			TgaCheckerResult res = TgaChecker.check( filePath, TgaType.DownBgImage_Fixed );

			// Same validation order as the panorama setter, but the file is checked against the
			// fixed-size layout.
			if ( res.isFailure() )
			{
				System.Windows.MessageBox.Show( this, ThemeMaker.Properties.Resources.Dialog_Err_Format_Long, ThemeMaker.Properties.Resources.Dialog_Err_Header );
			}
			else if ( defaultTgaFileNameList.Contains( System.IO.Path.GetFileName( filePath ) ) )
			{
				System.Windows.MessageBox.Show( this, ThemeMaker.Properties.Resources.Dialog_Err_ConflictDefaultImage_Long, ThemeMaker.Properties.Resources.Dialog_Err_Header );
			}
			else
			{
				// The fixed-size path is stored in both places, and the wallpaper mode is
				// selected.
				textBox_DownBGFixSizeImageFilePath.Text = filePath;
				theme.DownBgFixSizeImageName = filePath;
				radioButton_BGDownUse.IsChecked = true;
				ChangeTitleAndWarning();
			}
		}

		//クリックで選択
		private void Button_DownBgFixSizeImage_Click( object sender, RoutedEventArgs e )
		{
			//ファイル選択
			var files = Mo.Common.SelectFile( "Please Select TGA File", "*.tga" );
			// A null return leaves the fixed-size image path unchanged.
			if ( files == null )
			{
				return;
			}
			SetDownBGFixSizeImageFilePath( files );
		}

		// ドラッグ&ドロップ
		private void DownBGFixSizeImageFilePath_PreviewDragOver( object sender, DragEventArgs e )
		{
			// Handled in preview so that dropped files reach the Drop handler.
			e.Handled = true;
		}
		private void DownBGFixSizeImageFilePath_Drop( object sender, DragEventArgs e )
		{
			// ドロップされたパスを取得
			var pathArray = e.Data.GetData( DataFormats.FileDrop ) as string[];
			if ( pathArray == null )
			{ return; }
			// The same first-file and exact ".tga" filtering applies here.
			string path = pathArray[ 0 ];
			if ( System.IO.Path.GetExtension( path ) != ".tga" )
			{
				return;
			}

			SetDownBGFixSizeImageFilePath( path );
		}

		//メイン背景(下)背景画像ファイル名(パラパラ)
		private void SetDownBGParaparaSizeImageFilePath( string filePath )
		{
			// TGAファイルの適正を確認

			TgaCheckerResult res = TgaChecker.check( filePath, TgaType.DownBgImage_Parapara );
			// The paraparapath is checked against its own TgaType layout before the default-name
			// conflict test.
			if ( res.isFailure() )
			{
				System.Windows.MessageBox.Show( this, ThemeMaker.Properties.Resources.Dialog_Err_Format_Long, ThemeMaker.Properties.Resources.Dialog_Err_Header );
			}
			else if ( defaultTgaFileNameList.Contains( System.IO.Path.GetFileName( filePath ) ) )
			{
				System.Windows.MessageBox.Show( this, ThemeMaker.Properties.Resources.Dialog_Err_ConflictDefaultImage_Long, ThemeMaker.Properties.Resources.Dialog_Err_Header );
			}
			else
			{
				// The paraparapath is stored in both places, and the wallpaper mode is selected.
				textBox_DownBGParaparaSizeImageFilePath.Text = filePath;
				theme.DownBgParaparaSizeImageName = filePath;
				radioButton_BGDownUse.IsChecked = true;
				ChangeTitleAndWarning();
			}
		}

		//クリックで選択
		private void Button_DownBgParaparaSizeImage_Click( object sender, RoutedEventArgs e )
		{
			//ファイル選択
			var files = Mo.Common.SelectFile( "Please Select TGA File", "*.tga" );
			// A null return leaves the paraparaimage path unchanged.
			if ( files == null )
			{
				return;
			}
			SetDownBGParaparaSizeImageFilePath( files );
		}

		// ドラッグ&ドロップ
		private void DownBGParaparaSizeImageFilePath_PreviewDragOver( object sender, DragEventArgs e )
		{
			// Handled in preview so that dropped files reach the Drop handler.
			e.Handled = true;
		}
		private void DownBGParaparaSizeImageFilePath_Drop( object sender, DragEventArgs e )
		{
			// ドロップされたパスを取得
			var pathArray = e.Data.GetData( DataFormats.FileDrop ) as string[];
			if ( pathArray == null )
			{ return; }
			// The same first-file and exact ".tga" filtering applies here.
			string path = pathArray[ 0 ];
			if ( System.IO.Path.GetExtension( path ) != ".tga" )
			{
				return;
			}
			SetDownBGParaparaSizeImageFilePath( path );
		}

		//画像「選択」のコンボボックス
		//右の画像を見せて
		private void ComboBox_DownBgImage_SelectionChanged( object sender, System.Windows.Controls.SelectionChangedEventArgs e )
		{
			//初期化前に呼ばれた場合は何もしない
			if ( groupBox_DownBgFixImageFileName == null )
			{ return; }

			// Every description, file-name group and option group is hidden first. The switch then
			// shows only the set for the chosen index, so panels from the previous choice never
			// stay visible.
			border_DownBgUnselectedImageDescription.Visibility = Visibility.Collapsed;
			border_DownBgFixImageDescription.Visibility = Visibility.Collapsed;
			groupBox_DownBgFixImageFileName.Visibility = Visibility.Collapsed;

			border_DownBgPanoramaImageDescription.Visibility = Visibility.Collapsed;
			groupBox_DownBgPanoramaImageFileName.Visibility = Visibility.Collapsed;
			groupBox_DownBgPanoramaMoveType.Visibility = Visibility.Collapsed;

			border_DownBgParaparaImageDescription.Visibility = Visibility.Collapsed;
			groupBox_DownBgParaparaImageFileName.Visibility = Visibility.Collapsed;
			groupBox_DownBgParaparaAnimPatternType.Visibility = Visibility.Collapsed;

			groupBox_DownBgRandomImageFileName.Visibility = Visibility.Collapsed;
			border_DownBgRandomImageDescription.Visibility = Visibility.Collapsed;

			listboxitem_AnimSE.Visibility = Visibility.Collapsed;
			separator_AnimSE.Visibility = Visibility.Collapsed;
			// The animation sound entry and the parapara flag are cleared here; only index 3 turns
			// them back on.
			themeSound.mIsEnableParapara = false;


			// Index 0 is None, 1 Fix, 2 Panorama, 3 Parapara and 4 RandomParapara. An index of -1
			// (no selection) matches no case, which leaves everything hidden and
			// DownBgImageSizeType unchanged.
			switch ( comboBox_DownBgImageType.SelectedIndex )
			{
				case 0:
					theme.DownBgImageSizeType = eBgImageSizeType.None;
					border_DownBgUnselectedImageDescription.Visibility = Visibility.Visible;
					break;
				case 1:
					theme.DownBgImageSizeType = eBgImageSizeType.Fix;
					border_DownBgFixImageDescription.Visibility = Visibility.Visible;
					groupBox_DownBgFixImageFileName.Visibility = Visibility.Visible;
					break;
				case 2:
					theme.DownBgImageSizeType = eBgImageSizeType.Panorama;
					border_DownBgPanoramaImageDescription.Visibility = Visibility.Visible;
					groupBox_DownBgPanoramaImageFileName.Visibility = Visibility.Visible;
					groupBox_DownBgPanoramaMoveType.Visibility = Visibility.Visible;
					break;
				case 3:
					theme.DownBgImageSizeType = eBgImageSizeType.Parapara;
					border_DownBgParaparaImageDescription.Visibility = Visibility.Visible;
					groupBox_DownBgParaparaImageFileName.Visibility = Visibility.Visible;
					groupBox_DownBgParaparaAnimPatternType.Visibility = Visibility.Visible;

					listboxitem_AnimSE.Visibility = Visibility.Visible;
					separator_AnimSE.Visibility = Visibility.Visible;
					themeSound.mIsEnableParapara = true;
					break;
				case 4:
					theme.DownBgImageSizeType = eBgImageSizeType.RandomParapara;
					// RandomParapara shows its file-name group and description, but not the
					// animation sound entry.
					groupBox_DownBgRandomImageFileName.Visibility = Visibility.Visible;
					border_DownBgRandomImageDescription.Visibility = Visibility.Visible;
					break;
			}

			// ChangeTitleAndWarning runs for every index, including ones that match no case.
			ChangeTitleAndWarning();

		}

		//アニメーション 動画スクロール! 通常
		private void radioButton_BGDownAnimNormal_Checked( object sender, RoutedEventArgs e )
		{
			// This returns early while `theme` is null during initialisation.
			if ( theme == null )
			{
				return;
			}
			theme.DownBgSlidePanoramaMoveType = eBgMoveType.Normal;
			ChangeTitleAndWarning();
		}

		//アニメーション 動画スクロール! Float
		private void radioButton_BGDownAnimFloat_Checked( object sender, RoutedEventArgs e )
		{
			// Only the theme value and the title update here; no enabled-area refresh is needed
			// because move types have no areas of their own.
			theme.DownBgSlidePanoramaMoveType = eBgMoveType.Float;
			ChangeTitleAndWarning();
		}

		//テキストボックス退避
		private void textBox_DownBGImageFilePath_LostFocus( object sender, RoutedEventArgs e )
		{
			// The typed panorama path is stored as it stands, without the TGA checks applied by
			// the picker and drop paths.
			theme.DownBgPanoramaSizeImageName = textBox_DownBGImageFilePath.Text;
			ChangeTitleAndWarning();
		}
		//テキストボックス退避
		private void textBox_DownBGFixSizeImageFilePath_LostFocus( object sender, RoutedEventArgs e )
		{
			// The typed fixed-size path is stored unchecked, like the panorama box.
			theme.DownBgFixSizeImageName = textBox_DownBGFixSizeImageFilePath.Text;
			ChangeTitleAndWarning();        
		}
		//テキストボックス退避
		private void textBox_DownBGParaparaSizeImageFilePath_LostFocus( object sender, RoutedEventArgs e )
		{
			// The typed paraparapath is stored unchecked, like the other image boxes.
			theme.DownBgParaparaSizeImageName = textBox_DownBGParaparaSizeImageFilePath.Text;
			ChangeTitleAndWarning();
		}

		//アニメーションタイプ1
		private void radioButton_BGDownParaparaAnim1_Checked( object sender, RoutedEventArgs e )
		{
			if ( theme == null )
			{
				return;
			}
			// This writes Type1 only once `theme` exists; the guard above covers events raised
			// during initialisation.
			theme.DownBgSlideParaparaAnimType = eBgParaparaAnimType.Type1;
			ChangeTitleAndWarning();
		}

		//アニメーションタイプ2
		private void radioButton_BGDownParaparaAnim2_Checked( object sender, RoutedEventArgs e )
		{
			// Type2 is written directly, and the title then updates.
			theme.DownBgSlideParaparaAnimType = eBgParaparaAnimType.Type2;
			ChangeTitleAndWarning();
		}
	}
}
