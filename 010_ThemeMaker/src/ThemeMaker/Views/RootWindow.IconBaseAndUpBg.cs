/*
 * Drives the theme editor's icon-base and upper-background sections: it copies the current theme's
 * values into radio buttons, text boxes, color swatches and sliders, and writes user edits back
 * into the shared theme object. Each section has a checkInvalid routine that disables every option
 * panel and then re-enables only the one matching the theme's type, and the type radio handlers
 * call it before ChangeTitleAndWarning. Image paths arrive by browse button, drag-and-drop or
 * typing; browsing and dropping both go through one setter per image that validates the TGA and
 * refuses default file names. Color swatches open a non-modal ColorSetSelectorPrototype, and its
 * Closed handler applies the chosen color.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.IO;
using Path = System.IO.Path;

namespace ThemeMaker.Views {
	/// <summary>
	/// RootWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class RootWindow : Window {
		/// <summary>
		/// Loads the icon-base state from theme into the controls. Setting IsChecked raises the
		/// radio's Checked event when the value actually changes, so any handler attached to that
		/// radio runs during this load.
		/// </summary>
		private void SetThemeViewerIconBase() {
			switch (theme.IconBaseType) {
				case eIconBaseType.None:
					radioButton_IconBaseNone.IsChecked = true;
					break;
				case eIconBaseType.Color:
					radioButton_IconBaseColor.IsChecked = true;
					break;
				case eIconBaseType.Image:
					radioButton_IconBaseImage.IsChecked = true;
					break;
			}
			// Both color viewers and both path boxes are filled whatever the chosen type is, so
			// switching type later still shows the stored values.
			SetIconBaseNormalColorViewer();
			textBox_IconBaseNormalImageFilePath.Text = theme.IconBaseNormalImageName;
			textBox_IconBaseSmallImageFilePath.Text = theme.IconBaseSmallImageName;
			SetIconBaseInFolderColorViewer();
		}
		/// <summary>
		/// Keeps one icon-base option panel enabled: all three panels are first disabled, dimmed
		/// and given the disabled border, then the panel matching theme.IconBaseType is restored.
		/// For Image, the panel gets the normal border and its Normal, Small and InFolder
		/// sub-groups get the accent border. A type outside the three cases leaves all panels
		/// disabled.
		/// </summary>
		private void checkInvalidIconBaseUI() {
			// Skips the whole update while the named panel is still null, such as before the XAML
			// elements have been created.
			if (Enable_Category_IconBase_None != null) {
				Enable_Category_IconBase_None.IsEnabled = false;
				GroupBox_IconBase_None.BorderBrush = disableBorderBrush;
				Enable_Category_IconBase_None.Opacity = disableOpacity;

				Enable_Category_IconBase_Color.IsEnabled = false;
				GroupBox_IconBase_Color.BorderBrush = disableBorderBrush;
				Enable_Category_IconBase_Color.Opacity = disableOpacity;

				Enable_Category_IconBase_Image.IsEnabled = false;
				GroupBox_IconBase_Image.BorderBrush = disableBorderBrush;
				GroupBox_IconBase_Image_Normal.BorderBrush = disableBorderBrush;
				GroupBox_IconBase_Image_Small.BorderBrush = disableBorderBrush;
				GroupBox_IconBase_Image_InFolder.BorderBrush = disableBorderBrush;
				Enable_Category_IconBase_Image.Opacity = disableOpacity;

				switch (theme.IconBaseType) {
					case eIconBaseType.None:
						Enable_Category_IconBase_None.IsEnabled = true;
						GroupBox_IconBase_None.BorderBrush = enableBorderBrush;
						Enable_Category_IconBase_None.Opacity = enableOpacity;
						break;
					case eIconBaseType.Color:
						Enable_Category_IconBase_Color.IsEnabled = true;
						GroupBox_IconBase_Color.BorderBrush = enableBorderBrush;
						Enable_Category_IconBase_Color.Opacity = enableOpacity;
						break;
					case eIconBaseType.Image:
						Enable_Category_IconBase_Image.IsEnabled = true;
						GroupBox_IconBase_Image.BorderBrush = enableBorderBrush;
						GroupBox_IconBase_Image_Normal.BorderBrush = accentBorderBrush;
						GroupBox_IconBase_Image_Small.BorderBrush = accentBorderBrush;
						GroupBox_IconBase_Image_InFolder.BorderBrush = accentBorderBrush;
						Enable_Category_IconBase_Image.Opacity = enableOpacity;
						break;
				}
			}
		}

		/// <summary>
		/// Selecting None writes the type into theme, refreshes which panel is enabled, and updates
		/// the title and warning. Only this handler tolerates a null theme; the Color and Image
		/// handlers below require theme to be set when they fire.
		/// </summary>
		private void RadioButton_Checked_12(object sender, RoutedEventArgs e) {
			if (theme != null) {
				theme.IconBaseType = eIconBaseType.None;
				checkInvalidIconBaseUI();
				ChangeTitleAndWarning();
			}
		}
		private void RadioButton_Checked_13(object sender, RoutedEventArgs e) {
			theme.IconBaseType = eIconBaseType.Color;
			checkInvalidIconBaseUI();
			ChangeTitleAndWarning();
		}
		private void RadioButton_Checked_14(object sender, RoutedEventArgs e) {
			theme.IconBaseType = eIconBaseType.Image;
			checkInvalidIconBaseUI();
			ChangeTitleAndWarning();
		}

		/// <summary>
		/// Opens the color-set picker for the icon-base color. A new window is created only when
		/// none exists or the previous one is no longer visible, so clicking the swatch again while
		/// the picker is open does nothing. The picker starts from theme.IconBaseColor and is
		/// placed at the ColorSetWindowX/Y settings shared by every picker in this file.
		/// </summary>
		private void Rectangle_MouseDown_2(object sender, MouseButtonEventArgs e) {
			if (colorSelector_IconBaseNormal == null || !colorSelector_IconBaseNormal.IsVisible) {
				colorSelector_IconBaseNormal = new ColorSetSelectorPrototype();
				colorSelector_IconBaseNormal.Owner = this;
				colorSelector_IconBaseNormal.Title = Properties.Resources.ColorSet_Name + " - " + Properties.Resources.IconBase_Name;
				colorSelector_IconBaseNormal.templateColors = templateColors;
				colorSelector_IconBaseNormal.origColor = theme.IconBaseColor;
				colorSelector_IconBaseNormal.Top = Properties.Settings.Default.ColorSetWindowY;
				colorSelector_IconBaseNormal.Left = Properties.Settings.Default.ColorSetWindowX;

				// Show is non-modal, so the result is applied later in the Closed handler and not
				// after this call.
				colorSelector_IconBaseNormal.Closed += IconBaseNormalColorSelector_Closed;
				colorSelector_IconBaseNormal.Show();
				
			}
		}
		/// <summary>
		/// Applies the picker's result only when it reports isChanged. If the theme then counts as
		/// changed, setTheme runs and the Color radio is checked, since picking an icon-base color
		/// implies the Color type.
		/// </summary>
		private void IconBaseNormalColorSelector_Closed(object sender, EventArgs e) {
			if (colorSelector_IconBaseNormal.isChanged) {
				theme.IconBaseColor = colorSelector_IconBaseNormal.outputColor;
				SetIconBaseNormalColorViewer();

				if (theme.IsChanged()) {
					setTheme();
					radioButton_IconBaseColor.IsChecked = true;
				}
			}
			// Detaching the handler leaves the closed window without a subscription; the next
			// click builds a fresh window with its own.
			colorSelector_IconBaseNormal.Closed -= IconBaseNormalColorSelector_Closed;
		}
		/// <summary>
		/// Shows the icon-base color as a filled swatch, its set name, and the main color's
		/// channels after the localized prefix, e.g. " R:255 G:128 B:0".
		/// </summary>
		private void SetIconBaseNormalColorViewer() {
			rect_IconBaseNormalSelect.Fill = theme.IconBaseColor.MainColorBrush;
			label_IconBaseNormalColorSetName.Text = Properties.Resources.Common_ColorSetName + theme.IconBaseColor.Name;
			label_IconBaseNormalColorRGB.Text = Properties.Resources.Common_ColorRGB + " R:" + theme.IconBaseColor.MainColor.R + " G:" + theme.IconBaseColor.MainColor.G + " B:" + theme.IconBaseColor.MainColor.B;
		}
		/// <summary>
		/// Same flow as the icon-base picker, but for IconBaseInFolderColor and with its own window
		/// field, so both pickers can be open at once.
		/// </summary>
		private void Rectangle_MouseDown_4(object sender, MouseButtonEventArgs e) {
			if (colorSelector_IconBaseInFolder == null || !colorSelector_IconBaseInFolder.IsVisible) {
				colorSelector_IconBaseInFolder = new ColorSetSelectorPrototype();
				colorSelector_IconBaseInFolder.Owner = this;
				colorSelector_IconBaseInFolder.Title = Properties.Resources.ColorSet_Name + " - " + Properties.Resources.IconBase_Image_InFolder;
				colorSelector_IconBaseInFolder.templateColors = templateColors;
				colorSelector_IconBaseInFolder.origColor = theme.IconBaseInFolderColor;
				colorSelector_IconBaseInFolder.Top = Properties.Settings.Default.ColorSetWindowY;
				colorSelector_IconBaseInFolder.Left = Properties.Settings.Default.ColorSetWindowX;

				colorSelector_IconBaseInFolder.Closed += IconBaseInFolderColorSelector_Closed;
				colorSelector_IconBaseInFolder.Show();
				
			}
		}
		/// <summary>
		/// An in-folder color change checks the Image radio and not Color, because this color
		/// belongs to the image-based icon base.
		/// </summary>
		private void IconBaseInFolderColorSelector_Closed(object sender, EventArgs e) {
			if (colorSelector_IconBaseInFolder.isChanged) {
				theme.IconBaseInFolderColor = colorSelector_IconBaseInFolder.outputColor;
				SetIconBaseInFolderColorViewer();

				if (theme.IsChanged()) {
					setTheme();
					radioButton_IconBaseImage.IsChecked = true;
				}
			}
			colorSelector_IconBaseInFolder.Closed -= IconBaseInFolderColorSelector_Closed;
		}
		private void SetIconBaseInFolderColorViewer() {
			rect_IconBaseInFolderSelect.Fill = theme.IconBaseInFolderColor.MainColorBrush;
			label_IconBaseInFolderColorSetName.Text = Properties.Resources.Common_ColorSetName + theme.IconBaseInFolderColor.Name;
			label_IconBaseInFolderColorRGB.Text = Properties.Resources.Common_ColorRGB + " R:" + theme.IconBaseInFolderColor.MainColor.R + " G:" + theme.IconBaseInFolderColor.MainColor.G + " B:" + theme.IconBaseInFolderColor.MainColor.B;
		}

		/// <summary>
		/// Validates and stores the normal-size icon-base TGA. TgaChecker checks the file against
		/// the IconBaseImage_Big type; on failure a format error is shown and nothing changes. A
		/// file whose bare name, e.g. "icon.tga" taken from "dir\icon.tga", is in
		/// defaultTgaFileNameList is refused, since it would clash with a default image. Otherwise
		/// the full path goes into both the text box and theme, and the Image radio is checked.
		/// </summary>
		private void SetIconBaseNormalImageFilePath(string filePath) {
			Common.TgaCheckerResult ret = Common.TgaChecker.check(filePath, Common.TgaType.IconBaseImage_Big);
			if (ret.isFailure()) {
				MessageBox.Show(this, Properties.Resources.Dialog_Err_Format_Long, Properties.Resources.Dialog_Err_Header);
			}
			else if(defaultTgaFileNameList.Contains(Path.GetFileName(filePath))) {
				MessageBox.Show(this, Properties.Resources.Dialog_Err_ConflictDefaultImage_Long, Properties.Resources.Dialog_Err_Header);
			}
			else {
				textBox_IconBaseNormalImageFilePath.Text = filePath;
				theme.IconBaseNormalImageName = filePath;
				radioButton_IconBaseImage.IsChecked = true;
				ChangeTitleAndWarning();
			}
		}

		/// <summary>
		/// Browse button for the normal image; a null result from the file dialog means nothing was
		/// chosen, so nothing is set.
		/// </summary>
		private void Button_Click_5(object sender, RoutedEventArgs e) {
			string filePath = Mo.Common.SelectFile("Please Select TGA File", "*.tga");
			if (filePath != null) {
				SetIconBaseNormalImageFilePath(filePath);
			}
		}
		/// <summary>
		/// Marking the preview event handled keeps the TextBox's own text drag handling from
		/// refusing the file, so the Drop event below is reached.
		/// </summary>
		private void IconBaseNormalImageFilePath_PreviewDragOver(object sender, DragEventArgs e) {
			e.Handled = true;
		}
		/// <summary>
		/// Only the first dropped file is used. The extension comparison is exact and
		/// case-sensitive, so "a.tga" is passed on but "a.TGA" is ignored without a message. Data
		/// that holds no file list yields null and is ignored.
		/// </summary>
		private void IconBaseNormalImageFilePath_Drop(object sender, DragEventArgs e) {
			string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
			if (files != null) {
				string file = files[0];
				if (Path.GetExtension(file) == ".tga") {
					SetIconBaseNormalImageFilePath(file);
				}
			}
		}
		/// <summary>
		/// Same checks as the normal image, but against the IconBaseImage_Small type, storing into
		/// IconBaseSmallImageName.
		/// </summary>
		private void SetIconBaseSmallImageFilePath(string filePath) {
			Common.TgaCheckerResult ret = Common.TgaChecker.check(filePath, Common.TgaType.IconBaseImage_Small);
			if (ret.isFailure()) {
				MessageBox.Show(this, Properties.Resources.Dialog_Err_Format_Long, Properties.Resources.Dialog_Err_Header);
			}
			else if(defaultTgaFileNameList.Contains(Path.GetFileName(filePath))) {
				MessageBox.Show(this, Properties.Resources.Dialog_Err_ConflictDefaultImage_Long, Properties.Resources.Dialog_Err_Header);
			}
			else {
				textBox_IconBaseSmallImageFilePath.Text = filePath;
				theme.IconBaseSmallImageName = filePath;
				radioButton_IconBaseImage.IsChecked = true;
				ChangeTitleAndWarning();
			}
		}

		/// <summary>
		/// Browse button for the small image, with the same cancel rule as the normal one.
		/// </summary>
		private void Button_Click_6(object sender, RoutedEventArgs e) {
			string filePath = Mo.Common.SelectFile("Please Select TGA File", "*.tga");
			if (filePath != null) {
				SetIconBaseSmallImageFilePath(filePath);
			}
		}

		private void IconBaseSmallImageFilePath_PreviewDragOver(object sender, DragEventArgs e) {
			e.Handled = true;
		}

		private void IconBaseSmallImageFilePath_Drop(object sender, DragEventArgs e) {
			string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
			if (files != null) {
				string file = files[0];
				if (Path.GetExtension(file) == ".tga") {
					SetIconBaseSmallImageFilePath(file);
				}
			}
		}

		/// <summary>
		/// A typed path is written into theme as it stands, without the TgaChecker or default-name
		/// checks applied to browsed or dropped files, and the Image radio is left unchanged.
		/// </summary>
		private void textBox_IconBaseNormalImageFilePath_LostFocus(object sender, RoutedEventArgs e) {
			theme.IconBaseNormalImageName = textBox_IconBaseNormalImageFilePath.Text;
			ChangeTitleAndWarning();

		}

		private void textBox_IconBaseSmallImageFilePath_LostFocus(object sender, RoutedEventArgs e) {
			theme.IconBaseSmallImageName = textBox_IconBaseSmallImageFilePath.Text;
			ChangeTitleAndWarning();
		}

		/// <summary>
		/// Loads every upper-background control from theme: background type, panorama move type,
		/// image size combo, wallpaper and pattern paths, pattern color, the three alpha curve
		/// types, two alpha sliders, the one-or-two pattern choice and the use-image check box.
		/// </summary>
		private void SetThemeViewerBGUp() {
			switch (theme.UpBgType) {
				case eUpBgImageType.None:
					radioButton_BGUpNone.IsChecked = true;
					break;
				case eUpBgImageType.Wallpaper:
					radioButton_BGUpOriginalImage.IsChecked = true;
					break;
				// Color and Pattern share one radio button, so both stored values show as the
				// pattern option.
				case eUpBgImageType.Color:
				case eUpBgImageType.Pattern:
					radioButton_BGUpPatternImage.IsChecked = true;
					break;
			}
			switch (theme.UpBgSlidePanoramaMoveType) {
				case eBgMoveType.Normal:
					radioButton_BGUpAnimNormal.IsChecked = true;
					break;
				case eBgMoveType.Float:
					radioButton_BGUpAnimFloat.IsChecked = true;
					break;
			}

			// Combo index follows the enum cases: None is 0, Fix is 1, Panorama is 2; any other
			// value leaves the selection as it was.
			switch (theme.UpBgImageSizeType) {
				case eBgImageSizeType.None:
					comboBox_UpBgImageType.SelectedIndex = 0;
					break;
				case eBgImageSizeType.Fix:
					comboBox_UpBgImageType.SelectedIndex = 1;
					break;
				case eBgImageSizeType.Panorama:
					comboBox_UpBgImageType.SelectedIndex = 2;
					break;

			}
			textBox_UpBGPanoramaSizeImageFilePath.Text = theme.UpBgPanoramaSizeImageName;
			textBox_UpBGFixSizeImageFilePath.Text = theme.UpBgFixSizeImageName;



			SetBannerBgPatternColorViewer();

			textBox_BannerBgImage1FilePath.Text = theme.UpBgPatternImageName1;
			textBox_BannerBgImage2FilePath.Text = theme.UpBgPatternImageName2;

			switch (theme.BannerBgAlphaType) {
				case eBannerAlphaType.Flat:
					radioButton_BannerBgAlphaFlat.IsChecked = true;
					break;
				case eBannerAlphaType.Normal:
					radioButton_BannerBgAlphaNormal.IsChecked = true;
					break;
				case eBannerAlphaType.Soft:
					radioButton_BannerBgAlphaSoft.IsChecked = true;
					break;
			}
			// The slider takes a double, so the stored alpha value is converted.
			slider_BannerBgAlpha.Value = (double)(theme.BannerBgAlphaVal);

			switch (theme.BannerBgGradAlphaType) {
				case eBannerAlphaType.Flat:
					radioButton_BannerBgGradAlphaFlat.IsChecked = true;
					break;
				case eBannerAlphaType.Normal:
					radioButton_BannerBgGradAlphaNormal.IsChecked = true;
					break;
				case eBannerAlphaType.Soft:
					radioButton_BannerBgGradAlphaSoft.IsChecked = true;
					break;
			}
			slider_BannerBgGradAlpha.Value = (double)(theme.BannerBgGradAlphaVal);

			switch (theme.BannerBgAlpha2Type) {
				case eBannerAlphaType.Flat:
					radioButton_BannerBgAlpha2Flat.IsChecked = true;
					break;
				case eBannerAlphaType.Normal:
					radioButton_BannerBgAlpha2Normal.IsChecked = true;
					break;
				case eBannerAlphaType.Soft:
					radioButton_BannerBgAlpha2Soft.IsChecked = true;
					break;
			}

			// Any value other than Use selects the single-pattern option.
			if (theme.BannerBgUse2PatternImage == eCommonType.Use) {
				radioButton_BannerBgPatternNum2.IsChecked = true;
			}
			else {
				radioButton_BannerBgPatternNum1.IsChecked = true;
			}

			if (theme.UpBgPatternUseImage==eCommonType.Use) {
				checkBox_BannerBgUseImage.IsChecked = true;
			}
			else {
				// Setting true first makes the following false an actual change, so the box raises
				// Checked and then Unchecked even when it already showed false, and any handler
				// attached to Unchecked runs on every load.
				checkBox_BannerBgUseImage.IsChecked = true;
				checkBox_BannerBgUseImage.IsChecked = false;
			}
		}



		/// <summary>
		/// Same one-panel-enabled rule as the icon-base version, for None, Pattern and Wallpaper.
		/// Color and Pattern both enable the pattern panel and accent its six sub-groups; Wallpaper
		/// accents the fixed image, panorama image and move-type groups.
		/// </summary>
		private void checkInvalidBGUpUI() {
			if (Enable_Category_BGUp_None != null) {
				Enable_Category_BGUp_None.IsEnabled = false;
				GroupBox_BGUp_None.BorderBrush = disableBorderBrush;
				Enable_Category_BGUp_None.Opacity = disableOpacity;

				Enable_Category_BGUp_Pattern.IsEnabled = false;
				GroupBox_BGUp_Pattern.BorderBrush = disableBorderBrush;
				GroupBox_BGUp_Pattern_Image1.BorderBrush = disableBorderBrush;
				GroupBox_BGUp_Pattern_Color.BorderBrush = disableBorderBrush;
				GroupBox_BGUp_Pattern_Alpha1.BorderBrush = disableBorderBrush;
				GroupBox_BGUp_Pattern_GradAlpha.BorderBrush = disableBorderBrush;
				groupBox_BannerBgImage2FileName.BorderBrush = disableBorderBrush;
				groupBox_BannerBgAlpha2.BorderBrush = disableBorderBrush;
				Enable_Category_BGUp_Pattern.Opacity = disableOpacity;

				Enable_Category_BGUp_Wallpaper.IsEnabled = false;
				GroupBox_BGUp_Wallpaper.BorderBrush = disableBorderBrush;
				groupBox_UpBgFixImageFileName.BorderBrush = disableBorderBrush;
				groupBox_UpBgPanoramaImageFileName.BorderBrush = disableBorderBrush;
				groupBox_UpBgPanoramaMoveType.BorderBrush = disableBorderBrush;
				Enable_Category_BGUp_Wallpaper.Opacity = disableOpacity;

				switch (theme.UpBgType) {
					case eUpBgImageType.None:
						Enable_Category_BGUp_None.IsEnabled = true;
						GroupBox_BGUp_None.BorderBrush = enableBorderBrush;
						Enable_Category_BGUp_None.Opacity = enableOpacity;
						break;
					case eUpBgImageType.Color:
					case eUpBgImageType.Pattern:
						Enable_Category_BGUp_Pattern.IsEnabled = true;
						GroupBox_BGUp_Pattern.BorderBrush = enableBorderBrush;
						GroupBox_BGUp_Pattern_Image1.BorderBrush = accentBorderBrush;
						GroupBox_BGUp_Pattern_Color.BorderBrush  = accentBorderBrush;
						GroupBox_BGUp_Pattern_Alpha1.BorderBrush  = accentBorderBrush;
						GroupBox_BGUp_Pattern_GradAlpha.BorderBrush  = accentBorderBrush;
						groupBox_BannerBgImage2FileName.BorderBrush = accentBorderBrush;
						groupBox_BannerBgAlpha2.BorderBrush = accentBorderBrush;
						Enable_Category_BGUp_Pattern.Opacity = enableOpacity;
						break;
					case eUpBgImageType.Wallpaper:
						Enable_Category_BGUp_Wallpaper.IsEnabled = true;
						GroupBox_BGUp_Wallpaper.BorderBrush = enableBorderBrush;
						groupBox_UpBgFixImageFileName.BorderBrush = accentBorderBrush;
						groupBox_UpBgPanoramaImageFileName.BorderBrush = accentBorderBrush;
						groupBox_UpBgPanoramaMoveType.BorderBrush = accentBorderBrush;
						Enable_Category_BGUp_Wallpaper.Opacity = enableOpacity;
						break;
				}
			}
		}
		/// <summary>
		/// As with the icon-base radios, only the None handler guards against a null theme.
		/// </summary>
		private void RadioButton_BGUpNone_Checked(object sender, RoutedEventArgs e) {
			if (theme != null) {
				theme.UpBgType = eUpBgImageType.None;
				checkInvalidBGUpUI();
				ChangeTitleAndWarning();
			}
		}
		/// <summary>
		/// Color has its own handler here even though the loader shows a stored Color through the
		/// pattern radio.
		/// </summary>
		private void RadioButton_BGUpColor_Checked(object sender, RoutedEventArgs e) {
			theme.UpBgType = eUpBgImageType.Color;
			checkInvalidBGUpUI();
			ChangeTitleAndWarning();
		}
		private void RadioButton_BGUpPatternImage_Checked(object sender, RoutedEventArgs e) {
			theme.UpBgType = eUpBgImageType.Pattern;
			checkInvalidBGUpUI();
			ChangeTitleAndWarning();
		}
		private void RadioButton_BGUpOriginalImage_Checked(object sender, RoutedEventArgs e) {
			theme.UpBgType = eUpBgImageType.Wallpaper;
			checkInvalidBGUpUI();
			ChangeTitleAndWarning();
		}

		/// <summary>
		/// Validates a panorama-size wallpaper TGA against the UpBgImage_Slide type, with the same
		/// error and default-name rules as the icon images, and on success checks the wallpaper
		/// (original image) radio.
		/// </summary>
		private void SetUpBgPanoramaSizeImageFilePath(string filePath) {
			Common.TgaCheckerResult ret = Common.TgaChecker.check(filePath, Common.TgaType.UpBgImage_Slide);
			if (ret.isFailure()) {
				MessageBox.Show(this, Properties.Resources.Dialog_Err_Format_Long, Properties.Resources.Dialog_Err_Header);
			}
			else if (defaultTgaFileNameList.Contains(Path.GetFileName(filePath))) {
				MessageBox.Show(this, Properties.Resources.Dialog_Err_ConflictDefaultImage_Long, Properties.Resources.Dialog_Err_Header);
			}
			else {
				textBox_UpBGPanoramaSizeImageFilePath.Text = filePath;
				theme.UpBgPanoramaSizeImageName = filePath;
				radioButton_BGUpOriginalImage.IsChecked = true;
				ChangeTitleAndWarning();
			}
		}
		private void Button_UpBgPanopramaSizeImage_Click(object sender, RoutedEventArgs e) {
			string filePath = Mo.Common.SelectFile("Please Select TGA File", "*.tga");
			if (filePath != null) {
				SetUpBgPanoramaSizeImageFilePath(filePath);
			}
		}

		private void UpBGPanoramaSizeImageFilePath_PreviewDragOver(object sender, DragEventArgs e) {
			e.Handled = true;
		}

		/// <summary>
		/// Uses the same first-file, exact ".tga" drop rule as the icon image boxes.
		/// </summary>
		private void UpBGPanoramaSizeImageFilePath_Drop(object sender, DragEventArgs e) {
			string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
			if (files != null) {
				string file = files[0];
				if (Path.GetExtension(file) == ".tga") {
					SetUpBgPanoramaSizeImageFilePath(file);
				}
			}
		}
		/// <summary>
		/// Fixed-size wallpaper counterpart, checked against UpBgImage_Fixed and stored into
		/// UpBgFixSizeImageName; success also checks the wallpaper radio.
		/// </summary>
		private void SetUpBgFixSizeImageFilePath(string filePath) {
			Common.TgaCheckerResult ret = Common.TgaChecker.check(filePath, Common.TgaType.UpBgImage_Fixed);
			if (ret.isFailure()) {
				MessageBox.Show(this, Properties.Resources.Dialog_Err_Format_Long, Properties.Resources.Dialog_Err_Header);
			}
			else if (defaultTgaFileNameList.Contains(Path.GetFileName(filePath))) {
				MessageBox.Show(this, Properties.Resources.Dialog_Err_ConflictDefaultImage_Long, Properties.Resources.Dialog_Err_Header);
			}
			else {
				textBox_UpBGFixSizeImageFilePath.Text = filePath;
				theme.UpBgFixSizeImageName = filePath;
				radioButton_BGUpOriginalImage.IsChecked = true;
				ChangeTitleAndWarning();
			}
		}

		private void Button_UpBgFixSizeImage_Click(object sender, RoutedEventArgs e) {
			string filePath = Mo.Common.SelectFile("Please Select TGA File", "*.tga");
			if (filePath != null) {
				SetUpBgFixSizeImageFilePath(filePath);
			}
		}

		private void UpBGFixSizeImageFilePath_PreviewDragOver(object sender, DragEventArgs e) {
			e.Handled = true;
		}

		private void UpBGFixSizeImageFilePath_Drop(object sender, DragEventArgs e) {
			string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
			if (files != null) {
				string file = files[0];
				if (Path.GetExtension(file) == ".tga") {
					SetUpBgFixSizeImageFilePath(file);
				}
			}
		}


		/// <summary>
		/// Picker for the upper-background pattern color, following the icon-base picker flow with
		/// the colorSelector_UpBG field.
		/// </summary>
		private void Rectangle_MouseDown_11(object sender, MouseButtonEventArgs e) {
			if (colorSelector_UpBG == null || !colorSelector_UpBG.IsVisible) {
				colorSelector_UpBG = new ColorSetSelectorPrototype();
				colorSelector_UpBG.Owner = this;
				colorSelector_UpBG.Title = Properties.Resources.ColorSet_Name + " - " + Properties.Resources.BGUp_Name;
				colorSelector_UpBG.templateColors = templateColors;
				colorSelector_UpBG.origColor = theme.UpBgPatternColor;
				colorSelector_UpBG.Top = Properties.Settings.Default.ColorSetWindowY;
				colorSelector_UpBG.Left = Properties.Settings.Default.ColorSetWindowX;

				colorSelector_UpBG.Closed += BannerBgPatternColorSelector_Closed;
				colorSelector_UpBG.Show();
				
			}
		}
		/// <summary>
		/// A changed pattern color runs setTheme and then selects the pattern radio.
		/// </summary>
		private void BannerBgPatternColorSelector_Closed(object sender, EventArgs e) {
			if (colorSelector_UpBG.isChanged) {
				theme.UpBgPatternColor = colorSelector_UpBG.outputColor;
				SetBannerBgPatternColorViewer();

				if (theme.IsChanged()) {
					setTheme();
					radioButton_BGUpPatternImage.IsChecked = true;
				}
			}
			colorSelector_UpBG.Closed -= BannerBgPatternColorSelector_Closed;
		}
		/// <summary>
		/// Same swatch, name and RGB display as the icon-base viewers, for UpBgPatternColor.
		/// </summary>
		private void SetBannerBgPatternColorViewer() {
			rect_BannerBgPatternSelect.Fill = theme.UpBgPatternColor.MainColorBrush;
			label_BannerBgPatternColorSetName.Text = Properties.Resources.Common_ColorSetName + theme.UpBgPatternColor.Name;
			label_BannerBgPatternColorRGB.Text = Properties.Resources.Common_ColorRGB + " R:" + theme.UpBgPatternColor.MainColor.R + " G:" + theme.UpBgPatternColor.MainColor.G + " B:" + theme.UpBgPatternColor.MainColor.B;
		}


		/// <summary>
		/// Both pattern images are checked against the same UpBgImage_Small type; they differ only
		/// in the text box and theme field they fill. Success selects the pattern radio.
		/// </summary>
		private void SetBannerBgImage1FilePath(string filePath) {
			Common.TgaCheckerResult ret = Common.TgaChecker.check(filePath, Common.TgaType.UpBgImage_Small);
			if (ret.isFailure()) {
				MessageBox.Show(this, Properties.Resources.Dialog_Err_Format_Long, Properties.Resources.Dialog_Err_Header);
			}
			else if (defaultTgaFileNameList.Contains(Path.GetFileName(filePath))) {
				MessageBox.Show(this, Properties.Resources.Dialog_Err_ConflictDefaultImage_Long, Properties.Resources.Dialog_Err_Header);
			}
			else {
				textBox_BannerBgImage1FilePath.Text = filePath;
				theme.UpBgPatternImageName1 = filePath;
				radioButton_BGUpPatternImage.IsChecked = true;
				ChangeTitleAndWarning();
			}
		}
		private void SetBannerBgImage2FilePath(string filePath) {
			Common.TgaCheckerResult ret = Common.TgaChecker.check(filePath, Common.TgaType.UpBgImage_Small);
			if (ret.isFailure()) {
				MessageBox.Show(this, Properties.Resources.Dialog_Err_Format_Long, Properties.Resources.Dialog_Err_Header);
			}
			else if (defaultTgaFileNameList.Contains(Path.GetFileName(filePath))) {
				MessageBox.Show(this, Properties.Resources.Dialog_Err_ConflictDefaultImage_Long, Properties.Resources.Dialog_Err_Header);
			}
			else {
				textBox_BannerBgImage2FilePath.Text = filePath;
				theme.UpBgPatternImageName2 = filePath;
				radioButton_BGUpPatternImage.IsChecked = true;
				ChangeTitleAndWarning();
			}
		}

		/// <summary>
		/// Browse buttons for pattern image 1 here and image 2 below; a null path leaves the theme
		/// unchanged.
		/// </summary>
		private void Button_Click_7(object sender, RoutedEventArgs e) {
			string filePath = Mo.Common.SelectFile("Please Select TGA File", "*.tga");
			if (filePath != null) {
				SetBannerBgImage1FilePath(filePath);
			}
		}

		private void Button_Click_8(object sender, RoutedEventArgs e) {
			string filePath = Mo.Common.SelectFile("Please Select TGA File", "*.tga");
			if (filePath != null) {
				SetBannerBgImage2FilePath(filePath);
			}
		}

		private void BannerBgImage1FilePath_PreviewDragOver(object sender, DragEventArgs e) {
			e.Handled = true;
		}

		/// <summary>
		/// Drop handlers for the two pattern image boxes use the same first-file, exact ".tga" rule
		/// as the other boxes.
		/// </summary>
		private void BannerBgImage1FilePath_Drop(object sender, DragEventArgs e) {
			string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
			if (files != null) {
				string file = files[0];
				if (Path.GetExtension(file) == ".tga") {
					SetBannerBgImage1FilePath(file);
				}
			}
		}

		private void BannerBgImage2FilePath_PreviewDragOver(object sender, DragEventArgs e) {
			e.Handled = true;
		}

		private void BannerBgImage2FilePath_Drop(object sender, DragEventArgs e) {
			string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
			if (files != null) {
				string file = files[0];
				if (Path.GetExtension(file) == ".tga") {
					SetBannerBgImage2FilePath(file);
				}
			}
		}
	}
}
