using System;
using System.Text;
using System.IO;
using System.Windows;
using System.Windows.Input;

namespace ThemeMaker.Views{
    // 音設定
    public partial class RootWindow {

        /// <summary>
        /// setTheme runs first, so every check below sees the current GUI input and not stale theme
        /// data. Each failing check shows its own dialog and returns, so at most one error appears
        /// per attempt and nothing is generated. The checks run in a fixed order: required
        /// categories, info format, image files, image conflicts, sound files, new-file state,
        /// sound data, then image format.
        /// </summary>
        public void SaveBinaryData() {
            // Each ref-taking check receives this string and fills it when it fails, and the
            // message box shows it. It is reused across the checks because the method returns on
            // the first failure.
            string message = "";
            // データを適用
            setTheme();
            // 未入力チェック
            bool result1 = CheckMustInputCategory(ref message);
            if (!result1) {
                MessageBox.Show(this, message, ThemeMaker.Properties.Resources.Dialog_Err_Header);
                return;
            }
            // Infomationのチェック
            bool result2 = CheckValidFormatInfo(ref message);
            if (!result2) {
                MessageBox.Show(this, message, ThemeMaker.Properties.Resources.Dialog_Err_Header);
                return;
            }
            // 各ボタンに割り当てたファイル存在チェック
            bool result3 = this.CheckAllSelectedTgaExist(ref message);
            if (!result3) {
                MessageBox.Show(this, message, ThemeMaker.Properties.Resources.Dialog_Err_Header);
                return;
            }
            // 通常時とアイコン時の上下画面の同一ファイル割り当てチェック
            if (!CheckConflictDefaultSelectedTGAFileName()) {
                MessageBox.Show(this, ThemeMaker.Properties.Resources.Dialog_Err_ConflictDefaultImage_Long, ThemeMaker.Properties.Resources.Dialog_Err_Header);
                return;
            }
            // デザイン用の上下画面の同一ファイル割り当てチェック
            if (!CheckConflictSelectedTGAFileName()) {
                MessageBox.Show(this, ThemeMaker.Properties.Resources.Dialog_Err_ConflictImage_Long, ThemeMaker.Properties.Resources.Dialog_Err_Header);
                return;
            }
            // サウンドファイル存在チェック
            bool result5 = this.CheckAllSelectedSoundFileExist(ref message);
            if (!result5) {
                MessageBox.Show(this, message, ThemeMaker.Properties.Resources.Dialog_Err_Header);
                return;
            }
            // 新規ファイルの場合はエラー
            if (theme.FilePath == "") {
                MessageBox.Show(this, ThemeMaker.Properties.Resources.Dialog_Err_NewFile, ThemeMaker.Properties.Resources.Dialog_Err_Header);
                return;
            }

            // 音データのチェック
            var r_check = this.themeSound.CheckData();
            if (!r_check) {
                return;
            }

            // チェック - TGAのFormat
            bool result6 = this.CheckSelectedTgaFormat();
            if (!result6) { return; }
            ////////////////////////////////////////////////////////////////
            // データ生成・保存
            ////////////////////////////////////////////////////////////////
            // テンポラリディレクトリのキャプチャファイル作成
            string captureDirectory = Path.GetTempPath();
            // This step must finish before the dialog opens, because it writes the two JPEG files
            // whose paths are handed to the dialog.
            createCapture(captureDirectory);

            // Window 表示
            string previewImageUStr = captureDirectory + "preview_upper_mini" + ".jpg";
            string previewImageDStr = captureDirectory + "preview_lower_mini" + ".jpg";
            // The dialog receives the live theme and themeSound objects, the two preview JPEG
            // paths and the folder that holds the theme file.
            BinExportSettingWindow wWin = new BinExportSettingWindow{
                theme = theme,
                themeSound = themeSound,
                previewImageUStr = previewImageUStr,
                previewImageDStr = previewImageDStr,
                Owner = this,
                binFolderPath = Path.GetDirectoryName(theme.FilePath)
            };
            // ShowDialog blocks until the export window closes, and Owner keeps that window above
            // this one.
            wWin.ShowDialog();
            return;
        }
        /// <summary>
        /// プレビュー画像の作成
        /// </summary>
        /// <param name="captureDirectory"></param>
        private void createCapture(String captureDirectory) {
            // キャプチャファイル名
            string preview_u = "preview_upper.bmp";
            // previewMaker first builds the preview and then captures it with the prefix
            // captureDirectory + "preview". SaveJPG below opens preview_upper.bmp and
            // preview_lower.bmp from this directory, so the capture step has to leave files under
            // those names.
            string preview_u_mini = "preview_upper_mini.jpg"; // HOMEメニューはbmpダメ
            string preview_d = "preview_lower.bmp";
            string preview_d_mini = "preview_lower_mini.jpg";
            // ファイルパス
            string previewImageU = captureDirectory + preview_u;
            string previewImageUMini = captureDirectory + preview_u_mini;
            string previewImageD = captureDirectory + preview_d;
            string previewImageDMini = captureDirectory + preview_d_mini;


            // プレビューを作成
            this.previewMaker.MakePreview(ref theme);
            // プレビューをキャプチャー
            this.previewMaker.CaptureReportImage(ref theme, captureDirectory+"preview");

            // 既存のファイルを削除
            if (Util.IsExistFile(previewImageUMini)) {
                // Stale mini JPEGs from an earlier export are removed before new ones are written
                // to the same names.
                Util.DeleteFile(previewImageUMini);
            }
            if (Util.IsExistFile(previewImageDMini)) {
                Util.DeleteFile(previewImageDMini);
            }

            // プレビュー画像の圧縮
            int jpgCompressRate = 100;

            // TwlMenuのプレビューを実行するときにJPEGのサイズが128x128の場合にメニューがうまく表示されなかった。
            // 240x144に変更したら問題なかったので、以下のサイズに設定している。
            SaveJPG(previewImageU, previewImageUMini, 240, 144, jpgCompressRate);
            // Quality 100 is the top JPEG quality value, so the file size shrinks through scaling
            // only. The upper image becomes 240x144 and the lower 192x144, and each source is
            // stretched to exactly that size whatever its aspect ratio.
            SaveJPG(previewImageD, previewImageDMini, 192, 144, jpgCompressRate);

            // The theme stores bare file names, not paths: the mini names point to the JPEGs just
            // written, and the Orig names to the captured BMPs.
            theme.PreviewImageUName = preview_u_mini;
            theme.PreviewImageDName = preview_d_mini;
            theme.PreviewImageUOrigName = preview_u;
            theme.PreviewImageDOrigName = preview_d;
        }

        /// <summary>
        /// Scales the image at inputFilePath to exactly dstWidth by dstHeight and saves the result
        /// to outputFilePath. It is not called from this file.
        /// </summary>
        private void ResizeBMP(string inputFilePath, string outputFilePath, int dstWidth, int dstHeight) {
            System.Drawing.Bitmap srcBmp = new System.Drawing.Bitmap(inputFilePath);
            System.Drawing.Bitmap dstBmp = new System.Drawing.Bitmap(srcBmp, dstWidth, dstHeight);

            dstBmp.Save(outputFilePath);
        }
        /// <summary>
        /// Loads the source image, stretches a copy to the exact target size, and encodes that copy
        /// as JPEG with compressRate as the quality value.
        /// </summary>
        private void SaveJPG(string inputFilePath, string outputFilePath, int dstWidth, int dstHeight, int compressRate) {
            System.Drawing.Bitmap srcBmp = new System.Drawing.Bitmap(inputFilePath);
            System.Drawing.Bitmap dstBmp = new System.Drawing.Bitmap(srcBmp, dstWidth, dstHeight);

            System.Drawing.Imaging.ImageCodecInfo jpgImageCodecInfo = null;
            // Searches the installed GDI+ encoders and keeps the one whose MIME type is
            // image/jpeg. Save needs that codec object rather than a format name.
            System.Drawing.Imaging.ImageCodecInfo[] imageEncoders = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
            foreach (System.Drawing.Imaging.ImageCodecInfo imageCodecInfo in imageEncoders) {
                if (imageCodecInfo.MimeType == "image/jpeg") {
                    jpgImageCodecInfo = imageCodecInfo;
                }
            }

            // Encoder.Quality takes 0 to 100 for JPEG, where higher means less compression. The
            // int argument widens to the long overload.
            System.Drawing.Imaging.EncoderParameter eParamQuarity = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, compressRate);

            // A parameter set with exactly one slot, which holds the quality value.
            System.Drawing.Imaging.EncoderParameters imageEncodeParams = new System.Drawing.Imaging.EncoderParameters(1);
            imageEncodeParams.Param[0] = eParamQuarity;

            // Both bitmaps are disposed after the save. A GDI+ bitmap loaded from a file keeps
            // that file locked for as long as the bitmap lives.
            dstBmp.Save(outputFilePath, jpgImageCodecInfo, imageEncodeParams);
            dstBmp.Dispose();
            srcBmp.Dispose();
        }


        /// <summary>
        /// Puts every sound control back to its default state. The default radio buttons are
        /// checked, custom paths are cleared, volumes are set to 100 and the scroll options are
        /// turned off. Only the controls change here; themeSound changes only when SetTheme_Sound
        /// next reads the controls.
        /// </summary>
        private void resetSoundGui() {
            this.radioButton_SoundBgmDefault.IsChecked = true;
            this.radioButton_SoundBgm.IsChecked = false;
            this.textbox_BgmFilePath.Text = "";
            // Each slider and its text box are set to the same value. The SetTheme* methods read
            // the volume from the text box, not the slider, so the text box has to match.
            this.slider_BgmVolume.Value = 100;
            this.BgmVolume.Text = "100";

            this.radioButton_IconSelectDefault.IsChecked = true;
            this.radioButton_IconSelect.IsChecked = false;
            this.textbox_IconSelect.Text = "";
            this.slider_IconSelectVolume.Value = 100;
            this.IconSelectVolume.Text = "100";

            this.radioButton_IconDecideDefault.IsChecked = true;
            this.radioButton_IconDecide.IsChecked = false;
            this.textbox_IconDecide.Text = "";
            this.slider_IconDecideVolume.Value = 100;
            this.IconDecideVolume.Text = "100";

            this.radioButton_BtnOkDefault.IsChecked = true;
            this.radioButton_BtnOk.IsChecked = false;
            this.textbox_BtnOk.Text = "";
            this.slider_BtnOk.Value = 100;
            this.BtnOkVolume.Text = "100";

            this.radioButton_BtnCancelDefault.IsChecked = true;
            this.radioButton_BtnCancel.IsChecked = false;
            this.textbox_BtnCancel.Text = "";
            this.slider_BtnCancel.Value = 100;
            this.BtnCancelVolume.Text = "100";

            this.radioButton_ScrollDefault.IsChecked = true;
            this.radioButton_Scroll.IsChecked = false;
            this.textbox_Scroll.Text = "";
            this.slider_ScrollVolume.Value = 100;
            // The scroll volume and pitch ranges both default to 100, and the start-wait frame
            // count defaults to 0, with all three option checkboxes cleared.
            this.slider_ScrollVolumeMin.Value = 100;
            this.slider_ScrollVolumeMax.Value = 100;
            this.slider_ScrollPitchMin.Value = 100;
            this.slider_ScrollPitchMax.Value = 100;
            this.slider_ScrollWaitFrame.Value = 0;
            this.IsChangeScrollVolume.IsChecked = false;
            this.IsChangeScrollPitch.IsChecked = false;
            this.IsWaitStartScroll.IsChecked = false;
            this.ScrollVolume.Text = "100";
            this.ScrollVolumeMin.Text = "100";
            this.ScrollVolumeMax.Text = "100";
            this.ScrollPitchMin.Text = "100";
            this.ScrollPitchMax.Text = "100";
            this.ScrollWaitFrame.Text = "0";

            // Each of the three animation slots has its own pair of default and custom radio
            // buttons, and each pair is reset separately.
            this.radioButton_BtnAnim1Default.IsChecked = true;
            this.radioButton_BtnAnim2Default.IsChecked = true;
            this.radioButton_BtnAnim3Default.IsChecked = true;
            this.radioButton_BtnAnim1.IsChecked = false;
            this.radioButton_BtnAnim2.IsChecked = false;
            this.radioButton_BtnAnim3.IsChecked = false;
            this.textbox_Anim1.Text = "";
            this.textbox_Anim2.Text = "";
            this.textbox_Anim3.Text = "";
            this.slider_Anim1.Value = 100;
            this.slider_Anim2.Value = 100;
            this.slider_Anim3.Value = 100;
            this.Anim1Volume.Text = "100";
            this.Anim2Volume.Text = "100";
            this.Anim3Volume.Text = "100";

            this.radioButton_WakeupDefault.IsChecked = true;
            this.radioButton_Wakeup.IsChecked = false;
            this.textbox_Wakeup.Text = "";
            this.slider_Wakeup.Value = 100;
            this.WakeupVolume.Text = "100";
        }

        /// <summary>
        /// Hides the current settings, refreshes the required-input marks and the title, and stops
        /// any preview sound before it shows the panel for the new selection. Choosing a sound item
        /// clears the selection in the info and design lists, so only one menu list keeps a
        /// selection.
        /// </summary>
        private void listBox_MenuSound_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {

            CloseAllSetting();
            SetMustInputCategoryMark();
            ChangeTitleAndWarning();
            StopSound();

            if (listBox_MenuSound.SelectedIndex != -1) {
                listBox_MenuInfo.SelectedIndex = -1;
                listBox_MenuDesign.SelectedIndex = -1;
            }

            // An index of -1, or any value outside MenuNumber_Sound, matches no case, so no sound
            // panel is shown here.
            switch (listBox_MenuSound.SelectedIndex) {
                case (int)InputFormatSettings.MenuNumber_Sound.BGM:
                    this.Grid_SoundBGM.Visibility = System.Windows.Visibility.Visible;
                    break;
                case (int)InputFormatSettings.MenuNumber_Sound.Icon:
                    this.Grid_SoundIconSE.Visibility = System.Windows.Visibility.Visible;
                    break;
                case (int)InputFormatSettings.MenuNumber_Sound.Button:
                    this.Grid_SoundButtonSE.Visibility = System.Windows.Visibility.Visible;
                    break;
                case (int)InputFormatSettings.MenuNumber_Sound.Scroll:
                    this.Grid_SoundScroll.Visibility = System.Windows.Visibility.Visible;
                    break;
                case (int)InputFormatSettings.MenuNumber_Sound.Anim:
                    this.Grid_SoundAnim.Visibility = System.Windows.Visibility.Visible;
                    break;
                case (int)InputFormatSettings.MenuNumber_Sound.Wakeup:
                    this.Grid_SoundWakeup.Visibility = System.Windows.Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// Copies every sound category from the GUI into themeSound in a fixed order. Volumes are
        /// parsed with Convert.ToUInt32, which throws on empty or non-numeric text and on negative
        /// numbers, so the text boxes must hold whole numbers from 0 upward.
        /// </summary>
        private void SetTheme_Sound() {
            SetThemeBGM();
            SetThemeIconSE();
            SetThemeButtonSE();
            SetThemeScroll();
            SetThemeAnim();
            SetThemeWakeup();
        }
        /// <summary>
        /// Does the reverse of SetTheme_Sound: it loads every category from themeSound back into
        /// the controls, for example after theme data has been read.
        /// </summary>
        private void SetThemeViewer_Sound() {
            SetThemeViewerBGM();
            SetThemeViewerIconSE();
            SetThemeViewerButtonSE();
            SetThemeViewerScroll();
            SetThemeViewerAnim();
            SetThemeViewerWakeup();
        }

        private void SetThemeBGM() {
            // mData is indexed by the SoundType enum cast to int. Each category always uses its
            // own fixed slot.
            var c = this.themeSound.mData[(int)SoundTheme.SoundType.BGM];
            c.filePath = this.textbox_BgmFilePath.Text;
            // The volume comes from the BgmVolume text box. For example, the text "85" stores 85
            // and "" throws FormatException.
            c.volume = Convert.ToUInt32(this.BgmVolume.Text);
            // isChange follows the custom radio button, not the default one.
            c.isChange = this.radioButton_SoundBgm.IsChecked;
        }
        private void SetThemeViewerBGM() {
            var c = this.themeSound.mData[(int)SoundTheme.SoundType.BGM];
            this.textbox_BgmFilePath.Text = c.filePath;
            this.BgmVolume.Text = c.volume.ToString();
            // The stored volume is written to both the text box and the slider, so the two show
            // the same value.
            this.slider_BgmVolume.Value = c.volume;
            // Only the custom radio button is set from isChange; the default radio button is not
            // touched here.
            this.radioButton_SoundBgm.IsChecked = c.isChange;
        }

        private void SetThemeIconSE() {
            // The icon category fills two separate slots, select and decide, each from its own set
            // of controls.
            var c = this.themeSound.mData[(int)SoundTheme.SoundType.ICON_SELECT];
            c.filePath = this.textbox_IconSelect.Text;
            c.volume = Convert.ToUInt32(this.IconSelectVolume.Text);
            c.isChange = radioButton_IconSelect.IsChecked;

            // The decide slot is filled from its own controls in the same way as the select slot
            // above.
            var c2 = this.themeSound.mData[(int)SoundTheme.SoundType.ICON_DECIDE];
            c2.filePath = this.textbox_IconDecide.Text;
            c2.volume = Convert.ToUInt32(this.IconDecideVolume.Text);
            c2.isChange = radioButton_IconDecide.IsChecked;
        }
        private void SetThemeViewerIconSE() {
            // アイコン選択音
            var c = this.themeSound.mData[(int)SoundTheme.SoundType.ICON_SELECT];
            this.textbox_IconSelect.Text = c.filePath;
            this.IconSelectVolume.Text = c.volume.ToString();
            this.slider_IconSelectVolume.Value = c.volume;
            this.radioButton_IconSelect.IsChecked = c.isChange;
            // アイコン決定音
            var c2 = this.themeSound.mData[(int)SoundTheme.SoundType.ICON_DECIDE];
            this.textbox_IconDecide.Text = c2.filePath;
            this.IconDecideVolume.Text = c2.volume.ToString();
            this.slider_IconDecideVolume.Value = c2.volume;
            this.radioButton_IconDecide.IsChecked = c2.isChange;
        }

        private void SetThemeButtonSE() {
            // OKボタン
            var c = this.themeSound.mData[(int)SoundTheme.SoundType.BTN_OK];
            c.filePath = this.textbox_BtnOk.Text;
            c.volume = Convert.ToUInt32(this.BtnOkVolume.Text);
            c.isChange = this.radioButton_BtnOk.IsChecked;
            // キャンセルボタン
            var c2 = this.themeSound.mData[(int)SoundTheme.SoundType.BTN_CANCEL];
            c2.filePath = this.textbox_BtnCancel.Text;
            c2.volume = Convert.ToUInt32(this.BtnCancelVolume.Text);
            c2.isChange = this.radioButton_BtnCancel.IsChecked;
        }
        private void SetThemeViewerButtonSE() {
            // OKボタン
            var c = this.themeSound.mData[(int)SoundTheme.SoundType.BTN_OK];
            this.textbox_BtnOk.Text = c.filePath;
            this.BtnOkVolume.Text = c.volume.ToString();
            this.slider_BtnOk.Value = c.volume;
            this.radioButton_BtnOk.IsChecked = c.isChange;

            // キャンセルボタン
            var c2 = this.themeSound.mData[(int)SoundTheme.SoundType.BTN_CANCEL];
            this.textbox_BtnCancel.Text = c2.filePath;
            this.BtnCancelVolume.Text = c2.volume.ToString();
            this.slider_BtnCancel.Value = c2.volume;
            this.radioButton_BtnCancel.IsChecked = c2.isChange;
        }

        private void SetThemeScroll() {
            var c = this.themeSound.mData[(int)SoundTheme.SoundType.SCROLL];
            c.filePath = this.textbox_Scroll.Text;
            c.volume = Convert.ToUInt32(this.ScrollVolume.Text);
            c.isChange = radioButton_Scroll.IsChecked;

            // The scroll options and their ranges are stored on themeSound itself, not in the
            // SCROLL slot of mData.
            this.themeSound.mIsScrollPitch = IsChangeScrollPitch.IsChecked;
            this.themeSound.mIsScrollVolume = IsChangeScrollVolume.IsChecked;
            this.themeSound.mIsScrollWait = IsWaitStartScroll.IsChecked;
            // Each range bound is parsed from its text box. For example, "80" becomes 80 and "-5"
            // throws OverflowException.
            this.themeSound.mScrollVolumeMin = Convert.ToUInt32(ScrollVolumeMin.Text);
            this.themeSound.mScrollVolumeMax = Convert.ToUInt32(ScrollVolumeMax.Text);
            this.themeSound.mScrollPitchMin = Convert.ToUInt32(ScrollPitchMin.Text);
            this.themeSound.mScrollPitchMax = Convert.ToUInt32(ScrollPitchMax.Text);
            this.themeSound.mScrollWaitFrame = Convert.ToUInt32(ScrollWaitFrame.Text);
        }
        private void SetThemeViewerScroll() {
            var c = this.themeSound.mData[(int)SoundTheme.SoundType.SCROLL];
            this.textbox_Scroll.Text = c.filePath;
            this.ScrollVolume.Text = c.volume.ToString();
            this.slider_ScrollVolume.Value = c.volume;
            this.radioButton_Scroll.IsChecked = c.isChange;

            // The checkbox states are restored before the visibility checks below, because those
            // checks read the checkboxes, not themeSound.
            this.IsChangeScrollPitch.IsChecked = this.themeSound.mIsScrollPitch;
            this.IsChangeScrollVolume.IsChecked = this.themeSound.mIsScrollVolume;
            this.IsWaitStartScroll.IsChecked = this.themeSound.mIsScrollWait;

            // Each range bound is written to both its text box and its slider, so they stay in
            // step.
            this.ScrollVolumeMin.Text = this.themeSound.mScrollVolumeMin.ToString();
            this.slider_ScrollVolumeMin.Value = this.themeSound.mScrollVolumeMin;
            this.ScrollVolumeMax.Text = this.themeSound.mScrollVolumeMax.ToString();
            this.slider_ScrollVolumeMax.Value = this.themeSound.mScrollVolumeMax;

            this.ScrollPitchMin.Text = this.themeSound.mScrollPitchMin.ToString();
            this.slider_ScrollPitchMin.Value = this.themeSound.mScrollPitchMin;
            this.ScrollPitchMax.Text = this.themeSound.mScrollPitchMax.ToString();
            this.slider_ScrollPitchMax.Value = this.themeSound.mScrollPitchMax;

            this.ScrollWaitFrame.Text = this.themeSound.mScrollWaitFrame.ToString();
            this.slider_ScrollWaitFrame.Value = this.themeSound.mScrollWaitFrame;

            // The min/max volume rows and their description appear only while the volume option is
            // checked. Hidden, unlike Collapsed, keeps their layout space reserved.
            if (IsChangeScrollVolume.IsChecked == true) {
                border_ScrollVolumeDescription.Visibility = Visibility.Visible;
                grid_ScrollVolumeMax.Visibility = Visibility.Visible;
                grid_ScrollVolumeMin.Visibility = Visibility.Visible;

            } else {
                border_ScrollVolumeDescription.Visibility = Visibility.Hidden;
                grid_ScrollVolumeMax.Visibility = Visibility.Hidden;
                grid_ScrollVolumeMin.Visibility = Visibility.Hidden;
            }
            // The pitch rows follow their checkbox the same way.
            if (IsChangeScrollPitch.IsChecked == true) {
                border_ScrollPitchDescription.Visibility = Visibility.Visible;
                grid_ScrollPitchMax.Visibility = Visibility.Visible;
                grid_ScrollPitchMin.Visibility = Visibility.Visible;

            } else {
                border_ScrollPitchDescription.Visibility = Visibility.Hidden;
                grid_ScrollPitchMax.Visibility = Visibility.Hidden;
                grid_ScrollPitchMin.Visibility = Visibility.Hidden;
            }
            // The wait-frame row and its description follow their checkbox the same way.
            if (IsWaitStartScroll.IsChecked == true) {
                border_StopFrameDescription.Visibility = Visibility.Visible;
                grid_ScrollWaitFrame.Visibility = Visibility.Visible;

            } else {
                border_StopFrameDescription.Visibility = Visibility.Hidden;
                grid_ScrollWaitFrame.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Copies the three animation slots, ANIM1 to ANIM3, each from its own text box, volume
        /// text and custom radio button.
        /// </summary>
        private void SetThemeAnim() {
            var c = this.themeSound.mData[(int)SoundTheme.SoundType.ANIM1];
            c.filePath = this.textbox_Anim1.Text;
            c.volume = Convert.ToUInt32(this.Anim1Volume.Text);
            c.isChange = this.radioButton_BtnAnim1.IsChecked;

            var c2 = this.themeSound.mData[(int)SoundTheme.SoundType.ANIM2];
            c2.filePath = this.textbox_Anim2.Text;
            c2.volume = Convert.ToUInt32(this.Anim2Volume.Text);
            c2.isChange = this.radioButton_BtnAnim2.IsChecked;

            var c3 = this.themeSound.mData[(int)SoundTheme.SoundType.ANIM3];
            c3.filePath = this.textbox_Anim3.Text;
            c3.volume = Convert.ToUInt32(this.Anim3Volume.Text);
            c3.isChange = this.radioButton_BtnAnim3.IsChecked;
        }
        private void SetThemeViewerAnim() {
            // 表示/非表示切替え
            CheckAnimSEVisibility();

            var c = this.themeSound.mData[(int)SoundTheme.SoundType.ANIM1];
            this.textbox_Anim1.Text = c.filePath;
            this.Anim1Volume.Text = c.volume.ToString();
            this.slider_Anim1.Value = c.volume;
            this.radioButton_BtnAnim1.IsChecked = c.isChange;

            var c2 = this.themeSound.mData[(int)SoundTheme.SoundType.ANIM2];
            this.textbox_Anim2.Text = c2.filePath;
            this.Anim2Volume.Text = c2.volume.ToString();
            this.slider_Anim2.Value = c2.volume;
            this.radioButton_BtnAnim2.IsChecked = c2.isChange;

            var c3 = this.themeSound.mData[(int)SoundTheme.SoundType.ANIM3];
            this.textbox_Anim3.Text = c3.filePath;
            this.Anim3Volume.Text = c3.volume.ToString();
            this.slider_Anim3.Value = c3.volume;
            this.radioButton_BtnAnim3.IsChecked = c3.isChange;
        }

        private void SetThemeWakeup() {
            // The wakeup category uses a single slot, WAKEUP.
            var c = this.themeSound.mData[(int)SoundTheme.SoundType.WAKEUP];
            c.filePath = this.textbox_Wakeup.Text;
            c.volume = Convert.ToUInt32(this.WakeupVolume.Text);
            c.isChange = this.radioButton_Wakeup.IsChecked;
        }
        private void SetThemeViewerWakeup() {
            // Loads the wakeup slot back into its controls; the volume goes to both the text box
            // and the slider.
            var c = this.themeSound.mData[(int)SoundTheme.SoundType.WAKEUP];
            this.textbox_Wakeup.Text = c.filePath;
            this.WakeupVolume.Text = c.volume.ToString();
            this.slider_Wakeup.Value = c.volume;
            this.radioButton_Wakeup.IsChecked = c.isChange;
            
        }

        
        #region BGM

        /// <summary>
        /// WPF raises Checked whenever IsChecked becomes true, including when code sets it. So
        /// resetSoundGui and the SetThemeViewer* methods also reach these handlers and mark the
        /// sound unsaved.
        /// </summary>
        private void radioButton_SoundBgmDefault_Checked(object sender, RoutedEventArgs e) {
            theme.IsSoundSaved = false;
            ChangeTitleAndWarning();
        }

        private void radioButton_SoundBgm_Checked(object sender, RoutedEventArgs e) {
            theme.IsSoundSaved = false;
            ChangeTitleAndWarning();
        }

        /// <summary>
        /// Stop is called before PlayLooping so a sound that is already playing restarts with the
        /// new stream. The loop runs until the toggle is unchecked or StopSound runs.
        /// </summary>
        private void BtnPlay_BgmDefault_Checked(object sender, RoutedEventArgs e) {
            var stream = Properties.Resources.BGM_CTR_HOME;
            mSoundPlayer.Stream = stream;
            mSoundPlayer.Stop();
            mSoundPlayer.PlayLooping();
        }

        private void BtnPlay_BgmDefault_Unchecked(object sender, RoutedEventArgs e) {
            mSoundPlayer.Stop();
        }

        private void Btn_BgmSelect_Click(object sender, RoutedEventArgs e) {
            // A null result leaves the current path and state unchanged.
            string fileName = Mo.Common.SelectFile("Please Select Wave File", "*.wav");
            if (fileName != null) {
                SetBgmFilePath(fileName);
            }
        }

        /// <summary>
        /// Previews a custom BGM in several steps. First it checks that the file exists and passes
        /// Bgm_Format_Check. It then writes a volume-adjusted WAV into the temp directory and
        /// converts that WAV into a bcwav file. Last, it starts the player on the bcwav file. Both
        /// early returns leave no message.
        /// </summary>
        private void BtnPlay_BgmCustom_Checked(object sender, RoutedEventArgs e) {
            string fileName = textbox_BgmFilePath.Text;
            if (!Mo.Common.IsExistFile(fileName)) {
                return;
            }

            // BGM_FORMATチェック
            var b = themeSound.Bgm_Format_Check(fileName);
            if (!b) { return; }

            // All three tool paths are built under App.tmakeRootPath, so the tools folder has to
            // sit below that root.
            string tmakeRootPath = App.tmakeRootPath;

            // wavをadpcmに変換
            this.Cursor = System.Windows.Input.Cursors.Wait;

            // 音量を反映したwavに変換
            string convAppPath = tmakeRootPath + @"\tools\LibSoundBasic\SimpleWavConverter.exe";
            string tempPath = System.IO.Path.GetTempPath();
            string simpleWavConvertedPath = tempPath + @"\preview.wav";
            // The slider value is rounded to an int and passed as -v. For example, 85.0 gives "-v
            // 85", and Convert.ToInt32 turns 84.5 into 84 because it rounds halves to even.
            int vol = Convert.ToInt32(slider_BgmVolume.Value);
            // Quoting both paths keeps file names with spaces as single arguments, for example "x
            // y.wav" -o "...preview.wav" -v 85.
            string arg1 = "\"" + fileName + "\" -o \"" + simpleWavConvertedPath + "\" -v " + vol.ToString();
            Mo.Common.Execute(convAppPath, arg1, true, false);

            // The second tool reads preview.wav, which the first step writes, so the two steps
            // must run in this order. Both outputs reuse fixed names in the temp directory.
            string adpcmOutPath = tempPath + @"\preview.bcwav";
            var arg2 = "-o \"" + adpcmOutPath + "\" \"" + simpleWavConvertedPath + "\"";
            string convAppPath2 = tmakeRootPath + @"\tools\WaveConverter\ctr_WaveConverter32.exe";
            // The third argument is true for both conversion runs and false for the player launch
            // below.
            Mo.Common.Execute(convAppPath2, arg2, true, false);
                
            // Setting Cursor to null removes the wait cursor set above, so the window shows its
            // normal cursor again.
            this.Cursor = null;

            // ADPCMを再生
            string playAppPath = tmakeRootPath + @"\tools\WaveConverter\AdpcmPlayer.exe";
            Mo.Common.Execute(playAppPath, "\"" + adpcmOutPath + "\"", false, false);
            // This flag tells StopSound that player processes have to be ended.
            mIsPlayingBgm = true;
        }

        private void BtnPlay_BgmCustom_Unchecked(object sender, RoutedEventArgs e) {
            StopSound();
        }

        /// <summary>
        /// Ends every kind of preview. It ends AdpcmPlayer processes when the custom BGM flag is
        /// set, stops mSoundPlayer and unchecks both BGM play toggles. Unchecking the custom toggle
        /// raises its Unchecked handler, which calls StopSound again. That second call ends
        /// quickly, because the toggle is already unchecked.
        /// </summary>
        public void StopSound() {
            if (mIsPlayingBgm) {
                // AdpcmPlayer停止
                System.Diagnostics.Process[] ps = System.Diagnostics.Process.GetProcessesByName("AdpcmPlayer");
                for (int i = 0; i < ps.Length; i++) {
                    ps[i].Kill();
                    mIsPlayingBgm = false;
                }
            }
            mSoundPlayer.Stop();
            BtnPlay_BgmDefault.IsChecked = false;
            BtnPlay_BgmCustom.IsChecked = false;
        }

        /// <summary>
        /// Sets the BGM path and selects the custom radio button. When IsNeedSave_Sound reports a
        /// change, it marks the sound unsaved and may lower the volume to bring the file's loudness
        /// toward the -23 LUFS target.
        /// </summary>
        private void SetBgmFilePath(string fileName) {
            textbox_BgmFilePath.Text = fileName;
            radioButton_SoundBgm.IsChecked = true;
            if (IsNeedSave_Sound()) {
                theme.IsSoundSaved = false;
                ChangeTitleAndWarning();

                LibSoundBasic.SoundData dat = new LibSoundBasic.SoundData();
                // The whole file is read so its loudness can be measured.
                dat.ReadFile(fileName);

                LibSoundBasic.LoudnessChecker lc = new LibSoundBasic.LoudnessChecker();
                double current_lufs = lc.calcLoundness(dat);
                double target_lufs = -23.00;

                // The returned factor is scaled to a slider percent. For example, a factor of 0.7
                // gives 70, so the slider moves to 70. A factor of 1.4 gives 140, and the slider
                // keeps its value. The cast truncates, so 0.699 becomes 69.
                double vol_factor = lc.getTargetVolumeRate(current_lufs, target_lufs);
                double vol_int = vol_factor * 100.0;

                if ((int)vol_int < 100) {
                    // 100%以上だと問題発生しそうなので100以下のときに調整をする
                    this.slider_BgmVolume.Value = (int)(vol_factor*100.0);
                }
            }
        }

        private void BgmFilePath_PreviewDragOver(object sender, DragEventArgs e) {
            // Marking the drag event as handled stops the TextBox's built-in drag handling from
            // refusing file drops, so the Drop event can fire.
            e.Handled = true;
        }

        private void BgmFilePath_Drop(object sender, DragEventArgs e) {
            // The data is null when the drop holds no files, and only the first file is used. The
            // extension check is case-sensitive, so ".wav" is accepted and ".WAV" is ignored.
            string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];

            if (files != null) {
                string path = files[0];
                if (Path.GetExtension(path) == ".wav") {
                    SetBgmFilePath(path);
                }
            }
        }
        #endregion

        #region アイコン選択音


        /// <summary>
        /// Choosing the default icon-select sound marks the sound data unsaved and refreshes the
        /// title.
        /// </summary>
        private void radioButton_IconSelectDefault_Checked(object sender, RoutedEventArgs e) {
            theme.IsSoundSaved = false;
            ChangeTitleAndWarning();
        }

        /// <summary>
        /// Stops any current sound, then plays the built-in icon-select sound once without looping.
        /// </summary>
        private void Play_IconSelect_Default(object sender, RoutedEventArgs e) {
            var stream = Properties.Resources.SE_CTR_HOME_ICON_SELECT;
            mSoundPlayer.Stream = stream;
            mSoundPlayer.Stop();
            mSoundPlayer.Play();
        }

        private void radioButton_IconSelect_Checked(object sender, RoutedEventArgs e) {
            theme.IsSoundSaved = false;
            ChangeTitleAndWarning();
        }

        private void Select_IconSelect(object sender, RoutedEventArgs e) {
            string fileName = Mo.Common.SelectFile("Please Select Wave File", "*.wav");
            if (fileName != null) {
                SetIconSelectFilePath(fileName);
            }
        }

        private void Play_IconSelect_Custom(object sender, RoutedEventArgs e) {
            Mo.Wav.PlayWavFile(textbox_IconSelect.Text, (Convert.ToDouble(IconSelectVolume.Text))/100);
        }

        private void SetIconSelectFilePath(string fileName) {
            textbox_IconSelect.Text = fileName;
            radioButton_IconSelect.IsChecked = true;
            // The unsaved mark is set only when IsNeedSave_Sound reports a change.
            if (IsNeedSave_Sound()) {
                theme.IsSoundSaved = false;
                ChangeTitleAndWarning();
            }
        }

        private void IconSelect_PreviewDragOver(object sender, DragEventArgs e) {
            e.Handled = true;
        }

        /// <summary>
        /// Works like the BGM drop: only the first dropped file is used, and only when its
        /// extension is exactly ".wav".
        /// </summary>
        private void IconSelect_Drop(object sender, DragEventArgs e) {
            string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];

            if (files != null) {
                string path = files[0];
                if (Path.GetExtension(path) == ".wav") {
                    SetIconSelectFilePath(path);
                }
            }
        }
        #endregion

        #region アイコン決定音


        private void radioButton_IconDecideDefault_Checked(object sender, RoutedEventArgs e) {
            theme.IsSoundSaved = false;
            ChangeTitleAndWarning();
        }

        private void Play_IconDecide_Default(object sender, RoutedEventArgs e) {
            // The icon decide default plays the resource named START, which is a different
            // resource from the WAKEUP slot of SoundTheme.SoundType.
            var stream = Properties.Resources.SE_CTR_HOME_START;
            mSoundPlayer.Stream = stream;
            mSoundPlayer.Stop();
            mSoundPlayer.Play();
        }

        private void radioButton_IconDecide_Checked(object sender, RoutedEventArgs e) {
            theme.IsSoundSaved = false;
            ChangeTitleAndWarning();
        }

        private void Select_IconDecide(object sender, RoutedEventArgs e) {
            string fileName = Mo.Common.SelectFile("Please Select Wave File", "*.wav");
            if (fileName != null) {
                SetIconDecideFilePath(fileName);
            }
        }

        private void Play_IconDecide_Custom(object sender, RoutedEventArgs e) {
            // The decide volume is passed as a fraction, so "100" becomes 1.0.
            Mo.Wav.PlayWavFile(textbox_IconDecide.Text, (Convert.ToDouble(IconDecideVolume.Text))/100);
        }

        private void SetIconDecideFilePath(string fileName) {
            textbox_IconDecide.Text = fileName;
            // Selecting a file always switches this slot to custom, even when no save mark
            // follows.
            radioButton_IconDecide.IsChecked = true;
            if (IsNeedSave_Sound()) {
                theme.IsSoundSaved = false;
                ChangeTitleAndWarning();
            }
        }

        private void IconDecide_PreviewDragOver(object sender, DragEventArgs e) {
            e.Handled = true;
        }

        /// <summary>
        /// Drops are handled the same way as on the other sound boxes: only the first dropped file
        /// with the exact extension ".wav" is accepted.
        /// </summary>
        private void IconDecide_Drop(object sender, DragEventArgs e) {
            string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];

            if (files != null) {
                string path = files[0];
                if (Path.GetExtension(path) == ".wav") {
                    SetIconDecideFilePath(path);
                }
            }
        }
        #endregion

        #region OKボタン音


        private void radioButton_BtnOkDefault_Checked(object sender, RoutedEventArgs e) {
            theme.IsSoundSaved = false;
            ChangeTitleAndWarning();
        }

        /// <summary>
        /// Plays the built-in OK-button sound once; it uses the same shared mSoundPlayer as the
        /// other default previews.
        /// </summary>
        private void Play_BtnOk_Default(object sender, RoutedEventArgs e) {
            var stream = Properties.Resources.SE_CTR_COMMON_BUTTON;
            mSoundPlayer.Stream = stream;
            mSoundPlayer.Stop();
            mSoundPlayer.Play();
        }

        private void radioButton_BtnOk_Checked(object sender, RoutedEventArgs e) {
            theme.IsSoundSaved = false;
            ChangeTitleAndWarning();
        }

        /// <summary>
        /// The file chooser result is applied only when it is not null.
        /// </summary>
        private void Select_BtnOk(object sender, RoutedEventArgs e) {
            string fileName = Mo.Common.SelectFile("Please Select Wave File", "*.wav");
            if (fileName != null) {
                SetBtnOkFilePath(fileName);
            }
        }

        private void Play_BtnOk_Custom(object sender, RoutedEventArgs e) {
            // The OK volume text is divided by 100, so "50" becomes 0.5.
            Mo.Wav.PlayWavFile(textbox_BtnOk.Text, (Convert.ToDouble(BtnOkVolume.Text))/100);
        }

        private void SetBtnOkFilePath(string fileName) {
            textbox_BtnOk.Text = fileName;
            // This sets the slot to custom, which also raises the Checked handler of this radio
            // button.
            radioButton_BtnOk.IsChecked = true;
            if (IsNeedSave_Sound()) {
                theme.IsSoundSaved = false;
                ChangeTitleAndWarning();
            }
        }

        private void BtnOk_PreviewDragOver(object sender, DragEventArgs e) {
            e.Handled = true;
        }

        /// <summary>
        /// Only the first dropped file is used, and only when its extension is exactly ".wav".
        /// </summary>
        private void BtnOk_Drop(object sender, DragEventArgs e) {
            string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];

            if (files != null) {
                string path = files[0];
                if (Path.GetExtension(path) == ".wav") {
                    SetBtnOkFilePath(path);
                }
            }
        }
        #endregion

        #region キャンセルボタン音


        private void radioButton_BtnCancelDefault_Checked(object sender, RoutedEventArgs e) {
            theme.IsSoundSaved = false;
            ChangeTitleAndWarning();
        }

        private void Play_BtnCancel_Default(object sender, RoutedEventArgs e) {
            // Plays the built-in Cancel-button sound once. Every default preview shares
            // mSoundPlayer, so starting one stops the others.
            var stream = Properties.Resources.SE_CTR_COMMON_RETURN;
            mSoundPlayer.Stream = stream;
            mSoundPlayer.Stop();
            mSoundPlayer.Play();
        }

        private void radioButton_BtnCancel_Checked(object sender, RoutedEventArgs e) {
            theme.IsSoundSaved = false;
            ChangeTitleAndWarning();
        }

        private void Select_BtnCancel(object sender, RoutedEventArgs e) {
            string fileName = Mo.Common.SelectFile("Please Select Wave File", "*.wav");
            if (fileName != null) {
                SetBtnCancelFilePath(fileName);
            }
        }

        private void Play_BtnCancel_Custom(object sender, RoutedEventArgs e) {
            // The cancel volume text is divided by 100, so "100" becomes 1.0.
            Mo.Wav.PlayWavFile(textbox_BtnCancel.Text, (Convert.ToDouble(BtnCancelVolume.Text))/100);
        }

        private void SetBtnCancelFilePath(string fileName) {
            textbox_BtnCancel.Text = fileName;
            // Choosing a file always switches the Cancel slot to custom; the unsaved mark depends
            // on IsNeedSave_Sound.
            radioButton_BtnCancel.IsChecked = true;
            if (IsNeedSave_Sound()) {
                theme.IsSoundSaved = false;
                ChangeTitleAndWarning();
            }
        }

        /// <summary>
        /// Marks drag-over on the Cancel path box as handled, so its TextBox does not refuse file
        /// drags.
        /// </summary>
        private void BtnCancel_PreviewDragOver(object sender, DragEventArgs e) {
            e.Handled = true;
        }
        #endregion
    }
}
