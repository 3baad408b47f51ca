/*
 * Handles the main window's life cycle and theme files. The constructor picks the UI language,
 * creates an empty theme, keeps saved window positions at zero or above, and empties the temp
 * working folders before it builds the XAML. New, open, save and close all follow one pattern.
 * While the editor tab is visible and the theme needs saving, a three-button dialog asks whether
 * to save, and a save file dialog runs first if the theme has no path yet. The editor tab is then
 * hidden while the theme is replaced and shown again afterwards. Recent files live in ten settings
 * slots, which PushYamlHistory reorders and ReloadYamlHistory copies into the menu. StartPreview
 * checks image names and TGA sizes before it starts the preview.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Windows.Media;
using System.IO;
using System.IO.Compression;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Resources;
using ThemeMaker.Properties;
using System.Media;
using LibSoundBasic;


namespace ThemeMaker.Views
{
	/// <summary>
	/// RootWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class RootWindow
	{

		//テキストボックスで選択された画像のサイズが適切かを確認する
		private bool CheckSelectedTgaFormat()
		{
			// Returns false at the first existing file that CheckCorrectTgaSize rejects, and true
			// otherwise. Only the text boxes for the currently chosen background, icon base and
			// folder modes are checked, in that order. A path that Util.IsExistFile does not
			// accept is skipped, so files that are not there never fail this check.
			string errorFileName;
			Common.TgaType tgaType;

			// The path and type are reset for each section. If the upper wallpaper size type is
			// neither Panorama nor Fix, the path stays empty and the type keeps its
			// UpBgImage_Small default.
			if (theme.UpBgType != eUpBgImageType.None)
			{
				errorFileName = "";
				tgaType = Common.TgaType.UpBgImage_Small;
				//UP壁紙
				if (theme.UpBgType == eUpBgImageType.Wallpaper)
				{
					if (theme.UpBgImageSizeType == eBgImageSizeType.Panorama)
					{
						// Each size type has its own text box and its own TgaType, so the same
						// file can pass in one mode and fail in another.
						errorFileName = textBox_UpBGPanoramaSizeImageFilePath.Text;
						tgaType = Common.TgaType.UpBgImage_Slide;
					}
					else if (theme.UpBgImageSizeType == eBgImageSizeType.Fix)
					{
						errorFileName = textBox_UpBGFixSizeImageFilePath.Text;
						tgaType = Common.TgaType.UpBgImage_Fixed;
					}
					//ファイルが存在している && 適切でない
					if (Util.IsExistFile(errorFileName) && !CheckCorrectTgaSize(errorFileName, tgaType))
					{
						return false;
					}
				}
				//Up壁紙 && 文字背景パターン
				else if (theme.UpBgType == eUpBgImageType.Pattern)
				{
					// Pattern mode checks the first banner background image against the small
					// size. The second image is checked only when BannerBgUse2PatternImage is Use.
					errorFileName = textBox_BannerBgImage1FilePath.Text;
					tgaType = Common.TgaType.UpBgImage_Small;
					if (Util.IsExistFile(errorFileName) && !CheckCorrectTgaSize(errorFileName, tgaType))
					{
						return false;
					}
					if (theme.BannerBgUse2PatternImage == eCommonType.Use)
					{
						if (Util.IsExistFile(textBox_BannerBgImage2FilePath.Text))
						{
							if (!CheckCorrectTgaSize(textBox_BannerBgImage2FilePath.Text, Common.TgaType.UpBgImage_Small))
								return false;
						}
					}
				}
			}
			//Down壁紙
			if (theme.DownBgType == eDownBgImageType.Wallpaper)
			{
				errorFileName = "";
				// UpBgType and DownBgType are independent, so this section runs whatever the upper
				// section decided. A lower size type that matches none of the three branches
				// leaves the path empty.
				tgaType = Common.TgaType.DownBgImage_Slide;

				if (theme.DownBgImageSizeType == eBgImageSizeType.Panorama)
				{
					errorFileName = textBox_DownBGImageFilePath.Text;
					tgaType = Common.TgaType.DownBgImage_Slide;
				}
				else if (theme.DownBgImageSizeType == eBgImageSizeType.Parapara)
				{
					errorFileName = textBox_DownBGParaparaSizeImageFilePath.Text;
					tgaType = Common.TgaType.DownBgImage_Parapara;
				}
				else if (theme.DownBgImageSizeType == eBgImageSizeType.Fix)
				{
					errorFileName = textBox_DownBGFixSizeImageFilePath.Text;
					tgaType = Common.TgaType.DownBgImage_Fixed;
				}

				if (Util.IsExistFile(errorFileName) && !CheckCorrectTgaSize(errorFileName, tgaType))
				{
					return false;
				}
			}

			//アイコンベース
			if (theme.IconBaseType == eIconBaseType.Image)
			{
				// The normal and small icon base images are checked on their own, against the big
				// and the small size respectively.
				if (Util.IsExistFile(textBox_IconBaseNormalImageFilePath.Text))
				{
					if (!CheckCorrectTgaSize(textBox_IconBaseNormalImageFilePath.Text, Common.TgaType.IconBaseImage_Big))
						return false;
				}
				if (Util.IsExistFile(textBox_IconBaseSmallImageFilePath.Text))
				{
					if (!CheckCorrectTgaSize(textBox_IconBaseSmallImageFilePath.Text, Common.TgaType.IconBaseImage_Small))
						return false;
				}
			}

			//フォルダ
			if (theme.FolderType == eFolderType.Image)
			{
				// The closed and open folder images each have their own expected size.
				if (Util.IsExistFile(textBox_FolderCloseImageFilePath.Text))
				{
					if (!CheckCorrectTgaSize(textBox_FolderCloseImageFilePath.Text, Common.TgaType.FolderCloseImage))
						return false;
				}
				if (Util.IsExistFile(textBox_FolderOpenImageFilePath.Text))
				{
					if (!CheckCorrectTgaSize(textBox_FolderOpenImageFilePath.Text, Common.TgaType.FolderOpenImage))
						return false;
				}
			}
			// Reached only when every existing file for the selected modes has passed its size
			// check.
			return true;
		}
		#region 変数

		/// <summary>
		/// Field initializers run before the constructor body, so TemplateColors.xml under
		/// App.tmakeRootPath is loaded before the language is chosen.
		/// </summary>
		TemplateColors templateColors = TemplateColors.Load(System.IO.Path.Combine(App.tmakeRootPath, "TemplateColors.xml"));

		/// <summary>
		/// Border colours for the three states: dark grey when enabled, light grey when disabled,
		/// and light blue for emphasis.
		/// </summary>
		System.Windows.Media.SolidColorBrush enableBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(100, 100, 100));
		System.Windows.Media.SolidColorBrush disableBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(200, 200, 200));
		System.Windows.Media.SolidColorBrush accentBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(135, 206, 235));
		/// <summary>
		/// Opacity pair: fully opaque when enabled and a quarter opacity when disabled.
		/// </summary>
		double enableOpacity = 1.0;
		double disableOpacity = 0.25;

		/// <summary>
		/// One SoundPlayer is shared by the window. mIsPlayingBgm records whether background music
		/// is playing, and StopSound is called on close.
		/// </summary>
		System.Media.SoundPlayer mSoundPlayer = new System.Media.SoundPlayer();
		bool mIsPlayingBgm = false;

		#endregion

		/// <summary>
		/// The culture is set before InitializeComponent so that resources looked up while the XAML
		/// is built use the chosen language.
		/// </summary>
		public RootWindow()
		{
			// 言語選択
			string selectedLanguage = ThemeMaker.Properties.Settings.Default.SelectedLanguage;
			// An empty setting means no language has been chosen yet. The format culture decides:
			// ja-JP stays ja-JP and anything else becomes en-US. The choice is stored in the
			// setting and written to disk by Settings.Save in Window_Closing.
			if (selectedLanguage == "")
			{
				// Region->Format
				var cultureInfo = System.Globalization.CultureInfo.CurrentCulture;
				if (cultureInfo.Name == "ja-JP")
				{
					selectedLanguage = "ja-JP";
				}
				else
				{
					selectedLanguage = "en-US";
				}
				ThemeMaker.Properties.Settings.Default.SelectedLanguage = selectedLanguage;
			}
			// Resources.Culture drives the resource string lookups. The thread's CurrentCulture
			// drives number and date formatting, and CurrentUICulture drives UI resource
			// selection.
			ThemeMaker.Properties.Resources.Culture = System.Globalization.CultureInfo.GetCultureInfo(selectedLanguage);

			var culture = System.Globalization.CultureInfo.CreateSpecificCulture(selectedLanguage);
			System.Threading.Thread.CurrentThread.CurrentCulture = culture;
			System.Threading.Thread.CurrentThread.CurrentUICulture = culture;

			// The theme and sound objects exist before InitializeComponent, so handlers raised
			// while the XAML loads can reach them. SetSaveFix is called again in Window_Loaded and
			// after every new or loaded theme.
			theme = new Theme();
			themeSound = new SoundTheme();
			theme.SetSaveFix();


			// LayoutManager fills this set through the ref parameter with the default texture file
			// names.
			defaultTgaFileNameList = new HashSet<string>();
			LayoutManager layoutManager = new LayoutManager();
			layoutManager.GetDefaultTextureList(ref defaultTgaFileNameList);

			//設定から保存された座標を読み込む
			if (ThemeMaker.Properties.Settings.Default.RootWindowX < 0)
				ThemeMaker.Properties.Settings.Default.RootWindowX = 0;
			if (ThemeMaker.Properties.Settings.Default.RootWindowY < 0)
				ThemeMaker.Properties.Settings.Default.RootWindowY = 0;
			if (ThemeMaker.Properties.Settings.Default.ColorSetWindowX < 0)
				ThemeMaker.Properties.Settings.Default.ColorSetWindowX = 0;
			if (ThemeMaker.Properties.Settings.Default.ColorSetWindowY < 0)
				ThemeMaker.Properties.Settings.Default.ColorSetWindowY = 0;
			if (ThemeMaker.Properties.Settings.Default.PreviewSetWindowX < 0)
				ThemeMaker.Properties.Settings.Default.PreviewSetWindowX = 0;
			if (ThemeMaker.Properties.Settings.Default.PreviewSetWindowY < 0)
				ThemeMaker.Properties.Settings.Default.PreviewSetWindowY = 0;
			if (ThemeMaker.Properties.Settings.Default.CaptureSetWindowX < 0)
				ThemeMaker.Properties.Settings.Default.CaptureSetWindowX = 0;
			if (ThemeMaker.Properties.Settings.Default.CaptureSetWindowY < 0)
				ThemeMaker.Properties.Settings.Default.CaptureSetWindowY = 0;
			if (ThemeMaker.Properties.Settings.Default.ExportSetWindowX < 0)
				ThemeMaker.Properties.Settings.Default.ExportSetWindowX = 0;
			if (ThemeMaker.Properties.Settings.Default.ExportSetWindowY < 0)
				ThemeMaker.Properties.Settings.Default.ExportSetWindowY = 0;
			this.Top = ThemeMaker.Properties.Settings.Default.RootWindowY;
			this.Left = ThemeMaker.Properties.Settings.Default.RootWindowX;

			// The four working folders under the system temp path are deleted with their contents
			// and recreated. Each launch therefore starts with empty folders. The concatenation
			// relies on GetTempPath ending with a directory separator.
			string tempPath = System.IO.Path.GetTempPath();
			if (Util.IsExistDirectory(tempPath + "menu_d"))
			{
				Directory.Delete(tempPath + "menu_d", true);
			}
			Directory.CreateDirectory(tempPath + "menu_d");
			if (Util.IsExistDirectory(tempPath + "menu_anim_d"))
			{
				Directory.Delete(tempPath + "menu_anim_d", true);
			}
			Directory.CreateDirectory(tempPath + "menu_anim_d");
			if (Util.IsExistDirectory(tempPath + "menu_u"))
			{
				Directory.Delete(tempPath + "menu_u", true);
			}
			Directory.CreateDirectory(tempPath + "menu_u");
			if (Util.IsExistDirectory(tempPath + "menu_anim_u"))
			{
				Directory.Delete(tempPath + "menu_anim_u", true);
			}
			Directory.CreateDirectory(tempPath + "menu_anim_u");

			// A XAML parse error or any other construction failure is shown in full in a message
			// box, and then the window is closed.
			try
			{
				InitializeComponent();
			}
			catch (System.Windows.Markup.XamlParseException xpex)
			{
				MessageBox.Show(xpex.ToString());
				Close();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString());
				Close();
			}
		}

		//ウィンドウが開いた時
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// An empty capture folder setting falls back to the user's desktop folder.
			if (ThemeMaker.Properties.Settings.Default.CaptureFolderPath == "")
			{
				ThemeMaker.Properties.Settings.Default.CaptureFolderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);
			}


			// The history menu is filled first, then the theme viewer. Next comes one
			// OpenFileDialog kept on the window, and a PreviewMaker given a back-reference so it
			// can reach this window.
			ReloadYamlHistory();
			SetThemeViewer();
			this.mOpenFileDialog = new OpenFileDialog();

			this.previewMaker = new PreviewMaker();
			this.previewMaker.rootWindow = this;
			theme.SetSaveFix();
			listBox_MenuInfo.SelectedIndex = 0;
		}

		/// <summary>
		/// Closing runs in two stages. The first stage runs only while the editor tab is visible
		/// and the theme needs saving: Yes saves and cancels the close if Save returns false, No
		/// sets the four saved flags, and Cancel stops the close. Then the capture and preview
		/// setting windows are closed and the tab is hidden. The save state is checked a second
		/// time. The preview, sound and position cleanup, and Settings.Save, run only in the else
		/// branch, when no save is needed at that point.
		/// </summary>
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Dialog3ButtonWindow dialog;
			if (tabControl_ThemeSetting.Visibility == System.Windows.Visibility.Visible)
			{
				if (theme.IsNeedSave())
				{
					dialog = new Dialog3ButtonWindow();
					dialog.Owner = Application.Current.MainWindow;
					dialog.Title = ThemeMaker.Properties.Resources.Common_ProgramName;
					dialog.TextBlock.Inlines.Add(ThemeMaker.Properties.Resources.Dialog_Quit_CheckQuit);
					dialog.Btn0 = ThemeMaker.Properties.Resources.Dialog_Btn_Save_Yes;
					dialog.Btn1 = ThemeMaker.Properties.Resources.Dialog_Btn_Save_No;
					dialog.Btn2 = ThemeMaker.Properties.Resources.Dialog_Btn_Save_Cancel;
					dialog.ShowDialog();

					if (dialog.Result == ThemeMaker.Properties.Resources.Dialog_Btn_Save_Yes)
					{
						bool wasSaveSucceeded = Save();
						//保存失敗もしくはキャンセル
						if (!wasSaveSucceeded)
						{
							e.Cancel = true;
							return;
						}
					}
					else if (dialog.Result == ThemeMaker.Properties.Resources.Dialog_Btn_Save_No)
					{
						// Setting all four flags marks the info, upper, lower and sound parts as
						// saved.
						theme.IsInfoSaved = true;
						theme.IsUpSaved = true;
						theme.IsDownSaved = true;
						theme.IsSoundSaved = true;
					}
					else
					{
						e.Cancel = true;
						return;
					}
				}
			}
			if (this.captureSetting != null)
			{
				if (this.captureSetting.IsVisible)
					this.captureSetting.Close();
			}
			if (this.prototypeWindow != null)
			{
				if (this.prototypeWindow.IsVisible)
					this.prototypeWindow.Close();
			}

			tabControl_ThemeSetting.Visibility = System.Windows.Visibility.Hidden;
			// Save returns at once without saving when the editor tab is hidden, and the tab was
			// hidden just above. The No answer here returns before the cleanup in the else branch.
			if (theme.IsNeedSave())
			{
				dialog = new Dialog3ButtonWindow();
				dialog.Owner = Application.Current.MainWindow;
				dialog.Title = ThemeMaker.Properties.Resources.Common_ProgramName;
				dialog.TextBlock.Inlines.Add(ThemeMaker.Properties.Resources.Dialog_Quit_CheckQuit);
				dialog.Btn0 = ThemeMaker.Properties.Resources.Dialog_Btn_Save_Yes;
				dialog.Btn1 = ThemeMaker.Properties.Resources.Dialog_Btn_Save_No;
				dialog.Btn2 = ThemeMaker.Properties.Resources.Dialog_Btn_Save_Cancel;
				dialog.ShowDialog();

				if (dialog.Result == ThemeMaker.Properties.Resources.Dialog_Btn_Save_Yes)
				{
					Save();
				}
				else if (dialog.Result == ThemeMaker.Properties.Resources.Dialog_Btn_Save_No)
				{
					return;
				}
				else
				{
					e.Cancel = true;
				}
			}
			else
			{
				//プレビューを終了
				if (this.previewMaker != null)
				{
					this.previewMaker.ClosePreview();
				}
				StopSound();
				//ウィンドウ情報を設定に保存する
				ThemeMaker.Properties.Settings.Default.RootWindowY = this.Top;
				ThemeMaker.Properties.Settings.Default.RootWindowX = this.Left;
				ThemeMaker.Properties.Settings.Default.Save();
			}
		}

		/// <summary>
		/// Each of the ten slots that holds a path becomes the header of its menu item and is made
		/// visible. Empty slots are left as they are and are not hidden.
		/// </summary>
		private void ReloadYamlHistory()
		{
			if (ThemeMaker.Properties.Settings.Default.YamlHistory0 != "")
			{
				MenuItem_History0.Header = ThemeMaker.Properties.Settings.Default.YamlHistory0;
				MenuItem_History0.Visibility = System.Windows.Visibility.Visible;
			}
			if (ThemeMaker.Properties.Settings.Default.YamlHistory1 != "")
			{
				MenuItem_History1.Header = ThemeMaker.Properties.Settings.Default.YamlHistory1;
				MenuItem_History1.Visibility = System.Windows.Visibility.Visible;
			}
			if (ThemeMaker.Properties.Settings.Default.YamlHistory2 != "")
			{
				MenuItem_History2.Header = ThemeMaker.Properties.Settings.Default.YamlHistory2;
				MenuItem_History2.Visibility = System.Windows.Visibility.Visible;
			}
			if (ThemeMaker.Properties.Settings.Default.YamlHistory3 != "")
			{
				MenuItem_History3.Header = ThemeMaker.Properties.Settings.Default.YamlHistory3;
				MenuItem_History3.Visibility = System.Windows.Visibility.Visible;
			}
			if (ThemeMaker.Properties.Settings.Default.YamlHistory4 != "")
			{
				MenuItem_History4.Header = ThemeMaker.Properties.Settings.Default.YamlHistory4;
				MenuItem_History4.Visibility = System.Windows.Visibility.Visible;
			}
			if (ThemeMaker.Properties.Settings.Default.YamlHistory5 != "")
			{
				MenuItem_History5.Header = ThemeMaker.Properties.Settings.Default.YamlHistory5;
				MenuItem_History5.Visibility = System.Windows.Visibility.Visible;
			}
			if (ThemeMaker.Properties.Settings.Default.YamlHistory6 != "")
			{
				MenuItem_History6.Header = ThemeMaker.Properties.Settings.Default.YamlHistory6;
				MenuItem_History6.Visibility = System.Windows.Visibility.Visible;
			}
			if (ThemeMaker.Properties.Settings.Default.YamlHistory7 != "")
			{
				MenuItem_History7.Header = ThemeMaker.Properties.Settings.Default.YamlHistory7;
				MenuItem_History7.Visibility = System.Windows.Visibility.Visible;
			}
			if (ThemeMaker.Properties.Settings.Default.YamlHistory8 != "")
			{
				MenuItem_History8.Header = ThemeMaker.Properties.Settings.Default.YamlHistory8;
				MenuItem_History8.Visibility = System.Windows.Visibility.Visible;
			}
			if (ThemeMaker.Properties.Settings.Default.YamlHistory9 != "")
			{
				MenuItem_History9.Header = ThemeMaker.Properties.Settings.Default.YamlHistory9;
				MenuItem_History9.Visibility = System.Windows.Visibility.Visible;
			}
		}

		/// <summary>
		/// pos is the slot that already holds this path, or 10 if none does. Every slot from pos
		/// down to 1 takes the value of the slot above it, and the path goes into slot 0. This
		/// moves a repeated path to the front without a duplicate. With pos 10, slot 9 is dropped.
		/// </summary>
		private void PushYamlHistory(string filePath)
		{
			int pos = 10;
			if (ThemeMaker.Properties.Settings.Default.YamlHistory0 == filePath)
				pos = 0;
			else if (ThemeMaker.Properties.Settings.Default.YamlHistory1 == filePath)
				pos = 1;
			else if (ThemeMaker.Properties.Settings.Default.YamlHistory2 == filePath)
				pos = 2;
			else if (ThemeMaker.Properties.Settings.Default.YamlHistory3 == filePath)
				pos = 3;
			else if (ThemeMaker.Properties.Settings.Default.YamlHistory4 == filePath)
				pos = 4;
			else if (ThemeMaker.Properties.Settings.Default.YamlHistory5 == filePath)
				pos = 5;
			else if (ThemeMaker.Properties.Settings.Default.YamlHistory6 == filePath)
				pos = 6;
			else if (ThemeMaker.Properties.Settings.Default.YamlHistory7 == filePath)
				pos = 7;
			else if (ThemeMaker.Properties.Settings.Default.YamlHistory8 == filePath)
				pos = 8;
			else if (ThemeMaker.Properties.Settings.Default.YamlHistory9 == filePath)
				pos = 9;


			// The copies run from slot 9 down to slot 0, so each slot reads its neighbour before
			// that neighbour is overwritten. For example, with pos 3, slot 3 takes slot 2, slot 2
			// takes slot 1, slot 1 takes slot 0, slot 0 takes the path, and slots 4 to 9 are
			// unchanged.
			if (pos >= 9)
			{
				ThemeMaker.Properties.Settings.Default.YamlHistory9 = ThemeMaker.Properties.Settings.Default.YamlHistory8;
			}
			if (pos >= 8)
			{
				ThemeMaker.Properties.Settings.Default.YamlHistory8 = ThemeMaker.Properties.Settings.Default.YamlHistory7;
			}
			if (pos >= 7)
			{
				ThemeMaker.Properties.Settings.Default.YamlHistory7 = ThemeMaker.Properties.Settings.Default.YamlHistory6;
			}
			if (pos >= 6)
			{
				ThemeMaker.Properties.Settings.Default.YamlHistory6 = ThemeMaker.Properties.Settings.Default.YamlHistory5;
			}
			if (pos >= 5)
			{
				ThemeMaker.Properties.Settings.Default.YamlHistory5 = ThemeMaker.Properties.Settings.Default.YamlHistory4;
			}
			if (pos >= 4)
			{
				ThemeMaker.Properties.Settings.Default.YamlHistory4 = ThemeMaker.Properties.Settings.Default.YamlHistory3;
			}
			if (pos >= 3)
			{
				ThemeMaker.Properties.Settings.Default.YamlHistory3 = ThemeMaker.Properties.Settings.Default.YamlHistory2;
			}
			if (pos >= 2)
			{
				ThemeMaker.Properties.Settings.Default.YamlHistory2 = ThemeMaker.Properties.Settings.Default.YamlHistory1;
			}
			if (pos >= 1)
			{
				ThemeMaker.Properties.Settings.Default.YamlHistory1 = ThemeMaker.Properties.Settings.Default.YamlHistory0;
			}
			if (pos >= 0)
			{
				ThemeMaker.Properties.Settings.Default.YamlHistory0 = filePath;
			}
			// The menu is refreshed right away. The settings are only written to disk by
			// Settings.Save when the window closes.
			this.ReloadYamlHistory();
		}

		/// <summary>
		/// 新規作成
		/// </summary>
		private bool CreateNewTheme()
		{
			// Resets the theme with an empty path, so a later Save asks for a file name. It also
			// resets the sound controls, refreshes the viewer and selects the first menu entry.
			// This method always returns true.
			this.ClearTheme("");
			this.resetSoundGui();
			SetThemeViewer();
			listBox_MenuInfo.SelectedIndex = 0;

			ChangeTitleAndWarning();

			theme.SetSaveFix();



			return true;
		}

		/// <summary>
		/// 新規作成(メソッド)
		/// </summary>
		public void CreateFile()
		{
			// While a theme is open, unsaved changes bring up the three-button dialog, and a clean
			// theme brings up a Yes/No warning instead. Either refusal returns with the current
			// theme untouched.
			if (tabControl_ThemeSetting.Visibility == System.Windows.Visibility.Visible)
			{
				if (theme.IsNeedSave())
				{
					var dialogNew = new Dialog3ButtonWindow();
					dialogNew.Owner = Application.Current.MainWindow;
					dialogNew.Title = ThemeMaker.Properties.Resources.Common_ProgramName;
					dialogNew.TextBlock.Inlines.Add(ThemeMaker.Properties.Resources.Dialog_CheckSave);
					dialogNew.Btn0 = ThemeMaker.Properties.Resources.Dialog_Btn_Save_Yes;
					dialogNew.Btn1 = ThemeMaker.Properties.Resources.Dialog_Btn_Save_No;
					dialogNew.Btn2 = ThemeMaker.Properties.Resources.Dialog_Btn_Save_Cancel;
					dialogNew.ShowDialog();

					if (dialogNew.Result == ThemeMaker.Properties.Resources.Dialog_Btn_Save_Yes)
					{
						//未保存時は名前を付けて保存
						if (theme.FilePath == "")
						{
							// With no path yet, a name is asked for first. Cancelling that dialog
							// abandons the whole new-file action. Unlike Save, this path does not
							// add the file to the history.
							var kokDialog = new SaveFileDialog();
							kokDialog.FilterIndex = 1;

							// The filter has the form "description|*extension". The suggested name
							// is the localized untitled name plus the extension, and it is blanked
							// if it holds characters not allowed in file names.
							kokDialog.Filter = ThemeMaker.Properties.Resources.Dialog_Open_Theme + "|*" + App.THEME_EXT_NAME;
							kokDialog.FileName = ThemeMaker.Properties.Resources.Theme_NoName + App.THEME_EXT_NAME;

							char[] invalidChars = System.IO.Path.GetInvalidFileNameChars();
							if (kokDialog.FileName.IndexOfAny(invalidChars) >= 0)
								kokDialog.FileName = "";

							var result = kokDialog.ShowDialog();
							if (result.GetValueOrDefault() == true)
							{
								theme.FilePath = kokDialog.FileName;
							}
							else
							{
								return;
							}
						}
						SaveTheme();
						ChangeTitleAndWarning();
						MessageBox.Show(this, ThemeMaker.Properties.Resources.Dialog_NewFile_SaveTheme, ThemeMaker.Properties.Resources.Common_ProgramName);
					}
					else if (dialogNew.Result == ThemeMaker.Properties.Resources.Dialog_Btn_Save_No)
					{
						// Choosing not to save discards the changes by marking the current theme
						// as saved before it is replaced.
						theme.SetSaveFix();
					}
					else
					{
						return;
					}
				}
				else
				{
					var result = MessageBox.Show(this, ThemeMaker.Properties.Resources.Dialog_NewFile_CheckOpen, ThemeMaker.Properties.Resources.Common_ProgramName, MessageBoxButton.YesNo, MessageBoxImage.Warning);
					if (result == MessageBoxResult.No)
					{
						return;
					}
				}

				// The tab stays hidden while CreateNewTheme runs and is shown again once it
				// returns.
				tabControl_ThemeSetting.Visibility = System.Windows.Visibility.Hidden;
			}


			bool result2 = CreateNewTheme();
			if (!result2)
				return;


			tabControl_ThemeSetting.Visibility = System.Windows.Visibility.Visible;

		}

		/// <summary>
		/// 開く(メソッド)
		/// </summary>
		public void Open()
		{
			// Uses the same save guard as CreateFile. The tab is hidden before the file dialog is
			// shown, so cancelling the file dialog leaves the editor hidden.
			OpenFileDialog dialog = new OpenFileDialog();
			if (tabControl_ThemeSetting.Visibility == System.Windows.Visibility.Visible)
			{
				if (theme.IsNeedSave())
				{
					var dialogOpen = new Dialog3ButtonWindow();
					dialogOpen.Owner = Application.Current.MainWindow;
					dialogOpen.Title = ThemeMaker.Properties.Resources.Common_ProgramName;
					dialogOpen.TextBlock.Inlines.Add(ThemeMaker.Properties.Resources.Dialog_CheckSave);
					dialogOpen.Btn0 = ThemeMaker.Properties.Resources.Dialog_Btn_Save_Yes;
					dialogOpen.Btn1 = ThemeMaker.Properties.Resources.Dialog_Btn_Save_No;
					dialogOpen.Btn2 = ThemeMaker.Properties.Resources.Dialog_Btn_Save_Cancel;
					dialogOpen.ShowDialog();

					if (dialogOpen.Result == ThemeMaker.Properties.Resources.Dialog_Btn_Save_Yes)
					{
						//未保存時は名前を付けて保存
						if (theme.FilePath == "")
						{
							var kokDialog = new SaveFileDialog();
							kokDialog.FilterIndex = 1;

							kokDialog.Filter = ThemeMaker.Properties.Resources.Dialog_Open_Theme + "|*" + App.THEME_EXT_NAME;
							kokDialog.FileName = ThemeMaker.Properties.Resources.Theme_NoName + App.THEME_EXT_NAME;

							char[] invalidChars = System.IO.Path.GetInvalidFileNameChars();
							if (kokDialog.FileName.IndexOfAny(invalidChars) >= 0)
								kokDialog.FileName = "";

							var result = kokDialog.ShowDialog();
							if (result.GetValueOrDefault() == true)
							{
								theme.FilePath = kokDialog.FileName;
							}
							else
							{
								return;
							}
						}
						SaveTheme();
						ChangeTitleAndWarning();
						MessageBox.Show(this, ThemeMaker.Properties.Resources.Dialog_OpenFile_SaveTheme, ThemeMaker.Properties.Resources.Common_ProgramName);
					}
					else if (dialogOpen.Result == ThemeMaker.Properties.Resources.Dialog_Btn_Save_No)
					{
						theme.SetSaveFix();
					}
					else
					{
						return;
					}
				}
				else
				{
					var result = MessageBox.Show(this, ThemeMaker.Properties.Resources.Dialog_OpenFile_CheckOpen2, ThemeMaker.Properties.Resources.Common_ProgramName, MessageBoxButton.YesNo, MessageBoxImage.Warning);
					if (result == MessageBoxResult.No)
					{
						return;
					}

				}

				tabControl_ThemeSetting.Visibility = System.Windows.Visibility.Hidden;
			}

			//ファイル読込
			dialog.Filter = ThemeMaker.Properties.Resources.Dialog_Open_Theme + "|*" + App.THEME_EXT_NAME;
			var result2 = dialog.ShowDialog();
			if (result2.GetValueOrDefault() == true)
			{
				// When LoadYamlFile reports an invalid file, the theme is cleared and SaveTheme is
				// called. The method then returns with the tab hidden and the history unchanged.
				bool wasValid = LoadYamlFile(dialog.FileName);
				if (wasValid == false)
				{
					this.ClearTheme("");
					this.SaveTheme();
					return;
				}

			}
			else
			{
				return;
			}

			// Only a file that loaded successfully is moved to the front of the recent list.
			PushYamlHistory(dialog.FileName);

			listBox_MenuInfo.SelectedIndex = 0;
			tabControl_ThemeSetting.Visibility = System.Windows.Visibility.Visible;
		}

		/// <summary>
		/// 保存
		/// </summary>
		public bool Save()
		{
			// Does nothing and returns true when the editor tab is hidden. It returns false only
			// when the user cancels the name dialog, and Window_Closing uses that to cancel
			// closing.
			if (tabControl_ThemeSetting.Visibility == System.Windows.Visibility.Visible)
			{
				//未保存時は名前を付けて保存
				if (theme.FilePath == "")
				{
					var dialog = new SaveFileDialog();
					dialog.FilterIndex = 1;

					dialog.Filter = ThemeMaker.Properties.Resources.Dialog_Open_Theme + "|*" + App.THEME_EXT_NAME;
					dialog.FileName = ThemeMaker.Properties.Resources.Theme_NoName + App.THEME_EXT_NAME;

					char[] invalidChars = System.IO.Path.GetInvalidFileNameChars();
					if (dialog.FileName.IndexOfAny(invalidChars) >= 0)
						dialog.FileName = "";

					var result = dialog.ShowDialog();
					if (result.GetValueOrDefault() == true)
					{
						theme.FilePath = dialog.FileName;
					}
					else
					{
						//保存はしない
						return false;
					}
				}
				SaveTheme();
				ChangeTitleAndWarning();
				PushYamlHistory(theme.FilePath);
			}
			return true;
		}

		/// <summary>
		/// 名前を付けて保存
		/// </summary>
		private void SaveAs()
		{
			// Always asks for a path. The current file name is suggested, or the untitled name
			// when there is none. Cancelling leaves theme.FilePath unchanged.
			if (tabControl_ThemeSetting.Visibility == System.Windows.Visibility.Visible)
			{
				var dialog = new SaveFileDialog();
				dialog.FilterIndex = 1;

				dialog.Filter = ThemeMaker.Properties.Resources.Dialog_Open_Theme + "|*" + App.THEME_EXT_NAME;

				if (theme.FilePath != "")
				{
					//yamlファイルはあるはず(yamlが無いと開けないため)
					dialog.FileName = System.IO.Path.GetFileName(theme.FilePath);
				}
				else
				{
					dialog.FileName = ThemeMaker.Properties.Resources.Theme_NoName + App.THEME_EXT_NAME;

					char[] invalidChars = System.IO.Path.GetInvalidFileNameChars();
					if (dialog.FileName.IndexOfAny(invalidChars) >= 0)
						dialog.FileName = "";
				}

				var result = dialog.ShowDialog();
				if (result.GetValueOrDefault() == true)
				{
					theme.FilePath = dialog.FileName;
				}
				else
				{
					return;
				}


				SaveTheme();
				ChangeTitleAndWarning();
				PushYamlHistory(dialog.FileName);
			}
		}


		/// <summary>
		/// 開く(メソッド)
		/// </summary>
		/// <returns>ファイルを開いたかどうか</returns>
		private bool OpenFile(string _filePath)
		{
			// Opens a given path without a file dialog. Unlike Open, the No answer calls
			// CreateNewTheme instead of SetSaveFix. The result of LoadYamlFile is not checked, so
			// true only means the prompts allowed the open.
			if (tabControl_ThemeSetting.Visibility == System.Windows.Visibility.Visible)
			{
				if (theme.IsNeedSave())
				{
					var dialogOpen = new Dialog3ButtonWindow();
					dialogOpen.Owner = Application.Current.MainWindow;
					dialogOpen.Title = ThemeMaker.Properties.Resources.Common_ProgramName;
					dialogOpen.TextBlock.Inlines.Add(ThemeMaker.Properties.Resources.Dialog_CheckSave);
					dialogOpen.Btn0 = ThemeMaker.Properties.Resources.Dialog_Btn_Save_Yes;
					dialogOpen.Btn1 = ThemeMaker.Properties.Resources.Dialog_Btn_Save_No;
					dialogOpen.Btn2 = ThemeMaker.Properties.Resources.Dialog_Btn_Save_Cancel;
					dialogOpen.ShowDialog();

					if (dialogOpen.Result == ThemeMaker.Properties.Resources.Dialog_Btn_Save_Yes)
					{
						//未保存時は名前を付けて保存
						if (theme.FilePath == "")
						{
							var kokDialog = new SaveFileDialog();
							kokDialog.FilterIndex = 1;

							kokDialog.Filter = ThemeMaker.Properties.Resources.Dialog_Open_Theme + "|*" + App.THEME_EXT_NAME;
							kokDialog.FileName = ThemeMaker.Properties.Resources.Theme_NoName + App.THEME_EXT_NAME;

							char[] invalidChars = System.IO.Path.GetInvalidFileNameChars();
							if (kokDialog.FileName.IndexOfAny(invalidChars) >= 0)
								kokDialog.FileName = "";

							var result = kokDialog.ShowDialog();
							if (result.GetValueOrDefault() == true)
							{
								theme.FilePath = kokDialog.FileName;
							}
							else
							{
								return false;
							}
						}
						SaveTheme();
						ChangeTitleAndWarning();
						System.Windows.MessageBox.Show(this, ThemeMaker.Properties.Resources.Dialog_OpenFile_SaveTheme, ThemeMaker.Properties.Resources.Common_ProgramName);
					}

					else if (dialogOpen.Result == ThemeMaker.Properties.Resources.Dialog_Btn_Save_No)
					{
						CreateNewTheme();
					}
					else
					{
						return false;
					}
				}
				else
				{
					var result = System.Windows.MessageBox.Show(this, ThemeMaker.Properties.Resources.Dialog_OpenFile_CheckOpen2, ThemeMaker.Properties.Resources.Common_ProgramName, MessageBoxButton.YesNo, MessageBoxImage.Warning);
					if (result == MessageBoxResult.No)
					{
						return false;
					}

				}

				tabControl_ThemeSetting.Visibility = System.Windows.Visibility.Hidden;
			}

			//ファイル読込
			LoadYamlFile(_filePath);

			listBox_MenuInfo.SelectedIndex = 0;
			tabControl_ThemeSetting.Visibility = System.Windows.Visibility.Visible;

			return true;
		}



		#region プレビュー

		/// <summary>
		/// プレビュー開始メソッド
		/// </summary>
		public void StartPreview()
		{
			// Runs only while a theme is open. Three checks run in order and the first failure
			// stops the preview: a clash with default image names, a clash among the selected
			// images, then the TGA sizes. The first two show an error message; the size check
			// returns without one here.
			if (tabControl_ThemeSetting.Visibility == System.Windows.Visibility.Visible)
			{
				if (!CheckConflictDefaultSelectedTGAFileName())
				{
					MessageBox.Show(this, ThemeMaker.Properties.Resources.Dialog_Err_ConflictDefaultImage_Long, ThemeMaker.Properties.Resources.Dialog_Err_Header);
					return;
				}
				else if (!CheckConflictSelectedTGAFileName())
				{
					MessageBox.Show(this, ThemeMaker.Properties.Resources.Dialog_Err_ConflictImage_Long, ThemeMaker.Properties.Resources.Dialog_Err_Header);
					return;
				}

				bool isAllTextBoxContainSelectedTga = CheckSelectedTgaFormat();
				if (!isAllTextBoxContainSelectedTga)
					return;


				StartPreview_Theme();

				//プレビュー設定ウィンドウがなければ作る
				if (this.prototypeWindow == null || !this.prototypeWindow.IsVisible)
				{
					this.prototypeWindow = new PreviewSettingPrototype();
					this.prototypeWindow.rootWindow = this;
					prototypeWindow.Show();
					prototypeWindow.Owner = this;
				}

				//プレビュー設定ウィンドウをリロード
				this.prototypeWindow.ReloadPreview();



			}
		}
		#endregion


		private void MenuItem_Quit_Click(object sender, RoutedEventArgs e)
		{
			// Close raises Window_Closing, so quitting from the menu goes through the same save
			// prompts and cleanup.
			Close();
		}

	}
}
