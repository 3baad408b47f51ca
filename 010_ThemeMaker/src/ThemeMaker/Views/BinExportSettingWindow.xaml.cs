/*
 * An export dialog whose caller fills binFolderPath, theme, themeSound and the two preview image
 * paths before showing it. On load it builds the output folder name from the theme's company, code
 * name and report date, and shows the previews. Export then runs the pipeline in order: replace
 * any existing folder, convert sounds, write YAML, mark the theme saved, convert to binary,
 * arrange folders, write reports, delete the sound archive and open the folder. Each failing step
 * shows its message and stops the remaining steps.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using ThemeMaker.Properties;

namespace ThemeMaker.Views {
	/// <summary>
	/// BinExportSettingWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class BinExportSettingWindow: Window {
		public string binFolderPath = "";
		private string outputFolderName = "";
		public Theme theme;
		public SoundTheme themeSound;

		public string previewImageUStr;
		public string previewImageDStr;
		private BitmapImage previewUImage;
		private BitmapImage previewDImage;

		public BinExportSettingWindow() {
			// The position is restored from settings before InitializeComponent, and
			// Window_Closing stores it back.
			Top = Settings.Default.ExportSetWindowY;
			Left = Settings.Default.ExportSetWindowX;
			InitializeComponent();
		}

		private void Window_Loaded(object sender, RoutedEventArgs e) {
			outputFolderName = theme.CompanyName + "_" + theme.CodeName + "_" + theme.ReportDate;
			textBlock_ExportFolderPath.Text = binFolderPath + "\\" + outputFolderName;

			previewUImage = new BitmapImage();
			previewDImage = new BitmapImage();
			previewUImage.BeginInit();
			// OnLoad reads the whole image during EndInit, so the file is not held open
			// afterwards.
			previewUImage.CacheOption = BitmapCacheOption.OnLoad;
			previewUImage.UriSource = new Uri(previewImageUStr);
			previewUImage.EndInit();
			previewDImage.BeginInit();
			previewDImage.CacheOption = BitmapCacheOption.OnLoad;
			previewDImage.UriSource = new Uri(previewImageDStr);
			previewDImage.EndInit();
			Image_PreviewU.Source = previewUImage;
			Image_PreviewD.Source = previewDImage;
		}

		private void Window_Closing(object sender, CancelEventArgs e) {
			//ウィンドウ位置を保存しておく
			Settings.Default.ExportSetWindowY = Top;
			Settings.Default.ExportSetWindowX = Left;
		}

		private void Button_Export_Click(object sender, RoutedEventArgs e) {
			// The export goes beside the theme file, in a subfolder named as in Window_Loaded.
			string outputFolderPath = Path.GetDirectoryName(theme.FilePath) + "\\" + outputFolderName;
			MessageBoxResult result;

			if (Directory.Exists(outputFolderPath)) {
				// OK deletes the existing folder; Cancel ends the export with nothing changed.
				result = MessageBox.Show(this, Properties.Resources.Dialog_Export_OverwriteDirectory,
					Properties.Resources.Common_ProgramName, MessageBoxButton.OKCancel, MessageBoxImage.Exclamation);
				if (result == MessageBoxResult.OK) {
					//既に同名フォルダが存在した場合は、一旦削除する
					try {
						Util.deleteDirectory(outputFolderPath);
						Thread.Sleep(1000);
					} catch (Exception e1) {
						Console.WriteLine(e1.Message);
						MessageBox.Show(this, e1.Message, Properties.Resources.Common_ProgramName);
						return;
					}
				} else if (result == MessageBoxResult.Cancel) {
					return;
				}
			}

			//Yamlファイルの一時出力フォルダ名を保存する
			Settings.Default.ExportFolderName = outputFolderName;

			//出力先フォルダ作成
			try {
				DirectoryInfo dirInfo = Directory.CreateDirectory(outputFolderPath);
			} catch (Exception ex) {
				MessageBox.Show(this, ex.Message, Properties.Resources.Common_ProgramName);
				return;
			}

			string tempPath = Path.GetTempPath();
			try {
				// BGM is converted straight into the output folder, and the other sounds into the
				// system temp folder.
				themeSound.Bgm_Convert(outputFolderPath);
				themeSound.Convert(tempPath);
			} catch (Exception ex) {
				MessageBox.Show(this, ex.Message, Properties.Resources.Common_ProgramName);
				return;
			}

			//テーマのバイナリデータ出力
			var writer = new ThemeWriter();
			writer.setThemeInfo(outputFolderPath, theme, themeSound);
			try {
				writer.createYamlData();
			} catch (Exception ex) {
				MessageBox.Show(this, ex.Message, Properties.Resources.Common_ProgramName);
				Close();
				return;
			}

			//保存後予告
			theme.SetSaveFix();

			try {
				writer.convertYaml2Bin(outputFolderPath);
			} catch (Exception ex) {
				MessageBox.Show(this, ex.Message, Properties.Resources.Common_ProgramName);
				Close();
				return;
			}

			//変換可能な~.yml~フォルダを作成し~.byml~フォルダの移動
			try {
				writer.setupYamlFolder();
			} catch (Exception ex) {
				MessageBox.Show(this, ex.Message, Properties.Resources.Common_ProgramName);
				Close();
				return;
			}

			//レポート用ファイルの作成
			try {
				// The report YAML uses a fresh ThemeWriter, while the CSV report uses the writer
				// from the earlier steps.
				ThemeWriter report = new ThemeWriter();
				report.setThemeInfo(outputFolderPath, theme, themeSound);
				report.createReportYamlData();
				writer.createReportCsvData(outputFolderName);
			} catch (Exception ex) {
				MessageBox.Show(this, ex.Message, Properties.Resources.Common_ProgramName);
				Close();
				return;
			}

			themeSound.DeleteArchive();

			try {
				// Opens the folder that contains the theme file through the shell.
				System.Diagnostics.Process.Start(Path.GetDirectoryName(theme.FilePath));
			} catch (Exception ex) {
				MessageBox.Show(this, ex.Message, Properties.Resources.Common_ProgramName);
				Close();
				return;
			}

			MessageBox.Show(this, Properties.Resources.Dialog_Export_Finish, Properties.Resources.Common_ProgramName);
			Close();
		}

		private void Button_Cancel_Click(object sender, RoutedEventArgs e) {
			Close();
		}
	}
}
