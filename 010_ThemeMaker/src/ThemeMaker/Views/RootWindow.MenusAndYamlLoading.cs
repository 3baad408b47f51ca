/*
 * Handles the main window's menu, toolbar, command, drag-and-drop and keyboard events, and moves
 * theme data between the on-screen controls, the in-memory theme and its sound set, and YAML theme
 * files. Loading clears the theme, fills it from the file, pushes it into the controls with
 * SetThemeViewer, and then marks that state as saved. Saving and previewing go the other way:
 * setTheme first copies the control values back into theme and themeSound, and only then are they
 * written or previewed. Most theme commands are enabled only while tabControl_ThemeSetting is
 * visible, which is how this window marks a theme as open. After each edit, ChangeTitleAndWarning
 * refreshes the tab title and the input warnings.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Shapes;

namespace ThemeMaker.Views
{
    /// <summary>
    /// RootWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class RootWindow : Window
    {
        private void MenuItem_OpenRecent_Click(object sender, RoutedEventArgs e)
        {
            // The recent-files menu stores each path as the item's header text, so the header is
            // read back as the path to open.
            MenuItem item = sender as MenuItem;
            string filePath = Convert.ToString(item.Header);

            // A missing file only shows an error; the history list is left as it is.
            if (Util.IsExistFile(filePath))
            {
                var bResult = OpenFile(filePath);
                if (bResult)
                {
                    // The history is pushed and the menu reloaded only when OpenFile reports
                    // success, so a failed open does not move the path to the top.
                    this.PushYamlHistory(filePath);
                    ReloadYamlHistory();
                }
            }
            else
            {
                System.Windows.MessageBox.Show(this, ThemeMaker.Properties.Resources.Dialog_Err_FileNotFound + "\n" + filePath, ThemeMaker.Properties.Resources.Dialog_Err_Header);
            }
        }

        public void OpenCaptureSetting()
        {
            // A new window is created only when none exists or the previous one is no longer
            // visible; otherwise the call does nothing and the open window stays as it is.
            if (captureSetting == null || !captureSetting.IsVisible)
            {
                captureSetting = new CaptureSettingPrototype();
                // The settings window gets a reference back to this window.
                captureSetting.rootWindow = this;
                captureSetting.Show();
                captureSetting.Owner = this;
            }
        }

        private void Button_CaptureSetting_Click(object sender, RoutedEventArgs e)
        {
            OpenCaptureSetting();
        }

        private void MenuItem_Setting_Click(object sender, RoutedEventArgs e)
        {
            SettingWindow settingWindow = new SettingWindow();
            // Shown modally, so the main window is blocked until the settings window closes.
            settingWindow.ShowDialog();
        }

        private void MenuItem_OpenHelp_Click(object sender, RoutedEventArgs e)
        {
            HelpWindow helpWindow = new HelpWindow();
            helpWindow.ShowDialog();
        }

        private void MenuItem_About_Click(object sender, RoutedEventArgs e)
        {
            AboutWindow aboutWindow = new AboutWindow();
            aboutWindow.ShowDialog();
        }

        //----------
        private void CloseTheme()
        {
            //テーマ入力中であれば
            if (this.tabControl_ThemeSetting.Visibility == System.Windows.Visibility.Visible)
            {
                //更新されていて
                if (theme.IsNeedSave())
                {
                    //確認ダイアログ
                    var dialog = new Dialog3ButtonWindow();
                    // The confirmation is owned by the application's main window, so it is
                    // centered on and blocks that window.
                    dialog.Owner = System.Windows.Application.Current.MainWindow;
                    dialog.Title = ThemeMaker.Properties.Resources.Common_ProgramName;
                    dialog.TextBlock.Inlines.Add(ThemeMaker.Properties.Resources.Dialog_Quit_CheckQuit);
                    dialog.Btn0 = ThemeMaker.Properties.Resources.Dialog_Btn_Save_Yes;
                    dialog.Btn1 = ThemeMaker.Properties.Resources.Dialog_Btn_Save_No;
                    dialog.Btn2 = ThemeMaker.Properties.Resources.Dialog_Btn_Save_Cancel;
                    // ShowDialog blocks until a button is pressed; the choice is then read from
                    // Result as the text of that button.
                    dialog.ShowDialog();

                    //ダイアログ結果
                    if (dialog.Result == ThemeMaker.Properties.Resources.Dialog_Btn_Save_Yes)
                    {
                        //保存
                        this.Save();
                    }
                    else if (dialog.Result == ThemeMaker.Properties.Resources.Dialog_Btn_Save_No)
                    {
                        //処理はない
                    }
                    else
                    {
                        // Cancel, or closing the dialog without a button, leaves the theme open
                        // and skips the preview, sound and tab teardown below.
                        return;
                    }
                }
                // プレビューウィンドウが開いていたら閉じる
                if (this.previewMaker != null)
                {
                    // Runs only when previewMaker exists; closing happens for every close, whether
                    // or not the theme needed saving.
                    this.previewMaker.ClosePreview();
                }
                StopSound();
                // Collapsing the tab is what the CanExecute handlers treat as "no theme open", so
                // Save, Save As, Close, export and preview become disabled.
                this.tabControl_ThemeSetting.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        //--- テーマ設定用 -----------------------------------------
        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Save is reached only while a theme is open, because the matching CanExecute handler
            // below disables the command otherwise.
            this.Save();
        }

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled exactly when the theme tab is visible, meaning a theme is open.
            if (this.tabControl_ThemeSetting.Visibility != System.Windows.Visibility.Visible)
            {
                e.CanExecute = false;
            }
            else
            {
                e.CanExecute = true;
            }
        }

        private void CommandBinding_SaveAs_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.SaveAs();
        }

        private void CommandBinding_SaveAs_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same rule as Save: Save As needs an open theme.
            if (this.tabControl_ThemeSetting.Visibility != System.Windows.Visibility.Visible)
            {
                e.CanExecute = false;
            }
            else
            {
                e.CanExecute = true;
            }
        }

        private void CommandBinding_New_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.CreateFile();
        }

        private void CommandBinding_New_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // New is always enabled, including while a theme is already open.
            e.CanExecute = true;
        }

        private void CommandBinding_Open_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.Open();
        }

        private void CommandBinding_Open_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Open is always enabled.
            e.CanExecute = true;
        }

        private void CommandBinding_Close_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Close goes through CloseTheme, so unsaved changes trigger the Save/No/Cancel prompt.
            this.CloseTheme();
        }

        private void CommandBinding_Close_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (this.tabControl_ThemeSetting.Visibility != System.Windows.Visibility.Visible)
            {
                e.CanExecute = false;
            }
            else
            {
                e.CanExecute = true;
            }
        }

        private void CommandBinding_BinaryExport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            SaveBinaryData();
        }

        private void CommandBinding_BinaryExport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The null check covers calls made before the tab control exists; export needs an open
            // theme.
            if ((this.tabControl_ThemeSetting == null) || (this.tabControl_ThemeSetting.Visibility != System.Windows.Visibility.Visible))
            {
                e.CanExecute = false;
            }
            else
            {
                e.CanExecute = true;
            }
        }

        private void CommandBinding_StartPreview_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            StartPreview();
        }

        private void CommandBinding_StartPreview_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Preview is enabled under the same rule as binary export.
            if ((this.tabControl_ThemeSetting == null) || (this.tabControl_ThemeSetting.Visibility != System.Windows.Visibility.Visible))
            {
                e.CanExecute = false;
            }
            else
            {
                e.CanExecute = true;
            }
        }

        private void CommandBinding_StartCapture_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.prototypeWindow.StartCapture();
        }

        private void CommandBinding_StartCapture_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Both empty branches leave CanExecute at its default of false, so capture is enabled
            // only when a theme is open and prototypeWindow exists and is visible.
            if ((this.tabControl_ThemeSetting == null) || (this.tabControl_ThemeSetting.Visibility != System.Windows.Visibility.Visible))
            {
            }
            else
            {
                if ((this.prototypeWindow == null) || !this.prototypeWindow.IsVisible)
                {
                }
                else
                {
                    e.CanExecute = true;
                }
            }
        }

        private void Window_PreviewDragOver(object sender, DragEventArgs e)
        {

        }

        private void Window_Drop(object sender, DragEventArgs e)
        {
            // Other data formats give null and the drop is ignored.
            string[] filePath = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (filePath != null)
            {
                // Only the first dropped file is looked at; any further files are ignored.
                string dragFile = filePath[0];
                // The extension is compared with == and is therefore case-sensitive.
                if (System.IO.Path.GetExtension(dragFile) == App.THEME_EXT_NAME)
                {
                    var bResult = OpenFile(dragFile);
                    if (bResult)
                    {
                        // Unlike the recent-files menu, a dropped file updates the history without
                        // calling ReloadYamlHistory here.
                        this.PushYamlHistory(dragFile);
                    }
                }
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F5 calls StartPreview directly, without the open-theme check that the StartPreview
            // command uses.
            if (e.Key == Key.F5)
            {
                StartPreview();
            }
        }

        

        private void SetDownBGRandomParaparaImageFilePath(string filePath)
        {
            // The file is checked as a random flip-animation background image before anything is
            // stored; on failure nothing changes.
            var result = Common.TgaChecker.check(filePath, Common.TgaType.DownBgImage_Parapara);

            if (result.isFailure())
            {
                System.Windows.MessageBox.Show(
                    this, ThemeMaker.Properties.Resources.Dialog_Err_Format_Long, ThemeMaker.Properties.Resources.Dialog_Err_Header);
            }
            else if (this.defaultTgaFileNameList.Contains(System.IO.Path.GetFileName(filePath)))
            {
                // A file whose name matches one of the default TGA names is refused even if its
                // format passes; only the file name is compared, not the folder.
                System.Windows.MessageBox.Show(
                    this, ThemeMaker.Properties.Resources.Dialog_Err_ConflictDefaultImage_Long, ThemeMaker.Properties.Resources.Dialog_Err_Header);
            }
            else
            {
                // On success the text box, the theme and the radio button are all updated so they
                // stay in step, and the title and warnings are refreshed.
                this.textBox_DownBGRandomParaparaImageFilePath.Text = filePath;
                this.theme.DownBgRandomParaparaImageName = filePath;
                // Choosing an image also selects the lower-background "use" option.
                this.radioButton_BGDownUse.IsChecked = true;
                this.ChangeTitleAndWarning();
            }
        }

        private void Button_DownBgRandomParaparaImage_Click(object sender, RoutedEventArgs e)
        {
            var filePath = Mo.Common.SelectFile("Please Select TGA File", "*.tga");

            // A null result means no file was chosen, and nothing changes.
            if (filePath != null)
            {
                this.SetDownBGRandomParaparaImageFilePath(filePath);
            }
        }

        private void DownBGRandomParaparaImageFilePath_PreviewDragOver(object sender, DragEventArgs e)
        {
            // Marking the preview event handled keeps the TextBox's built-in drag handling from
            // rejecting file drops, so the Drop handler below is raised.
            e.Handled = true;
        }

        private void DownBGRandomParaparaImageFilePath_Drop(object sender, DragEventArgs e)
        {
            string[] filePath = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (filePath != null)
            {
                string dragFile = filePath[0];
                // Only a lowercase ".tga" extension is accepted here; other names are dropped
                // silently before any format check.
                if (System.IO.Path.GetExtension(dragFile) == ".tga")
                {
                    this.SetDownBGRandomParaparaImageFilePath(dragFile);
                }
            }
        }

        private void textBox_DownBGRandomParaparaImageFilePath_LostFocus(object sender, RoutedEventArgs e)
        {
            // Text typed by hand is stored as is, without the TGA format and name-conflict checks
            // that the chooser and drop paths run; the warning checks after it report problems
            // instead.
            this.theme.DownBgRandomParaparaImageName = this.textBox_DownBGRandomParaparaImageFilePath.Text;
            this.ChangeTitleAndWarning();
        }

        public void ChangeTitleAndWarning()
        {
            // The title is updated first, then each warning check runs in turn on the current
            // theme values.
            ChangeTitle();
            CheckInfoInputText();
            CheckConflictDefaultTGAFileName();
            CheckConflictTGAFileName();
            CheckExistTGAFileName();
            CheckFormatTGAFileName();
        }

        public void ChangeTitle()
        {
            // An empty FilePath means the theme was never saved; the tab then shows the no-name
            // text. For "C:\a.yaml" with unsaved edits, the header becomes "* C:\a.yaml".
            if (this.theme.FilePath != "")
            {
                if (theme.IsNeedSave())
                {
                    this.tabItem_Theme_1.Header = "* " + this.theme.FilePath;
                }
                else
                {
                    // The null fallback keeps the header a string if FilePath is null, since null
                    // is not equal to "" and passes the first test.
                    this.tabItem_Theme_1.Header = this.theme.FilePath ?? "";
                }
            }
            else
            {
                this.tabItem_Theme_1.Header = ThemeMaker.Properties.Resources.Theme_NoName;
            }
        }

        public void SetThemeViewer()
        {
            // Info, design and sound controls are filled from theme and themeSound, then the
            // design checks and the must-input marks are refreshed from those values.
            SetThemeViewer_Info();
            SetThemeViewer_Design();
            SetThemeViewer_Sound();

            this.checkInvalid_Design();
            this.SetMustInputCategoryMark();
        }

        private void CloseAllSetting()
        {
            // Hides every setting panel; the six sound grids are collapsed here directly.
            CloseAllSetting_Info();

            CloseAllSetting_Design();

            this.Grid_SoundBGM.Visibility = System.Windows.Visibility.Collapsed;
            this.Grid_SoundIconSE.Visibility = System.Windows.Visibility.Collapsed;
            this.Grid_SoundButtonSE.Visibility = System.Windows.Visibility.Collapsed;
            this.Grid_SoundScroll.Visibility = System.Windows.Visibility.Collapsed;
            this.Grid_SoundAnim.Visibility = System.Windows.Visibility.Collapsed;
            this.Grid_SoundWakeup.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void setTheme()
        {
            // Copies the control values into theme and themeSound; checkTgaUpdated runs between
            // the info and design steps.
            SetTheme_Info();
            checkTgaUpdated();
            SetTheme_Design();
            SetTheme_Sound();

            // IsChecked is a nullable bool, so == true treats null like false. If any of the ten
            // sound radio buttons is checked, sePackageType becomes Use; if none is, it becomes
            // None.
            if (this.radioButton_SoundBgm.IsChecked == true ||
                this.radioButton_IconSelect.IsChecked == true ||
                this.radioButton_IconDecide.IsChecked == true ||
                this.radioButton_BtnOk.IsChecked == true ||
                this.radioButton_BtnCancel.IsChecked == true ||
                this.radioButton_Scroll.IsChecked == true ||
                this.radioButton_BtnAnim1.IsChecked == true ||
                this.radioButton_BtnAnim2.IsChecked == true ||
                this.radioButton_BtnAnim3.IsChecked == true ||
                this.radioButton_Wakeup.IsChecked == true)
            {
                this.theme.sePackageType = eCommonType.Use;
            }
            else
            {
                this.theme.sePackageType = eCommonType.None;
            }

            // Refreshes the title and warnings once the theme holds the control values.
            ChangeTitleAndWarning();
        }

        private void listBox_Menu_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A negative Delta is the wheel turned toward the user, which scrolls the menu down.
            // Each event moves one line, whatever the size of Delta.
            if (e.Delta < 0)
            {
                scrollViewer1.LineDown();
            }
            else
            {
                scrollViewer1.LineUp();
            }
        }


        //----------
        public void ClearTheme(string fileName)
        {
            // Resets the theme to its cleared state, applies the template colors as defaults, and
            // records the new file name. Sound data is cleared too.
            this.theme.clear();
            this.theme.SetDefaultColor(ref this.templateColors);
            this.theme.FilePath = fileName;
            this.themeSound.clear();
        }

        public void SaveTheme()
        {
            // Pulls the latest control values into the theme first, so what is written matches
            // what is on screen.
            setTheme();

            String yamlDirectoryPath = "";

            try
            {
                ThemeWriter yamlWriter = new ThemeWriter();
                yamlWriter.setThemeInfo(yamlDirectoryPath, this.theme, this.themeSound);
                yamlWriter.createYamlData();
                // The save point is fixed only after the write; after a failed write the title
                // keeps its "* " and IsNeedSave still reports true.
                this.theme.SetSaveFix();
            }
            catch (System.UnauthorizedAccessException e)
            {
                // Each caught file or path error is shown in a message box and the save stops;
                // exception types not listed here are not caught.
                System.Windows.MessageBox.Show(this, e.Message, ThemeMaker.Properties.Resources.Dialog_Err_Header);
            }
            catch (System.ArgumentException e)
            {
                System.Windows.MessageBox.Show(this, e.Message, ThemeMaker.Properties.Resources.Dialog_Err_Header);
            }
            catch (System.IO.DirectoryNotFoundException e)
            {
                System.Windows.MessageBox.Show(this, e.Message, ThemeMaker.Properties.Resources.Dialog_Err_Header);
            }
            catch (System.IO.PathTooLongException e)
            {
                System.Windows.MessageBox.Show(this, e.Message, ThemeMaker.Properties.Resources.Dialog_Err_Header);
            }
            catch (System.IO.IOException e)
            {
                System.Windows.MessageBox.Show(this, e.Message, ThemeMaker.Properties.Resources.Dialog_Err_Header);
            }
            catch (System.Security.SecurityException e)
            {
                System.Windows.MessageBox.Show(this, e.Message, ThemeMaker.Properties.Resources.Dialog_Err_Header);
            }
        }

        public bool LoadYamlFile(string fileName)
        {
            // Writes the path to the console as a trace.
            System.Console.Write("LoadYamlFile : " + fileName);

            // とりあえずクリアして
            this.theme.clear();
            // 圧縮テクスチャフォーマットを含めたデフォルト値を設定する。
            this.theme.SetDefaultColor(ref this.templateColors);
            // The sound controls are reset along with the theme data, so nothing from the previous
            // theme stays on screen.
            this.resetSoundGui();

            // 画像ファイルや音声ファイルの相対パスを補正するために必要。
            var yamlDirectoryName = System.IO.Path.GetDirectoryName(fileName) + "\\";

            // FilePath is set early so the title shows this file once loading finishes.
            this.theme.FilePath = fileName;

            var themeReader = new ThemeReader(fileName);
            // YAMLの情報でデフォ値を上書き
            this.theme.Version = themeReader.getUint("Version");
            this.theme.FormatVersion = themeReader.getUint("FormatVersion");

            // A file with a format version newer than this tool can read is refused and false is
            // returned; a version equal to the maximum is still accepted.
            if (this.theme.FormatVersion > App.READABLE_FORMAT_VERSION_MAX)
            {
                System.Windows.MessageBox.Show(this, ThemeMaker.Properties.Resources.Dialog_Err_OldToolVersion, ThemeMaker.Properties.Resources.Dialog_Err_Header);
                return false;
            }

            // まず V1 のテーマを読み取る。
            LoadYamlFileVersion1(themeReader, yamlDirectoryName);

            // フォーマットバージョンが 1 を超えていれば、次は V2 のテーマを読み取る。
            if (this.theme.FormatVersion > 1)
            {
                // Format 1 keys are always read; version 2 reading is added on top only for files
                // whose format version is greater than 1.
                this.LoadYamlFileVersion2(themeReader, yamlDirectoryName);
            }

            // ロードしたことをマーク
            this.theme.SetLoaded();

            // After loading, Version and FormatVersion are replaced by this tool's values, so a
            // later save writes the current format, not the file's.
            this.theme.Version = App.VERSION;
            this.theme.FormatVersion = App.READABLE_FORMAT_VERSION_MAX;

            // The controls are filled before SetSaveFix, so the loaded state is the save point and
            // the title shows no "* ".
            SetThemeViewer();

            this.theme.SetSaveFix();

            ChangeTitleAndWarning();

            return true;
        }

        private bool LoadYamlFileVersion1(ThemeReader yamlReader, string yamlDirectoryName)
        {
            // Each image path is read through LoadYamlFilePath, which resolves it against the YAML
            // folder and leaves the default in place when the key is missing.
            LoadYamlFilePath(yamlReader, yamlDirectoryName, "IconImageName", Theme.eFilePathType.IconImage);
            this.theme.CompanyName = yamlReader.getStr("CompanyName");
            this.theme.CodeName = yamlReader.getStr("CodeName");
            this.theme.ReportDate = yamlReader.getStr("ReportDate");

            //Design
            for (int i = 0; i < this.theme.availableScale.Length; ++i)
            {
                // Keys are AvailableScale1, AvailableScale2 and so on, one per entry of
                // availableScale; any nonzero value counts as true, so 0 gives false and 1 or 2
                // give true.
                bool b = (yamlReader.getUint("AvailableScale" + (i + 1)) != 0);
                this.theme.availableScale[i] = b;
            }


            //上部背景画像
            // 大きさ・動き
            this.theme.UpBgType = (eUpBgImageType)(int)yamlReader.getUint("UpBgType");
            // Enum fields are stored as unsigned numbers and cast through int to the enum type.
            this.theme.UpBgMoveType = (eBgMoveType)(int)yamlReader.getUint("UpBgMoveType");
            this.theme.UpBgImageSizeType = (eBgImageSizeType)(int)yamlReader.getUint("UpBgImageSizeType");

            // 背景画像パス
            LoadYamlFilePath(yamlReader, yamlDirectoryName, "UpBgSlideFixImageName", Theme.eFilePathType.UpBgFixSize);
            LoadYamlFilePath(yamlReader, yamlDirectoryName, "UpBgSlidePanoramaImageName", Theme.eFilePathType.UpBgPanoramaSize);
            //背景パターン画像
            LoadYamlFilePath(yamlReader, yamlDirectoryName, "UpBgPatternImageName1", Theme.eFilePathType.UpBgPattern1);
            LoadYamlFilePath(yamlReader, yamlDirectoryName, "UpBgPatternImageName2", Theme.eFilePathType.UpBgPattern2);

            // A template color is present only if its "_Name" key exists; it is then read under
            // the base key. Without it, the default from SetDefaultColor stays.
            if (yamlReader.checkKey("UpBgPatternColor_Name"))
            {
                this.theme.UpBgPatternColor = yamlReader.getTemplateColor("UpBgPatternColor");
            }

            if (yamlReader.checkKey("UpBgAlphaType"))
            {
                // Each alpha type and its value are read as a pair, and only when the type key is
                // present; the value is read as a signed int.
                this.theme.BannerBgAlphaType = (eBannerAlphaType)(int)yamlReader.getUint("UpBgAlphaType");
                this.theme.BannerBgAlphaVal = yamlReader.getInt("UpBgAlphaVal");
            }

            if (yamlReader.checkKey("UpBgGradAlphaType"))
            {
                this.theme.BannerBgGradAlphaType = (eBannerAlphaType)(int)yamlReader.getUint("UpBgGradAlphaType");
                this.theme.BannerBgGradAlphaVal = yamlReader.getInt("UpBgGradAlphaVal");
            }

            if (yamlReader.checkKey("UpBgAlpha2Type"))
            {
                this.theme.BannerBgAlpha2Type = (eBannerAlphaType)(int)yamlReader.getUint("UpBgAlpha2Type");
                this.theme.BannerBgAlpha2Val = yamlReader.getInt("UpBgAlpha2Val");
            }

            if (yamlReader.checkKey("UpBgPatternImage2Enable"))
            {
                this.theme.BannerBgUse2PatternImage = (eCommonType)(int)yamlReader.getUint("UpBgPatternImage2Enable");
            }

            // This key is read without a presence check, unlike the guarded ones around it.
            this.theme.UpBgSlidePanoramaMoveType = (eBgMoveType)(int)yamlReader.getUint("UpBgSlidePanoramaMoveType");
            if (yamlReader.checkKey("UpBgPatternUseImage"))
            {
                this.theme.UpBgPatternUseImage = (eCommonType)(int)yamlReader.getUint("UpBgPatternUseImage");
            }


            //下部背景画像
            if (yamlReader.checkKey("DownBgType"))
            {
                // DownBgType is optional; if it is absent the cleared default stays.
                this.theme.DownBgType = (eDownBgImageType)(int)yamlReader.getUint("DownBgType");
            }
            this.theme.DownBgMoveType = (eBgMoveType)(int)yamlReader.getUint("DownBgMoveType");
            this.theme.DownBgImageSizeType = (eBgImageSizeType)(int)yamlReader.getUint("DownBgImageSizeType");
            LoadYamlFilePath(yamlReader, yamlDirectoryName, "DownBgSlideFixImageName", Theme.eFilePathType.DownBgFixSize);
            LoadYamlFilePath(yamlReader, yamlDirectoryName, "DownBgSlidePanoramaImageName", Theme.eFilePathType.DownBgPanoramaSize);
            // Four lower-background images are read; each missing key keeps its cleared value.
            LoadYamlFilePath(yamlReader, yamlDirectoryName, "DownBgSlideParaparaImageName", Theme.eFilePathType.DownBgParaparaSize);
            LoadYamlFilePath(yamlReader, yamlDirectoryName, "DownBgRandomParaparaImageName", Theme.eFilePathType.DownBgRandomParapara);

            if (yamlReader.checkKey("DownBgColorBg_Name"))
            {
                this.theme.DownBgColor = yamlReader.getTemplateColor("DownBgColorBg");
            }

            //アイコン帯画像
            if (yamlReader.checkKey("DownBgColorPlate_Name"))
            {
                this.theme.IconPlateColor = yamlReader.getTemplateColor("DownBgColorPlate");
            }

            this.theme.DownBgSlidePanoramaMoveType = (eBgMoveType)(int)yamlReader.getUint("DownBgSlidePanoramaMoveType");

            //下部背景・カーソル画像
            this.theme.CursorType = (eCommonType)(int)yamlReader.getUint("CursorType");
            // The cursor color is read without a "_Name" check, unlike the upper and lower
            // background colors.
            this.theme.CursorColor = yamlReader.getTemplateColor("CursorColor");

            //下部背景・フォルダ
            this.theme.FolderType = (eFolderType)(int)yamlReader.getUint("FolderType");
            this.theme.FolderPatternType = (eFolderPatternType)(int)yamlReader.getUint("FolderPatternType");
            this.theme.FolderColor = yamlReader.getTemplateColor("FolderColor");
            LoadYamlFilePath(yamlReader, yamlDirectoryName, "FolderCloseImage", Theme.eFilePathType.FolderClose);
            LoadYamlFilePath(yamlReader, yamlDirectoryName, "FolderOpenImage", Theme.eFilePathType.FolderOpen);
            this.theme.FolderImageColor = yamlReader.getTemplateColor("FolderImageColor");

            //下部背景・アイコン台画像
            this.theme.IconBaseType = (eIconBaseType)(int)yamlReader.getUint("IconBaseType");
            this.theme.IconBaseColor = yamlReader.getTemplateColor("IconBaseColor");
            LoadYamlFilePath(yamlReader, yamlDirectoryName, "IconBaseImage_Big", Theme.eFilePathType.IconBaseNormal);
            LoadYamlFilePath(yamlReader, yamlDirectoryName, "IconBaseImage_Small", Theme.eFilePathType.IconBaseSmall);
            this.theme.IconBaseInFolderColor = yamlReader.getTemplateColor("IconBaseInFolderColor");

            //下部背景・スクロールボタン
            this.theme.LRButtonType = (eCommonType)(int)yamlReader.getUint("LRButtonType");
            this.theme.LRButtonBaseColor = yamlReader.getTemplateColor("LRButtonBaseColor");
            this.theme.LRButtonArrowColor = yamlReader.getTemplateColor("LRButtonArrowColor");

            //下部背景・フォルダのプレート
            this.theme.FolderPlateType = (eCommonType)(int)yamlReader.getUint("FolderPlateType");
            this.theme.FolderPlateNormalColor = yamlReader.getTemplateColor("FolderPlateNormalColor");
            // The file key FolderBackBtnColor is stored in FolderPlateCloseColor.
            this.theme.FolderPlateCloseColor = yamlReader.getTemplateColor("FolderBackBtnColor");

            //下部背景・フルスクリーンボタン
            this.theme.BottomButtonType = (eCommonType)(int)yamlReader.getUint("BottomButtonType");
            // The file key BottomButtonNormalColor is stored in BottomButtonColor.
            this.theme.BottomButtonColor = yamlReader.getTemplateColor("BottomButtonNormalColor");
            this.theme.BottomButtonQuitColor = yamlReader.getTemplateColor("BottomButtonQuitColor");

            //下部背景・設定ボタン
            this.theme.SettingButtonType = (eCommonType)(int)yamlReader.getUint("SettingButtonType");
            this.theme.SettingButtonPictColor = yamlReader.getTemplateColor("SettingButtonPictColor");
            this.theme.SettingButtonBaseColor = yamlReader.getTemplateColor("SettingButtonBaseColor");

            //下部背景・タイトル吹き出し
            this.theme.TitleBalloonType = (eTitleBalloonType)(int)yamlReader.getUint("TitleBalloonType");
            this.theme.TitleBalloonColor = yamlReader.getTemplateColor("TitleBalloonColor");

            //下部背景・カメラ
            this.theme.CameraType = (eCommonType)(int)yamlReader.getUint("CameraType");
            this.theme.CameraColor = yamlReader.getTemplateColor("CameraColor");

            //テキストカラー
            this.theme.BannerTextColor = yamlReader.getTemplateColor("BannerTextColor");


            //サウンド
            //BGM
            themeSound.mData[(int)SoundTheme.SoundType.BGM] = yamlReader.getSoundContentSet("BGM", yamlDirectoryName);

            //決定カーソル
            themeSound.mData[(int)SoundTheme.SoundType.ICON_SELECT] = yamlReader.getSoundContentSet("IconSelectSE", yamlDirectoryName);
            // The key is spelled "IconDesideSE" in the file format and must stay that way to match
            // existing files.
            themeSound.mData[(int)SoundTheme.SoundType.ICON_DECIDE] = yamlReader.getSoundContentSet("IconDesideSE", yamlDirectoryName);

            //ボタン
            themeSound.mData[(int)SoundTheme.SoundType.BTN_OK] = yamlReader.getSoundContentSet("OKButtonSE", yamlDirectoryName);
            themeSound.mData[(int)SoundTheme.SoundType.BTN_CANCEL] = yamlReader.getSoundContentSet("CancelButtonSE", yamlDirectoryName);

            //スクロール
            themeSound.mData[(int)SoundTheme.SoundType.SCROLL] = yamlReader.getSoundContentSet("ScrollSE", yamlDirectoryName);

            //ボタンアニメーション
            themeSound.mData[(int)SoundTheme.SoundType.ANIM1] = yamlReader.getSoundContentSet("AnimationSE1", yamlDirectoryName);
            themeSound.mData[(int)SoundTheme.SoundType.ANIM2] = yamlReader.getSoundContentSet("AnimationSE2", yamlDirectoryName);
            themeSound.mData[(int)SoundTheme.SoundType.ANIM3] = yamlReader.getSoundContentSet("AnimationSE3", yamlDirectoryName);

            //やすみ
            themeSound.mData[(int)SoundTheme.SoundType.WAKEUP] = yamlReader.getSoundContentSet("WakeupSE", yamlDirectoryName);


            //サウンドユーザー設定
            //スクロール音を一定フレームで鳴らす。
            themeSound.mIsScrollWait = yamlReader.getBool("SoundIsScrollWait");
            //音量を変化させる
            themeSound.mIsScrollVolume = yamlReader.getBool("SoundIsScrollVolume");
            //ピッチを変化させる。
            themeSound.mIsScrollPitch = yamlReader.getBool("SoundIsScrollPitch");

            // Scroll sound wait frame, volume range and pitch range are read as unsigned numbers.
            themeSound.mScrollWaitFrame = yamlReader.getUint("SoundScrollWaitFrame");
            themeSound.mScrollVolumeMin = yamlReader.getUint("SoundScrollVolumeMin");
            themeSound.mScrollVolumeMax = yamlReader.getUint("SoundScrollVolumeMax");
            themeSound.mScrollPitchMin = yamlReader.getUint("SoundScrollPitchMin");
            themeSound.mScrollPitchMax = yamlReader.getUint("SoundScrollPitchMax");

            this.theme.DownBgSlideParaparaAnimType = (eBgParaparaAnimType)(int)yamlReader.getUint("DownBgSlideParaparaAnimType");

            this.theme.RecommendSettingType = (eCommonType)(int)yamlReader.getUint("RecommendSettingType");
            // The number of recommended rows is stored as an enum cast from the file's number.
            this.theme.RecommendRowNum = (eRecommendRowType)(int)yamlReader.getUint("RecommendRowNum");

            return true;
        }

        private bool LoadYamlFileVersion2(ThemeReader yamlReader, string yamlDirectoryName)
        {
            return true;
        }

        private bool LoadYamlFilePath(ThemeReader themeReader, string yamlDirectoryName, string key, Theme.eFilePathType filePathType)
        {
            // Returns false when the key is absent and leaves the matching theme property
            // unchanged; otherwise it returns true.
            if (themeReader.checkKey(key))
            {
                // The stored path is resolved against the YAML file's folder, which ends in a
                // backslash, so relative paths in the file point next to it.
                string filePath = Util.getAbsoluteFilePath(
                    themeReader.getStr(key), yamlDirectoryName);

                // The path type picks which theme property gets the path; a type with no case sets
                // nothing but still returns true.
                switch (filePathType)
                {
                    case Theme.eFilePathType.IconImage:
                        this.theme.IconImageName = filePath;
                        break;
                    case Theme.eFilePathType.PreviewU:
                        this.theme.PreviewImageUName = filePath;
                        break;
                    case Theme.eFilePathType.PreviewD:
                        this.theme.PreviewImageDName = filePath;
                        break;
                    case Theme.eFilePathType.UpBgFixSize:
                        this.theme.UpBgFixSizeImageName = filePath;
                        break;
                    case Theme.eFilePathType.UpBgPanoramaSize:
                        this.theme.UpBgPanoramaSizeImageName = filePath;
                        break;
                    case Theme.eFilePathType.UpBgPattern1:
                        this.theme.UpBgPatternImageName1 = filePath;
                        break;
                    case Theme.eFilePathType.UpBgPattern2:
                        this.theme.UpBgPatternImageName2 = filePath;
                        break;
                    case Theme.eFilePathType.DownBgFixSize:
                        this.theme.DownBgFixSizeImageName = filePath;
                        break;
                    case Theme.eFilePathType.DownBgPanoramaSize:
                        this.theme.DownBgPanoramaSizeImageName = filePath;
                        break;
                    case Theme.eFilePathType.DownBgParaparaSize:
                        this.theme.DownBgParaparaSizeImageName = filePath;
                        break;
                    case Theme.eFilePathType.DownBgRandomParapara:
                        this.theme.DownBgRandomParaparaImageName = filePath;
                        break;
                    case Theme.eFilePathType.FolderClose:
                        this.theme.FolderCloseImageName = filePath;
                        break;
                    case Theme.eFilePathType.FolderOpen:
                        this.theme.FolderOpenImageName = filePath;
                        break;
                    case Theme.eFilePathType.IconBaseNormal:
                        this.theme.IconBaseNormalImageName = filePath;
                        break;
                    case Theme.eFilePathType.IconBaseSmall:
                        this.theme.IconBaseSmallImageName = filePath;
                        break;
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        //プレビュー共通

        public void StartPreview_Theme()
        {
            // Control values are copied into the theme first, so the preview shows what is
            // currently on screen.
            this.setTheme();
            this.previewMaker.MakePreview(ref this.theme);
            
        }

        public bool CheckSelectedSoundFileExist(ref SoundTheme.SoundContent soundContent, ref string errStr)
        {
            // Only entries with isChange set are checked; an unchanged entry passes even if its
            // file is missing.
            if (soundContent.isChange == true &&
                Util.IsExistFile(soundContent.filePath) == false)
            {
                return false;
            }

            return true;
        }

        public bool CheckAllSelectedSoundFileExist(ref string errStr)
        {
            // Each entry is copied into sc and passed by ref; the checks read it and do not write
            // back to mData.
            SoundTheme.SoundContent sc;
            //BGM
            sc = themeSound.mData[(int)SoundTheme.SoundType.BGM];
            // Checks run in a fixed order and stop at the first missing file, so only that slot's
            // message ends up in errStr.
            if (CheckSelectedSoundFileExist(ref sc, ref errStr) == false)
            {
                // On failure errStr gets the message for this slot; when every check passes errStr
                // is left as the caller passed it.
                errStr = ThemeMaker.Properties.Resources.Dialog_Err_BGM_NoFile;
                return false;
            }

            //決定カーソル
            sc = themeSound.mData[(int)SoundTheme.SoundType.ICON_SELECT];
            if (CheckSelectedSoundFileExist(ref sc, ref errStr) == false)
            {
                errStr = ThemeMaker.Properties.Resources.Dialog_Err_IconTouchSE_Select_NoFile;
                return false;
            }
            sc = themeSound.mData[(int)SoundTheme.SoundType.ICON_DECIDE];
            if (CheckSelectedSoundFileExist(ref sc, ref errStr) == false)
            {
                errStr = ThemeMaker.Properties.Resources.Dialog_Err_IconTouchSE_Decide_NoFile;
                return false;
            }

            //ボタン
            sc = themeSound.mData[(int)SoundTheme.SoundType.BTN_OK];
            if (CheckSelectedSoundFileExist(ref sc, ref errStr) == false)
            {
                errStr = ThemeMaker.Properties.Resources.Dialog_Err_ButtonSE_OK_NoFile;
                return false;
            }
            sc = themeSound.mData[(int)SoundTheme.SoundType.BTN_CANCEL];
            if (CheckSelectedSoundFileExist(ref sc, ref errStr) == false)
            {
                errStr = ThemeMaker.Properties.Resources.Dialog_Err_ButtonSE_Cancel_NoFile;
                return false;
            }

            //スクロール
            sc = themeSound.mData[(int)SoundTheme.SoundType.SCROLL];
            if (CheckSelectedSoundFileExist(ref sc, ref errStr) == false)
            {
                errStr = ThemeMaker.Properties.Resources.Dialog_Err_ScrollSE_NoFile;
                return false;
            }

            //ボタンアニメーション
            sc = themeSound.mData[(int)SoundTheme.SoundType.ANIM1];
            if (CheckSelectedSoundFileExist(ref sc, ref errStr) == false)
            {
                errStr = ThemeMaker.Properties.Resources.Dialog_Err_AnimSE_1_NoFile;
                return false;
            }
            sc = themeSound.mData[(int)SoundTheme.SoundType.ANIM2];
            if (CheckSelectedSoundFileExist(ref sc, ref errStr) == false)
            {
                errStr = ThemeMaker.Properties.Resources.Dialog_Err_AnimSE_2_NoFile;
                return false;
            }
            sc = themeSound.mData[(int)SoundTheme.SoundType.ANIM3];
            if (CheckSelectedSoundFileExist(ref sc, ref errStr) == false)
            {
                errStr = ThemeMaker.Properties.Resources.Dialog_Err_AnimSE_3_NoFile;
                return false;
            }

            //やすみ
            sc = themeSound.mData[(int)SoundTheme.SoundType.WAKEUP];
            if (CheckSelectedSoundFileExist(ref sc, ref errStr) == false)
            {
                errStr = ThemeMaker.Properties.Resources.Dialog_Err_SleepSE_NoFile;
                return false;
            }

            // True only when every changed sound entry points to an existing file.
            return true;
        }
    }
}
