/*
 * Runs the design pages of the theme editor window. Theme values are pushed into the controls, and
 * control values are copied back into the theme. Camera radio buttons set the theme's camera type
 * and refresh which group is enabled. Two color-picker windows write the chosen color back into
 * the theme when they close. checkTgaUpdated compares image file timestamps to mark the upper or
 * lower screen as changed. The conflict checks show or hide a warning label per image field and
 * return false when any field clashes with a default file name or with another field's file name.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using ThemeMaker.Properties;

namespace ThemeMaker.Views
{
	/// <summary>
	/// RootWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class RootWindow : Window
	{
		private void SetThemeViewerCamera()
		{
			// Only the None and Use values select a radio button; any other camera type leaves
			// both buttons as they are. The color previews below are refreshed in every case.
			switch( theme.CameraType ) {
				case eCommonType.None:
					radioButton_CameraNone.IsChecked = true;
					break;
				case eCommonType.Use:
					radioButton_CameraUse.IsChecked = true;
					break;
			}
			SetCameraColorViewer();
			SetBannerTextColorViewer();
		}
		
		private void checkInvalidCameraUI()
		{
			// The whole body is skipped while this control field is still null, so the method does
			// nothing until the camera controls exist.
			if( Enable_Category_Camera_None != null ) {
				// カメラ：なし
				Enable_Category_Camera_None.IsEnabled = false;
				GroupBox_Camera_None.BorderBrush = disableBorderBrush;
				Enable_Category_Camera_None.Opacity = disableOpacity;

				// カメラ：あり
				Enable_Category_Camera_Use.IsEnabled = false;
				GroupBox_Camera_Use.BorderBrush = disableBorderBrush;
				GroupBox_Camera_Base.BorderBrush = disableBorderBrush;
				GroupBox_Camera_BannerText.BorderBrush = disableBorderBrush;
				Enable_Category_Camera_Use.Opacity = disableOpacity;

				switch( theme.CameraType ) {
					case eCommonType.None:
						Enable_Category_Camera_None.IsEnabled = true;
						GroupBox_Camera_None.BorderBrush = enableBorderBrush;
						Enable_Category_Camera_None.Opacity = enableOpacity;
						break;
					case eCommonType.Use:
						Enable_Category_Camera_Use.IsEnabled = true;
						GroupBox_Camera_Use.BorderBrush = enableBorderBrush;
						// With the camera in use, the base color and banner text color boxes get
						// the accent border instead of the plain enabled one, so they stand out
						// inside the active group.
						GroupBox_Camera_Base.BorderBrush = accentBorderBrush;
						GroupBox_Camera_BannerText.BorderBrush = accentBorderBrush;
						Enable_Category_Camera_Use.Opacity = enableOpacity;
						break;
				}
			}
		}

		private void radioButton_CameraNone_Checked( object sender, RoutedEventArgs e )
		{
			// Returns without touching the theme while none is loaded. Otherwise the camera type
			// is stored, the group states are recomputed, and the title and warning text are
			// refreshed in that order.
			if( theme == null ) {
				return;
			}
			theme.CameraType = eCommonType.None;
			checkInvalidCameraUI();
			ChangeTitleAndWarning();
		}

		private void radioButton_CameraUse_Checked( object sender, RoutedEventArgs e )
		{
			// Same order as the None handler: store the type, recompute enabled groups, then
			// refresh title and warning. Unlike that handler, the theme is not checked for null
			// first.
			theme.CameraType = eCommonType.Use;
			checkInvalidCameraUI();
			ChangeTitleAndWarning();
		}

		private void rect_Camera_MouseDown( object sender, MouseButtonEventArgs e )
		{
			// A new selector is created only when none exists yet or the previous one is no longer
			// visible. A click while a camera color window is still open therefore does nothing,
			// which keeps one picker per color at a time.
			if( colorSelector_Camera == null || colorSelector_Camera.IsVisible == false ) {
				colorSelector_Camera = new ColorSetSelectorPrototype();
				colorSelector_Camera.Owner = this;
				colorSelector_Camera.Title = ThemeMaker.Properties.Resources.ColorSet_Name + " - " + ThemeMaker.Properties.Resources.Ticker_Color_CameraBase;
				// The picker receives the template list and the current camera color as its
				// starting value. It opens at the position kept in the application settings.
				colorSelector_Camera.templateColors = templateColors;
				colorSelector_Camera.origColor = theme.CameraColor;
				colorSelector_Camera.Top = Settings.Default.ColorSetWindowY;
				colorSelector_Camera.Left = Settings.Default.ColorSetWindowX;
				// The window is shown modelessly with Show, so the result is collected in the
				// Closed handler rather than returned here.
				colorSelector_Camera.Closed += new EventHandler( CameraColorSelector_Closed );
				colorSelector_Camera.Show();
			}
		}

		private void CameraColorSelector_Closed( object sender, EventArgs e )
		{
			// The theme color is updated only when the picker reports a change. Closing without a
			// change leaves the theme and the preview as they were.
			if( colorSelector_Camera.isChanged == true ) {
				theme.CameraColor = colorSelector_Camera.outputColor;
				SetCameraColorViewer();
				// When the theme reports changes, setTheme runs and the Use radio button is
				// checked. Checking it raises radioButton_CameraUse_Checked if it was not already
				// checked, which sets the camera type to Use and refreshes the group states.
				if( theme.IsChanged() ) {
					setTheme();
					radioButton_CameraUse.IsChecked = true;
				}
			}
			// Detaching the handler works even though a new delegate is built here. Delegates with
			// the same target and method compare equal, so the subscription added when the window
			// opened is removed.
			colorSelector_Camera.Closed -= new EventHandler( CameraColorSelector_Closed );
		}

		// カメラ色ビューワー表示
		private void SetCameraColorViewer()
		{
			// The preview shows the main color as a fill, the color set name after a resource
			// prefix, and the RGB bytes as text. For example, a main color of 255,128,0 gives the
			// resource label followed by " R:255 G:128 B:0".
			rect_CameraSelect.Fill = theme.CameraColor.MainColorBrush;
			label_CameraColorSetName.Text = ThemeMaker.Properties.Resources.Common_ColorSetName + theme.CameraColor.Name;
			label_CameraColorRGB.Text = ThemeMaker.Properties.Resources.Common_ColorRGB + " R:" + theme.CameraColor.MainColor.R + " G:" + theme.CameraColor.MainColor.G + " B:" + theme.CameraColor.MainColor.B;
		}

		private void rect_BannerText_MouseDown( object sender, MouseButtonEventArgs e )
		{
			// Same single-window rule as the camera picker, applied to its own selector field, so
			// the camera and banner text pickers can be open at the same time.
			if( colorSelector_BannerText == null || colorSelector_BannerText.IsVisible == false ) {
				colorSelector_BannerText = new ColorSetSelectorPrototype();
				colorSelector_BannerText.Owner = this;
				colorSelector_BannerText.Title = ThemeMaker.Properties.Resources.ColorSet_Name + " - " + ThemeMaker.Properties.Resources.Ticker_Color_BannerText;
				colorSelector_BannerText.templateColors = templateColors;
				colorSelector_BannerText.origColor = theme.BannerTextColor;
				colorSelector_BannerText.Top = Settings.Default.ColorSetWindowY;
				colorSelector_BannerText.Left = Settings.Default.ColorSetWindowX;
				colorSelector_BannerText.Closed += new EventHandler( BannerTextColorSelector_Closed );
				colorSelector_BannerText.Show();
			}
		}

		private void BannerTextColorSelector_Closed( object sender, EventArgs e )
		{
			// Mirrors CameraColorSelector_Closed. A changed banner text color also switches the
			// camera to Use when the theme reports changes.
			if( colorSelector_BannerText.isChanged == true ) {
				theme.BannerTextColor = colorSelector_BannerText.outputColor;
				SetBannerTextColorViewer();
				if( theme.IsChanged() ) {
					setTheme();
					radioButton_CameraUse.IsChecked = true;
				}
			}
			colorSelector_BannerText.Closed -= new EventHandler( BannerTextColorSelector_Closed );
		}

		// バナーテキスト色ビューワー表示
		private void SetBannerTextColorViewer()
		{
			// Builds the same three outputs as SetCameraColorViewer, but from the banner text
			// color.
			rect_BannerTextSelect.Fill = theme.BannerTextColor.MainColorBrush;
			label_BannerTextColorSetName.Text = ThemeMaker.Properties.Resources.Common_ColorSetName + theme.BannerTextColor.Name;
			label_BannerTextColorRGB.Text = ThemeMaker.Properties.Resources.Common_ColorRGB + " R:" + theme.BannerTextColor.MainColor.R + " G:" + theme.BannerTextColor.MainColor.G + " B:" + theme.BannerTextColor.MainColor.B;
		}


		private void CloseAllSetting_Design()
		{
			// Hides all eleven design grids. The selection handler below then makes at most one of
			// them visible again.
			Grid_DesignBanner.Visibility = Visibility.Hidden;
			Grid_DesignDownBG.Visibility = Visibility.Hidden;
			Grid_DesignFolder.Visibility = Visibility.Hidden;
			Grid_DesignFolderPlate.Visibility = Visibility.Hidden;
			Grid_DesignIconBase.Visibility = Visibility.Hidden;
			Grid_DesignFocus.Visibility = Visibility.Hidden;
			Grid_DesignLRButton.Visibility = Visibility.Hidden;
			Grid_DesignBottom.Visibility = Visibility.Hidden;
			Grid_DesignSettingButton.Visibility = Visibility.Hidden;
			Grid_DesignBalloon.Visibility = Visibility.Hidden;
			Grid_DesignCamera.Visibility = Visibility.Hidden;
		}

		private void listBox_MenuDesign_SelectionChanged( object sender, SelectionChangedEventArgs e )
		{
			// The shared reset calls run first: close the settings panels, update the
			// required-input marks and the title, and stop any sound. Only then is the page for
			// the new selection shown.
			CloseAllSetting();
			SetMustInputCategoryMark();
			ChangeTitleAndWarning();
			StopSound();
			// Clearing the info and sound menus happens only when this menu has a selection. An
			// index of -1, for example after another menu cleared this one, therefore leaves the
			// other menus untouched.
			if( listBox_MenuDesign.SelectedIndex != -1 ) {
				listBox_MenuInfo.SelectedIndex = -1;
				listBox_MenuSound.SelectedIndex = -1;
			}
			// Only even indices from 0 to 20 open a page; odd indices and -1 match no case and
			// leave every design grid hidden. For example, index 12 shows the balloon grid and
			// index 13 shows nothing.
			switch( listBox_MenuDesign.SelectedIndex ) {
				case 0:
					Grid_DesignBanner.Visibility = Visibility.Visible;
					break;
				case 2:
					Grid_DesignDownBG.Visibility = Visibility.Visible;
					break;
				case 4:
					Grid_DesignFolder.Visibility = Visibility.Visible;
					break;
				case 6:
					Grid_DesignFolderPlate.Visibility = Visibility.Visible;
					break;
				case 8:
					Grid_DesignIconBase.Visibility = Visibility.Visible;
					break;
				case 10:
					Grid_DesignFocus.Visibility = Visibility.Visible;
					break;
				case 14:
					Grid_DesignLRButton.Visibility = Visibility.Visible;
					break;
				case 16:
					Grid_DesignBottom.Visibility = Visibility.Visible;
					break;
				case 18:
					Grid_DesignSettingButton.Visibility = Visibility.Visible;
					break;
				case 12:
					Grid_DesignBalloon.Visibility = Visibility.Visible;
					break;
				case 20:
					Grid_DesignCamera.Visibility = Visibility.Visible;
					break;
			}
		}

		// TGAファイルのタイムスタンプを比較し、以前より新しければ変更ありとする
		private void checkTgaUpdated()
		{
			// Each block reads a file's last write time only if the path in its text box exists. A
			// missing or empty path leaves both the change flag and the stored timestamp as they
			// were.
			DateTime timestamp = DateTime.MinValue;

			if( Util.IsExistFile( textBox_UpBGPanoramaSizeImageFilePath.Text ) ) {
				timestamp = System.IO.File.GetLastWriteTime( textBox_UpBGPanoramaSizeImageFilePath.Text );
				// A strictly newer timestamp marks the upper screen as changed. The stored value
				// is then overwritten, so the next call without a new write will not flag it
				// again. For example, stored 10:00 and file 10:05 sets the flag and stores 10:05;
				// a later call with the file still at 10:05 adds nothing. The flag itself is never
				// cleared here.
				if( timestamp > theme.UpBgPanoramaSizeImageNameDateTime ) {
					theme.IsUpChanged = true;
				}
				theme.UpBgPanoramaSizeImageNameDateTime = timestamp;
			}
			if( Util.IsExistFile(textBox_UpBGFixSizeImageFilePath.Text) ) {
				timestamp = System.IO.File.GetLastWriteTime( textBox_UpBGFixSizeImageFilePath.Text );
				if( timestamp > theme.UpBgFixSizeImageNameDateTime ) {
					theme.IsUpChanged = true;
				}
				theme.UpBgFixSizeImageNameDateTime = timestamp;
			}
			if( Util.IsExistFile( textBox_BannerBgImage1FilePath.Text ) ) {
				timestamp = System.IO.File.GetLastWriteTime( textBox_BannerBgImage1FilePath.Text );
				if( timestamp > theme.UpBgPatternImageName1DateTime ) {
					theme.IsUpChanged = true;
				}
				theme.UpBgPatternImageName1DateTime = timestamp;
			}
			if( Util.IsExistFile( textBox_BannerBgImage2FilePath.Text ) ) {
				timestamp = System.IO.File.GetLastWriteTime( textBox_BannerBgImage2FilePath.Text );
				if( timestamp > theme.UpBgPatternImageName2DateTime ) {
					theme.IsUpChanged = true;
				}
				theme.UpBgPatternImageName2DateTime = timestamp;
			}

			// From here on, every image, including the icon base and folder images, sets
			// IsDownChanged instead of IsUpChanged. This is how the code groups these files with
			// the lower screen.
			if( Util.IsExistFile( textBox_DownBGImageFilePath.Text ) ) {
				timestamp = System.IO.File.GetLastWriteTime( textBox_DownBGImageFilePath.Text );
				if( timestamp > theme.DownBgPanoramaSizeImageNameDateTime ) {
					theme.IsDownChanged = true;
				}
				theme.DownBgPanoramaSizeImageNameDateTime = timestamp;
			}
			if( Util.IsExistFile( textBox_DownBGParaparaSizeImageFilePath.Text ) ) {
				timestamp = System.IO.File.GetLastWriteTime( textBox_DownBGParaparaSizeImageFilePath.Text );
				if( timestamp > theme.DownBgParaparaSizeImageNameDateTime ) {
					theme.IsDownChanged = true;
				}
				theme.DownBgParaparaSizeImageNameDateTime = timestamp;
			}
			if( Util.IsExistFile( textBox_DownBGFixSizeImageFilePath.Text ) ) {
				timestamp = System.IO.File.GetLastWriteTime( textBox_DownBGFixSizeImageFilePath.Text );
				if( timestamp > theme.DownBgFixSizeImageNameDateTime ) {
					theme.IsDownChanged = true;
				}
				theme.DownBgFixSizeImageNameDateTime = timestamp;
			}
			if( Util.IsExistFile( textBox_IconBaseNormalImageFilePath.Text ) ) {
				timestamp = System.IO.File.GetLastWriteTime( textBox_IconBaseNormalImageFilePath.Text );
				if( timestamp > theme.IconBaseNormalImageNameDateTime ) {
					theme.IsDownChanged = true;
				}
				theme.IconBaseNormalImageNameDateTime = timestamp;
			}
			if( Util.IsExistFile( textBox_IconBaseSmallImageFilePath.Text ) ) {
				timestamp = System.IO.File.GetLastWriteTime( textBox_IconBaseSmallImageFilePath.Text );
				if( timestamp > theme.IconBaseSmallImageNameDateTime ) {
					theme.IsDownChanged = true;
				}
				theme.IconBaseSmallImageNameDateTime = timestamp;
			}
			if( Util.IsExistFile( textBox_FolderCloseImageFilePath.Text ) ) {
				timestamp = System.IO.File.GetLastWriteTime( textBox_FolderCloseImageFilePath.Text );
				if( timestamp > theme.FolderCloseImageNameDateTime ) {
					theme.IsDownChanged = true;
				}
				theme.FolderCloseImageNameDateTime = timestamp;
			}
			if( Util.IsExistFile( textBox_FolderOpenImageFilePath.Text ) ) {
				timestamp = System.IO.File.GetLastWriteTime( textBox_FolderOpenImageFilePath.Text );
				if( timestamp > theme.FolderOpenImageNameDateTime ) {
					theme.IsDownChanged = true;
				}
				theme.FolderOpenImageNameDateTime = timestamp;
			}
		}

		/// <summary>
		/// Refreshes each design category's preview controls from the theme in turn. The camera
		/// step also selects the camera radio button, which can raise its Checked handler.
		/// </summary>
		private void SetThemeViewer_Design()
		{
			// 壁紙
			SetThemeViewerBGUp();
			SetThemeViewerBGDown();
			// フォルダ
			SetThemeViewerFolder();
			// フォルダプレート
			SetThemeViewerFolderPlate();
			// アイコンベース
			SetThemeViewerIconBase();
			// フォーカス
			SetThemeViewerFocus();
			// ボタンLR
			SetThemeViewerLRButton();
			// ボタン底部
			SetThemeViewerBottomButton();
			// 設定ボタン
			SetThemeViewerSettingButton();
			// カメラ
			SetThemeViewerCamera();
			// タイトルバルーン
			SetThemeViewerTitleBallon();
			// おすすめ設定
			SetThemeViewerRecommendSetting();
		}

		private void SetTheme_Design()
		{
			// 壁紙上
			if( radioButton_BGUpPatternImage.IsChecked == true ) {
				if( checkBox_BannerBgUseImage.IsChecked == true ) {
					theme.UpBgType = eUpBgImageType.Pattern;
				} else {
					theme.UpBgType = eUpBgImageType.Color;
				}
			}

			// All four upper image paths are copied as typed, whether or not the current
			// background type uses them.
			theme.UpBgFixSizeImageName = textBox_UpBGFixSizeImageFilePath.Text;
			theme.UpBgPanoramaSizeImageName = textBox_UpBGPanoramaSizeImageFilePath.Text;
			theme.UpBgPatternImageName1 = textBox_BannerBgImage1FilePath.Text;
			theme.UpBgPatternImageName2 = textBox_BannerBgImage2FilePath.Text;
			// 壁紙下
			if( radioButton_BGDownUse.IsChecked == true ) {
				theme.DownBgType = eDownBgImageType.Wallpaper;
			} else if( radioButton_BGDownColor.IsChecked == true ) {
				theme.DownBgType = eDownBgImageType.Color;
			} else {
				theme.DownBgType = eDownBgImageType.None;
			}

			// Combo index 0 leaves DownBgImageSizeType at its previous value. Indices 1 to 3 map
			// to Fix, Panorama and Parapara. Any other index, including -1 with no selection, also
			// changes nothing.
			switch( comboBox_DownBgImageType.SelectedIndex ) {
				case 0: // なし
					// 何もしない
					break;
				case 1: // 汎用
					theme.DownBgImageSizeType = eBgImageSizeType.Fix;
					break;
				case 2: // パノラマ
					theme.DownBgImageSizeType = eBgImageSizeType.Panorama;
					break;
				case 3: // パラパラ
					theme.DownBgImageSizeType = eBgImageSizeType.Parapara;
					break;
			}

			theme.DownBgFixSizeImageName = textBox_DownBGFixSizeImageFilePath.Text;
			theme.DownBgPanoramaSizeImageName = textBox_DownBGImageFilePath.Text;
			theme.DownBgParaparaSizeImageName = textBox_DownBGParaparaSizeImageFilePath.Text;
			// フォルダ
			theme.FolderCloseImageName = textBox_FolderCloseImageFilePath.Text;
			theme.FolderOpenImageName = textBox_FolderOpenImageFilePath.Text;
			// アイコンベース
			theme.IconBaseNormalImageName = textBox_IconBaseNormalImageFilePath.Text;
			theme.IconBaseSmallImageName = textBox_IconBaseSmallImageFilePath.Text;
		}

		private void checkInvalid_Design()
		{
			// Refreshes the enabled and disabled look of every design category from the current
			// theme values.
			checkInvalidTitleBallonUI();
			checkInvalidCameraUI();
			checkInvalidFolderUI();
			checkInvalidBottomButtonUI();
			checkInvalidLRButtonUI();
			checkInvalidFocusUI();
			checkInvalidIconBaseUI();
			checkInvalidFolderPlateUI();
			checkInvalidBGDownUI();
			checkInvalidBGUpUI();
			checkInvalidSettingButtonUI();
			checkInvalidRecommendSettingUI();
		}

		public bool CheckConflictDefaultTGAFileName( ref TextBlock targetLabel, string filePath )
		{
			// Returns false only when the label exists, the name is not empty, and
			// defaultTgaFileNameList contains it. If the label is null, nothing is checked and the
			// result is true. The label is shown on a conflict and hidden otherwise, so each call
			// also clears an earlier warning.
			bool result = true;
			if( targetLabel != null ) {
				if( filePath != "" && defaultTgaFileNameList.Contains( filePath ) ) {
					result = false;
					targetLabel.Visibility = Visibility.Visible;
				} else {
					targetLabel.Visibility = Visibility.Hidden;
				}
			}
			return result;
		}

		// デフォルトのTGAファイル名と重複するかチェック
		public bool CheckConflictDefaultTGAFileName()
		{
			// Each of the eleven image fields is checked without stopping at the first conflict,
			// so every warning label is updated. Only the bare file name is compared, taken with
			// Path.GetFileName, so a default name in any folder counts as a conflict.
			bool result = true;

			// 壁紙上パノラマ
			if( textBox_UpBGPanoramaSizeImageFilePath != null ) {
				if( CheckConflictDefaultTGAFileName( ref label_UpBGPanoramaSizeImageConflictDefaultWarning, System.IO.Path.GetFileName( textBox_UpBGPanoramaSizeImageFilePath.Text ) ) == false ) {
					result = false;
				}
			}

			// 壁紙上汎用
			if( textBox_UpBGFixSizeImageFilePath != null ) {
				if( CheckConflictDefaultTGAFileName( ref label_UpBGFixSizeImageConflictDefaultWarning, System.IO.Path.GetFileName( textBox_UpBGFixSizeImageFilePath.Text ) ) == false ) {
					result = false;
				}
			}

			// 壁紙上パターンファイル1
			if( textBox_BannerBgImage1FilePath != null ) {
				if( CheckConflictDefaultTGAFileName( ref label_BannerBgImage1ConflictDefaultWarning, System.IO.Path.GetFileName( textBox_BannerBgImage1FilePath.Text ) ) == false ) {
					result = false;
				}
			}

			// 壁紙上パターンファイル2
			if( textBox_BannerBgImage2FilePath != null ) {
				if( CheckConflictDefaultTGAFileName( ref label_BannerBgImage2ConflictDefaultWarning, System.IO.Path.GetFileName( textBox_BannerBgImage2FilePath.Text ) ) == false ) {
					result = false;
				}
			}

			// 壁紙下パノラマ
			if( textBox_DownBGImageFilePath != null ) {
				if( CheckConflictDefaultTGAFileName( ref label_DownBGImageConflictDefaultWarning, System.IO.Path.GetFileName( textBox_DownBGImageFilePath.Text ) ) == false ) {
					result = false;
				}
			}
			// 壁紙下パラパラ
			if( textBox_DownBGParaparaSizeImageFilePath != null ) {
				if( CheckConflictDefaultTGAFileName( ref label_DownBGParaparaSizeImageConflictDefaultWarning, System.IO.Path.GetFileName( textBox_DownBGParaparaSizeImageFilePath.Text ) ) == false ) {
					result = false;
				}
			}
			// 壁紙下汎用
			if( textBox_DownBGFixSizeImageFilePath != null ) {
				if( CheckConflictDefaultTGAFileName( ref label_DownBGFixSizeImageConflictDefaultWarning, System.IO.Path.GetFileName( textBox_DownBGFixSizeImageFilePath.Text ) ) == false ) {
					result = false;
				}
			}

			// アイコンベース
			// 通常
			if( textBox_IconBaseNormalImageFilePath != null ) {
				if( CheckConflictDefaultTGAFileName( ref label_IconBaseNormalImageConflictDefaultWarning, System.IO.Path.GetFileName( textBox_IconBaseNormalImageFilePath.Text ) ) == false ) {
					result = false;
				}
			}
			// チップ
			if( textBox_IconBaseSmallImageFilePath != null ) {
				if( CheckConflictDefaultTGAFileName( ref label_IconBaseSmallImageConflictDefaultWarning, System.IO.Path.GetFileName( textBox_IconBaseSmallImageFilePath.Text ) ) == false ) {
					result = false;
				}
			}

			// フォルダ
			// 閉じている
			if( textBox_FolderCloseImageFilePath != null ) {
				if( CheckConflictDefaultTGAFileName( ref label_FolderCloseImageConflictDefaultWarning, System.IO.Path.GetFileName( textBox_FolderCloseImageFilePath.Text ) ) == false ) {
					result = false;
				}
			}
			// 開いている
			if( textBox_FolderOpenImageFilePath != null ) {
				if( CheckConflictDefaultTGAFileName( ref label_FolderOpenImageConflictDefaultWarning, System.IO.Path.GetFileName( textBox_FolderOpenImageFilePath.Text ) ) == false ) {
					result = false;
				}
			}

			return result;
		}

		// 使用中のデフォルトのTGAファイル名と重複するかチェック
		public bool CheckConflictDefaultSelectedTGAFileName()
		{
			// Unlike the previous method, only images the theme currently uses are checked. Labels
			// of unused fields are not touched, so they keep whatever visibility they had before.
			bool result = true;
			// 壁紙上パノラマ
			if( theme.isUseUpBgWallpaperPanorama() ) {
				if( textBox_UpBGPanoramaSizeImageFilePath != null ) {
					if( CheckConflictDefaultTGAFileName( ref label_UpBGPanoramaSizeImageConflictDefaultWarning, System.IO.Path.GetFileName( textBox_UpBGPanoramaSizeImageFilePath.Text ) ) == false ) {
						result = false;
					}
				}
			// 壁紙上汎用
			} else if( theme.isUseUpBgWallpaperFix() ) {
				if( textBox_UpBGFixSizeImageFilePath != null ) {
					if( CheckConflictDefaultTGAFileName( ref label_UpBGFixSizeImageConflictDefaultWarning, System.IO.Path.GetFileName( textBox_UpBGFixSizeImageFilePath.Text ) ) == false ) {
						result = false;
					}
				}
			}
			// 壁紙上パターンファイル1
			if( theme.isUseUpBgPattern() ) {
				if( textBox_BannerBgImage1FilePath != null ) {
					if( CheckConflictDefaultTGAFileName( ref label_BannerBgImage1ConflictDefaultWarning, System.IO.Path.GetFileName( textBox_BannerBgImage1FilePath.Text ) ) == false ) {
						result = false;
					}
				}
			}
			// 壁紙上パターンファイル2
			if( theme.isUseUpBgPatternUse2() ) {
				if( textBox_BannerBgImage2FilePath != null ) {
					if( CheckConflictDefaultTGAFileName( ref label_BannerBgImage2ConflictDefaultWarning, System.IO.Path.GetFileName( textBox_BannerBgImage2FilePath.Text ) ) == false ) {
						result = false;
					}
				}
			}

			// 壁紙下パノラマ
			if( theme.isUseDownBgWallpaperPanorama() ) {
				if( textBox_DownBGImageFilePath != null ) {
					if( CheckConflictDefaultTGAFileName( ref label_DownBGImageConflictDefaultWarning, System.IO.Path.GetFileName( textBox_DownBGImageFilePath.Text ) ) == false ) {
						result = false;
					}
				}
			// 壁紙下パラパラ
			} else if( theme.isUseDownBgWallpaperParapara() ) {
				if( textBox_DownBGParaparaSizeImageFilePath != null ) {
					if( CheckConflictDefaultTGAFileName( ref label_DownBGParaparaSizeImageConflictDefaultWarning, System.IO.Path.GetFileName( textBox_DownBGParaparaSizeImageFilePath.Text ) ) == false ) {
						result = false;
					}
				}
			// 壁紙下汎用
			} else if( theme.isUseDownBgWallpaperFix() ) { 
				if( textBox_DownBGFixSizeImageFilePath != null ) {
					if( CheckConflictDefaultTGAFileName( ref label_DownBGFixSizeImageConflictDefaultWarning, System.IO.Path.GetFileName( textBox_DownBGFixSizeImageFilePath.Text ) ) == false ) {
						result = false;
					}
				}
			}

			// アイコンベース
			if( theme.IconBaseType == eIconBaseType.Image ) {
				// 通常
				if( textBox_IconBaseNormalImageFilePath != null ) {
					if( CheckConflictDefaultTGAFileName( ref label_IconBaseNormalImageConflictDefaultWarning, System.IO.Path.GetFileName( textBox_IconBaseNormalImageFilePath.Text ) ) == false ) {
						result = false;
					}
				}
				// チップ
				if( textBox_IconBaseSmallImageFilePath != null ) {
					if( CheckConflictDefaultTGAFileName( ref label_IconBaseSmallImageConflictDefaultWarning, System.IO.Path.GetFileName( textBox_IconBaseSmallImageFilePath.Text ) ) == false ) {
						result = false;
					}
				}
			}
			// フォルダ
			if( theme.FolderType == eFolderType.Image ) {
				// 閉じている
				if( textBox_FolderCloseImageFilePath != null ) {
					if( CheckConflictDefaultTGAFileName( ref label_FolderCloseImageConflictDefaultWarning, System.IO.Path.GetFileName( textBox_FolderCloseImageFilePath.Text ) ) == false ) {
						result = false;
					}
				}
				// 開いている
				if( textBox_FolderOpenImageFilePath != null ) {
					if( CheckConflictDefaultTGAFileName( ref label_FolderOpenImageConflictDefaultWarning, System.IO.Path.GetFileName( textBox_FolderOpenImageFilePath.Text ) ) == false ) {
						result = false;
					}
				}
			}
			return result;
		}

		public bool CheckConflictTGAFileName( ref TextBlock targetLabel, string filePath )
		{
			// Follows the same label and return rules as the default-name overload, but decides
			// the conflict with IsConflictTGAFileName. The full text box path is passed, and the
			// file name is extracted later.
			bool result = true;
			if( targetLabel != null ) {
				if( filePath != "" && IsConflictTGAFileName( filePath ) ) {
					result = false;
					targetLabel.Visibility = Visibility.Visible;
				} else {
					targetLabel.Visibility = Visibility.Hidden;
				}
			}
			return result;
		}
		// TGAファイル名が現在設定中の他のTGAファイル名のどれかと重複するかチェック
		public bool CheckConflictTGAFileName()
		{
			// Runs the duplicate check for all eleven fields, used or not, and updates every
			// label. The result is false if any field shares its file name with another.
			bool result = true;

			// 壁紙上パノラマ
			if( textBox_UpBGPanoramaSizeImageFilePath != null ) {
				if( CheckConflictTGAFileName( ref label_UpBGPanoramaSizeImageConflictWarning, textBox_UpBGPanoramaSizeImageFilePath.Text ) == false ) {
					result = false;
				}
			}

			// 壁紙上汎用
			if( textBox_UpBGFixSizeImageFilePath != null ) {
				if( CheckConflictTGAFileName( ref label_UpBGFixSizeImageConflictWarning, textBox_UpBGFixSizeImageFilePath.Text ) == false ) {
					result = false;
				}
			}

			// 壁紙上パターンファイル1
			if( textBox_BannerBgImage1FilePath != null ) {
				if( CheckConflictTGAFileName( ref label_BannerBgImage1ConflictWarning, textBox_BannerBgImage1FilePath.Text ) == false ) {
					result = false;
				}
			}

			// 壁紙上パターンファイル2
			if( textBox_BannerBgImage2FilePath != null ) {
				if( CheckConflictTGAFileName( ref label_BannerBgImage2ConflictWarning, textBox_BannerBgImage2FilePath.Text ) == false ) {
					result = false;
				}
			}

			// 壁紙下パノラマ
			if( textBox_DownBGImageFilePath != null ) {
				if( CheckConflictTGAFileName( ref label_DownBGImageConflictWarning, textBox_DownBGImageFilePath.Text ) == false ) {
					result = false;
				}
			}
			// 壁紙下パラパラ
			if( textBox_DownBGParaparaSizeImageFilePath != null ) {
				if( CheckConflictTGAFileName( ref label_DownBGParaparaSizeImageConflictWarning, textBox_DownBGParaparaSizeImageFilePath.Text ) == false ) {
					result = false;
				}
			}
			// 壁紙下汎用
			if( textBox_DownBGFixSizeImageFilePath != null ) {
				if( CheckConflictTGAFileName( ref label_DownBGFixSizeImageConflictWarning, textBox_DownBGFixSizeImageFilePath.Text ) == false ) {
					result = false;
				}
			}

			// アイコンベース
			// 通常
			if( textBox_IconBaseNormalImageFilePath != null ) {
				if( CheckConflictTGAFileName( ref label_IconBaseNormalImageConflictWarning, textBox_IconBaseNormalImageFilePath.Text ) == false ) {
					result = false;
				}
			}
			// チップ
			if( textBox_IconBaseSmallImageFilePath != null ) {
				if( CheckConflictTGAFileName( ref label_IconBaseSmallImageConflictWarning, textBox_IconBaseSmallImageFilePath.Text ) == false ) {
					result = false;
				}
			}

			// フォルダ
			// 閉じている
			if( textBox_FolderCloseImageFilePath != null ) {
				if( CheckConflictTGAFileName( ref label_FolderCloseImageConflictWarning, textBox_FolderCloseImageFilePath.Text ) == false ) {
					result = false;
				}
			}
			// 開いている
			if( textBox_FolderOpenImageFilePath != null ) {
				if( CheckConflictTGAFileName( ref label_FolderOpenImageConflictWarning, textBox_FolderOpenImageFilePath.Text ) == false ) {
					result = false;
				}
			}

			return result;
		}

		// TGAファイル名が現在設定中の他のTGAファイル名のどれかと重複するかチェック（未使用の設定も対象）
		private bool IsConflictTGAFileName( string fileName )
		{
			int conflictCount = 0;
			// Matches on file name only, so two different folders holding the same name still
			// conflict. The comparison uses the string == operator, which is ordinal and
			// case-sensitive, so "A.tga" and "a.tga" do not match.
			string target = System.IO.Path.GetFileName( fileName );

			// Every non-empty field whose file name equals the target is counted, including the
			// field the target came from.
			if( textBox_UpBGPanoramaSizeImageFilePath.Text != "" && target == System.IO.Path.GetFileName( textBox_UpBGPanoramaSizeImageFilePath.Text ) ) {
				conflictCount++;
			}
			if( textBox_UpBGFixSizeImageFilePath.Text != "" && target == System.IO.Path.GetFileName( textBox_UpBGFixSizeImageFilePath.Text ) ) {
				conflictCount++;
			}
			if( textBox_BannerBgImage1FilePath.Text != "" && target == System.IO.Path.GetFileName( textBox_BannerBgImage1FilePath.Text ) ) {
				conflictCount++;
			}
			if( textBox_BannerBgImage2FilePath.Text != "" && target == System.IO.Path.GetFileName( textBox_BannerBgImage2FilePath.Text ) ) {
				conflictCount++;
			}
			if( textBox_DownBGImageFilePath.Text != "" && target == System.IO.Path.GetFileName( textBox_DownBGImageFilePath.Text ) ) {
				conflictCount++;
			}
			if( textBox_DownBGParaparaSizeImageFilePath.Text != "" && target == System.IO.Path.GetFileName( textBox_DownBGParaparaSizeImageFilePath.Text ) ) {
				conflictCount++;
			}
			if( textBox_DownBGFixSizeImageFilePath.Text != "" && target == System.IO.Path.GetFileName( textBox_DownBGFixSizeImageFilePath.Text ) ) {
				conflictCount++;
			}
			if( textBox_IconBaseNormalImageFilePath.Text != "" && target == System.IO.Path.GetFileName( textBox_IconBaseNormalImageFilePath.Text ) ) {
				conflictCount++;
			}
			if( textBox_IconBaseSmallImageFilePath.Text != "" && target == System.IO.Path.GetFileName( textBox_IconBaseSmallImageFilePath.Text ) ) {
				conflictCount++;
			}
			if( textBox_FolderCloseImageFilePath.Text != "" && target == System.IO.Path.GetFileName( textBox_FolderCloseImageFilePath.Text ) ) {
				conflictCount++;
			}
			if( textBox_FolderOpenImageFilePath.Text != "" && target == System.IO.Path.GetFileName( textBox_FolderOpenImageFilePath.Text ) ) {
				conflictCount++;
			}

			// A count above 1 is required because the field being checked always matches itself.
			// For example, with the open folder at "x/f.tga" and the small icon base at "y/f.tga",
			// the count is 2 and a conflict is reported. A single field named "f.tga" counts 1 and
			// does not conflict.
			if( conflictCount > 1 ) {
				return true;
			}
			return false;
		}

		//TGAファイル名が現在選択中の他のTGAファイル名のどれかと重複するかチェック
		public bool CheckConflictSelectedTGAFileName( string filePath )
		{
			// Returns true for "no conflict". An empty path is treated as no conflict without
			// calling IsConflictSelectedTGAFileName.
			if( filePath != "" && IsConflictSelectedTGAFileName( filePath ) ) {
				return false;
			} else {
				return true;
			}
		}
	}
}
