/*
 * Edits the top background, banner, folder plate and focus settings of the theme shown in this
 * window. Most control handlers copy one control's value into the shared theme object and then
 * call ChangeTitleAndWarning. The folder plate and focus sections use a
 * disable-all-then-enable-one helper that reads the theme's type. Colors are picked in a modeless
 * ColorSetSelectorPrototype held in a field, opened at the saved settings position. Its Closed
 * handler copies outputColor back into theme when isChanged is set and redraws the swatch; if
 * theme.IsChanged() it calls setTheme and checks the matching "use" radio button.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows;
using Forms = System.Windows.Forms;

using ThemeMaker.Properties;
using ThemeMaker.Views;

namespace ThemeMaker.Views
{
    /// <summary>
    /// RootWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class RootWindow : Window
    {
#region 背景(上)[背景画像] コントロール 操作後処理


        /// <summary>
        /// 背景画像作成方法を変更する
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント引数</param>
        private void ComboBox_UpBgImage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // まだ参照できない時は帰ります
            if( groupBox_UpBgFixImageFileName == null )
            {
                // Returns while this control field is still null. WPF can raise SelectionChanged
                // during window construction, before later controls are assigned, and setting
                // Visibility on a null field would throw.
                return;
            }

            //一旦 切換要素を全部非表示
            border_UpBgUnselectedImageDescription.Visibility = Visibility.Hidden;
            // All six mode panels are hidden first, so the switch only has to show the panels for
            // the chosen mode. Without this, panels from the previous mode would stay on screen.
            // Hidden, unlike Collapsed, keeps their layout space.
            border_UpBgFixImageDescription.Visibility = Visibility.Hidden;
            groupBox_UpBgFixImageFileName.Visibility = Visibility.Hidden;
            border_UpBgPanoramaImageDescription.Visibility = Visibility.Hidden;
            groupBox_UpBgPanoramaImageFileName.Visibility = Visibility.Hidden;
            groupBox_UpBgPanoramaMoveType.Visibility = Visibility.Hidden;


            // The index maps to eBgImageSizeType by position: 0 is None, 1 is Fix, 2 is Panorama,
            // so the combo's item order must match. For example, index 2 stores Panorama and shows
            // the description, file name and move type groups.
            switch ( comboBox_UpBgImageType.SelectedIndex )
            {
            case 0: // 画像を使わない
                theme.UpBgImageSizeType = eBgImageSizeType.None;
                border_UpBgUnselectedImageDescription.Visibility = Visibility.Visible;
                break;
            case 1: // 縦横固定長
                theme.UpBgImageSizeType = eBgImageSizeType.Fix;
                border_UpBgFixImageDescription.Visibility = Visibility.Visible;
                groupBox_UpBgFixImageFileName.Visibility = Visibility.Visible;
                break;
            case 2: // 横スクロール
                theme.UpBgImageSizeType = eBgImageSizeType.Panorama;
                border_UpBgPanoramaImageDescription.Visibility = Visibility.Visible;
                groupBox_UpBgPanoramaImageFileName.Visibility = Visibility.Visible;
                groupBox_UpBgPanoramaMoveType.Visibility = Visibility.Visible;
                break;
            // Any other index, such as -1 when nothing is selected, leaves the theme unchanged and
            // every panel hidden.
            default: // ありえないけど安全策に
                break;
            }

            // Runs after every branch, including default.
            ChangeTitleAndWarning();
        }

        /// <summary>
        /// 背景の移動方法を変更する
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント引数</param>
        private void radioButton_BGUpAnimNormal_Checked(object sender, RoutedEventArgs e)
        {
            // Skips the update while theme is still null, which can happen while checked radio
            // buttons fire during construction.
            if( theme != null )
            {
                theme.UpBgSlidePanoramaMoveType = eBgMoveType.Normal;
                ChangeTitleAndWarning();
            }
        }
        /// <summary>
        /// Together with the handler above, this decides the panorama move type. Whichever radio
        /// was checked last sets the stored value.
        /// </summary>
        private void radioButton_BGUpAnimFloat_Checked(object sender, RoutedEventArgs e)
        {
            theme.UpBgSlidePanoramaMoveType = eBgMoveType.Float;
            ChangeTitleAndWarning();
        }

#endregion
#region 背景(上)[データ] コントロール 操作後処理

        /// <summary>
        /// 背景(上)データ 1/4
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント引数</param>
        private void radioButton_BannerBgAlphaFlat_Checked(object sender, RoutedEventArgs e)
        {
            // The three handlers of this group each write one eBannerAlphaType value to
            // BannerBgAlphaType. Only the null check on this one guards against an unassigned
            // theme.
            if( theme != null )
            {
                theme.BannerBgAlphaType = eBannerAlphaType.Flat;
                ChangeTitleAndWarning();
            }
        }
        /// <summary>
        /// Stores Normal for the banner base alpha type.
        /// </summary>
        private void radioButton_BannerBgAlphaNormal_Checked(object sender, RoutedEventArgs e)
        {
            theme.BannerBgAlphaType = eBannerAlphaType.Normal;
            ChangeTitleAndWarning();
        }
        /// <summary>
        /// Stores Soft for the banner base alpha type.
        /// </summary>
        private void radioButton_BannerBgAlphaSoft_Checked(object sender, RoutedEventArgs e)
        {
            theme.BannerBgAlphaType = eBannerAlphaType.Soft;
            ChangeTitleAndWarning();
        }

        /// <summary>
        /// 背景(上)データ 2/4
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント引数</param>
        private void radioButton_BannerBgGradAlphaFlat_Checked(object sender, RoutedEventArgs e)
        {
            // Same pattern as the group above, applied to BannerBgGradAlphaType.
            if( theme != null )
            {
                theme.BannerBgGradAlphaType = eBannerAlphaType.Flat;
                ChangeTitleAndWarning();
            }
        }
        /// <summary>
        /// Stores Normal for the gradient alpha type.
        /// </summary>
        private void radioButton_BannerBgGradAlphaNormal_Checked(object sender, RoutedEventArgs e)
        {
            theme.BannerBgGradAlphaType = eBannerAlphaType.Normal;
            ChangeTitleAndWarning();
        }
        /// <summary>
        /// Stores Soft for the gradient alpha type.
        /// </summary>
        private void radioButton_BannerBgGradAlphaSoft_Checked(object sender, RoutedEventArgs e)
        {
            theme.BannerBgGradAlphaType = eBannerAlphaType.Soft;
            ChangeTitleAndWarning();
        }

        /// <summary>
        /// 背景(上)データ 3/4
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント引数</param>
        private void radioButton_BannerBgAlpha2Flat_Checked(object sender, RoutedEventArgs e)
        {
            // Same pattern again, applied to BannerBgAlpha2Type.
            if( theme != null )
            {
                theme.BannerBgAlpha2Type = eBannerAlphaType.Flat;
                ChangeTitleAndWarning();
            }
        }
        /// <summary>
        /// Stores Normal for the second alpha type.
        /// </summary>
        private void radioButton_BannerBgAlpha2Normal_Checked(object sender, RoutedEventArgs e)
        {
            theme.BannerBgAlpha2Type = eBannerAlphaType.Normal;
            ChangeTitleAndWarning();
        }
        /// <summary>
        /// Stores Soft for the second alpha type.
        /// </summary>
        private void radioButton_BannerBgAlpha2Soft_Checked(object sender, RoutedEventArgs e)
        {
            theme.BannerBgAlpha2Type = eBannerAlphaType.Soft;
            ChangeTitleAndWarning();
        }


        /// <summary>
        ///  ファイル名の変更を決定...によるテーマの変更
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント引数</param>
        private void textBox_UpBGFixSizeImageFilePath_LostFocus(object sender, RoutedEventArgs e)
        {
            // The text is copied only when focus leaves the box, not on each keystroke, so the
            // theme sees a typed file name only after the user moves away. The string is stored as
            // typed.
            theme.UpBgFixSizeImageName = textBox_UpBGFixSizeImageFilePath.Text;
            ChangeTitleAndWarning();
        }
        /// <summary>
        /// Same LostFocus copy, for the panorama image name.
        /// </summary>
        private void textBox_UpBGPanoramaSizeImageFilePath_LostFocus(object sender, RoutedEventArgs e)
        {
            theme.UpBgPanoramaSizeImageName = textBox_UpBGPanoramaSizeImageFilePath.Text;
            ChangeTitleAndWarning();
        }
        /// <summary>
        /// Same LostFocus copy, for pattern image name 1.
        /// </summary>
        private void textBox_BannerBgImage1FilePath_LostFocus(object sender, RoutedEventArgs e)
        {
            theme.UpBgPatternImageName1 = textBox_BannerBgImage1FilePath.Text;
            ChangeTitleAndWarning();
        }
        /// <summary>
        /// Same LostFocus copy, for pattern image name 2.
        /// </summary>
        private void textBox_BannerBgImage2FilePath_LostFocus(object sender, RoutedEventArgs e)
        {
            theme.UpBgPatternImageName2 = textBox_BannerBgImage2FilePath.Text;
            ChangeTitleAndWarning();
        }

        private void checkBox_BannerBgUseImage_Checked(object sender, RoutedEventArgs e)
        {
            // Marks pattern images as used and shows the first image, count and second file name
            // groups.
            theme.UpBgPatternUseImage = eCommonType.Use;

            GroupBox_BGUp_Pattern_Image1.Visibility = Visibility.Visible;
            GroupBox_BGUp_Pattern_Num.Visibility = Visibility.Visible;
            // This makes the second file name group visible. Whether it is enabled is decided
            // separately by the pattern count radio handlers below.
            groupBox_BannerBgImage2FileName.Visibility = Visibility.Visible;

            ChangeTitleAndWarning();
        }

        private void checkBox_BannerBgUseImage_Unchecked(object sender, RoutedEventArgs e)
        {
            // The theme update is guarded by the null check, but the hiding below is not. The
            // groups are hidden even while theme does not yet exist.
            if( theme != null )
            {
                theme.UpBgPatternUseImage = eCommonType.None;
                ChangeTitleAndWarning();
            }
            // Reverses the three Visibility changes made by the Checked handler above.
            GroupBox_BGUp_Pattern_Image1.Visibility = Visibility.Hidden;
            GroupBox_BGUp_Pattern_Num.Visibility = Visibility.Hidden;
            groupBox_BannerBgImage2FileName.Visibility = Visibility.Hidden;

        }

        private void radioButton_BannerBgPatternNum2_Checked(object sender, RoutedEventArgs e)
        {
            // Selecting two patterns turns on the second image file name group.
            theme.BannerBgUse2PatternImage = eCommonType.Use;

            //有効化（IsEnabled）となると、半透明(0.4）になるが、背景画像無効の時とは区別したいので…。
            groupBox_BannerBgImage2FileName.IsEnabled = true;
            // enableOpacity and accentBorderBrush mark the group as active. The one-pattern
            // handler below sets all three properties back to the disabled look.
            groupBox_BannerBgImage2FileName.Opacity = enableOpacity;
            groupBox_BannerBgImage2FileName.BorderBrush = accentBorderBrush;


            ChangeTitleAndWarning();
        }

        private void radioButton_BannerBgPatternNum1_Checked(object sender, RoutedEventArgs e)
        {
            if( theme != null )
            {
                theme.BannerBgUse2PatternImage = eCommonType.None;
                ChangeTitleAndWarning();
            }
            // Checked separately from theme, because this radio's Checked can fire before the
            // group box field has been assigned.
            if( groupBox_BannerBgImage2FileName != null )
            {
                // Disabling the group and applying disableOpacity and disableBorderBrush returns
                // it to the look used for an unused setting.
                groupBox_BannerBgImage2FileName.IsEnabled = false;
                groupBox_BannerBgImage2FileName.Opacity = disableOpacity;
                groupBox_BannerBgImage2FileName.BorderBrush = disableBorderBrush;
            }
        }
#endregion
#region 背景(上)[グラデ] コントロール 操作後処理

        /// <summary>
        /// 値の最小変化量分動いたらテーマを変更
        /// フォーカスが移った時の変更も可能に
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント引数</param>
        private void slider_BannerBgGradAlpha_LostFocus(object sender, RoutedEventArgs e)
        {
            // The (int) cast truncates toward zero, so a slider value of 127.8 is stored as 127.
            // LostFocus and ValueChanged write the same value, so either event brings the theme up
            // to date.
            theme.BannerBgGradAlphaVal = (int)slider_BannerBgGradAlpha.Value;
            ChangeTitleAndWarning();
        }
        private void slider_BannerBgGradAlpha_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Fires on every value change, so dragging the slider calls ChangeTitleAndWarning
            // repeatedly.
            theme.BannerBgGradAlphaVal = (int)slider_BannerBgGradAlpha.Value;
            ChangeTitleAndWarning();
        }
#endregion

#region 背景(上)[ベース] コントロール 操作後処理

        /// <summary>
        /// 値の最小変化量分動いたらテーマを変更
        /// フォーカスが移った時の変更も可能に
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント引数</param>
        private void slider_BannerBgAlpha_LostFocus(object sender, RoutedEventArgs e)
        {
            // Same truncating copy as the gradient slider, for the base alpha value. For example,
            // 200.9 is stored as 200.
            theme.BannerBgAlphaVal = (int)slider_BannerBgAlpha.Value;
            ChangeTitleAndWarning();
        }
        private void slider_BannerBgAlpha_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Runs on each value change while dragging.
            theme.BannerBgAlphaVal = (int)slider_BannerBgAlpha.Value;
            ChangeTitleAndWarning();
        }
#endregion
#region フォルダプレート[フォルダプレート] 色選択ウィンドウ操作後処理

#region フォルダプレート UI ：データ縮小に伴い追加

        /// <summary>
        /// Pushes the theme into the folder plate controls. Checking a radio that was not already
        /// checked raises its Checked handler, which writes the same type back and refreshes the
        /// enabled state. Then both color swatches are redrawn.
        /// </summary>
        private void SetThemeViewerFolderPlate()
        {
            // A value other than None or Use leaves both radio buttons as they are.
            switch( theme.FolderPlateType )
            {
            case eCommonType.None:
                radioButton_FolderPlateNone.IsChecked = true;
                break;
            case eCommonType.Use:
                radioButton_FolderPlateUse.IsChecked = true;
                break;
            default:
            break;
            }
            // The swatches are redrawn whatever the plate type is.
            SetFolderPlateNormalColorViewer();
            SetFolderPlateCloseColorViewer();
        }

        /// <summary>
        /// 有効無効
        /// </summary>
        private void checkInvalidFolderPlateUI()
        {
            // 未初期化の時は帰ります
            if( Enable_Category_FolderPlate_None == null )
            {
                // Returns while the controls are not created yet, since every line below touches
                // them.
                return;
            }

            // Both categories are reset to disabled first, so switching from Use to None leaves no
            // Use group looking active.
            Enable_Category_FolderPlate_None.IsEnabled = false;
            GroupBox_FolderPlate_None.BorderBrush = disableBorderBrush;
            Enable_Category_FolderPlate_None.Opacity = disableOpacity;
                        
            Enable_Category_FolderPlate_Use.IsEnabled = false;
            GroupBox_FolderPlate_Use.BorderBrush = disableBorderBrush;
            GroupBox_FolderPlate_Normal.BorderBrush =  disableBorderBrush;
            GroupBox_FolderPlate_Close.BorderBrush =  disableBorderBrush;
            Enable_Category_FolderPlate_Use.Opacity = disableOpacity;

            
            // For example, with Use the Use panel becomes enabled at enableOpacity and the Normal
            // and Close groups get the accent border. A value other than None or Use leaves both
            // categories disabled.
            switch( theme.FolderPlateType )
            {
            case eCommonType.None:
                Enable_Category_FolderPlate_None.IsEnabled = true;
                GroupBox_FolderPlate_None.BorderBrush = enableBorderBrush;
                Enable_Category_FolderPlate_None.Opacity = enableOpacity;
                break;
            case eCommonType.Use:
                Enable_Category_FolderPlate_Use.IsEnabled = true;
                GroupBox_FolderPlate_Use.BorderBrush = enableBorderBrush;
                GroupBox_FolderPlate_Normal.BorderBrush = accentBorderBrush;
                GroupBox_FolderPlate_Close.BorderBrush = accentBorderBrush;
                Enable_Category_FolderPlate_Use.Opacity = enableOpacity;
                break;
            default:
                break;
            }
        }

        /// <summary>
        /// Stores None before calling checkInvalidFolderPlateUI. The helper reads
        /// theme.FolderPlateType, so reversing the two calls would show the previous state.
        /// </summary>
        private void RadioButton_Checked_10(object sender, RoutedEventArgs e)
        {
            if( theme != null )
            {
                theme.FolderPlateType = eCommonType.None;
                checkInvalidFolderPlateUI();//フォルダプレートでは有りモドキ
                ChangeTitleAndWarning();
            }
        }

        /// <summary>
        /// Stores Use, then refreshes the enabled state and the title in that order.
        /// </summary>
        private void RadioButton_Checked_11(object sender, RoutedEventArgs e)
        {
            theme.FolderPlateType = eCommonType.Use;
            checkInvalidFolderPlateUI();//フォルダプレートでは有りモドキ
            ChangeTitleAndWarning();
        }
#endregion

#region フォルダプレート収入源：[フォルダプレート][通常時]

        /// <summary>
        /// Reuses the open selector while it is visible. Once it has closed it is no longer
        /// visible, so the next click builds a fresh window in the same field.
        /// </summary>
        private void Rectangle_MouseDown_13(object sender, MouseButtonEventArgs e)
        {
            // 二個以上立たないように
            if( colorSelector_FolderPlateNormal == null || !colorSelector_FolderPlateNormal.IsVisible )
            {
                // 子ウィンドウたちの生成
                colorSelector_FolderPlateNormal = new ColorSetSelectorPrototype();
                // An owned window stays above this window and is closed together with it.
                colorSelector_FolderPlateNormal.Owner = this;
                colorSelector_FolderPlateNormal.Title = Properties.Resources.ColorSet_Name + " - " + Properties.Resources.FolderPlate_Name + "(" + Properties.Resources.FolderPlate_Color_Plate + ")";
                // The selector shares this window's templateColors and starts from the theme's
                // current normal plate color.
                colorSelector_FolderPlateNormal.templateColors = templateColors;
                colorSelector_FolderPlateNormal.origColor = theme.FolderPlateNormalColor;

                // 保存しておいたウィンドウ位置を復元する
                colorSelector_FolderPlateNormal.Top = Properties.Settings.Default.ColorSetWindowY;
                // All three selectors read the same ColorSetWindowX/Y settings, so each one opens
                // at the same saved spot.
                colorSelector_FolderPlateNormal.Left = Properties.Settings.Default.ColorSetWindowX;

                // Show is modeless and returns at once, so the chosen color reaches the theme only
                // through this Closed subscription.
                colorSelector_FolderPlateNormal.Closed += FolderPlateNormalColorSelector_Closed;
                colorSelector_FolderPlateNormal.Show();
            }
        }

        /// <summary>
        /// Reads the selector through the field rather than sender. The field still refers to the
        /// closing window, because a new one is created only after this one stops being visible.
        /// </summary>
        private void FolderPlateNormalColorSelector_Closed(object sender, EventArgs e)
        {
            if( colorSelector_FolderPlateNormal.isChanged )
            {
                // Copies the chosen color only when the selector reports isChanged, so closing
                // without a change leaves the theme alone.
                theme.FolderPlateNormalColor = colorSelector_FolderPlateNormal.outputColor;
                SetFolderPlateNormalColorViewer();
            
                // ここで、テーマの変更チェック
                if( theme.IsChanged() )
                {
                    // When the theme reports changes, setTheme re-applies it. Checking the Use
                    // radio then raises its Checked handler if it was unchecked, which stores Use
                    // and refreshes the enabled state and the title.
                    setTheme();
                    // フォルダプレート有りが有効になるので
                    radioButton_FolderPlateUse.IsChecked = true;
                }
            }

            // Unsubscribing releases the closed window from this handler. Each new selector gets
            // its own subscription when it is opened.
            colorSelector_FolderPlateNormal.Closed -= FolderPlateNormalColorSelector_Closed;
        }


        /// <summary>
        /// Redraws the swatch from MainColorBrush. For example, MainColor (255, 128, 0) sets the
        /// RGB label to the Common_ColorRGB text followed by " R:255 G:128 B:0".
        /// </summary>
        private void SetFolderPlateNormalColorViewer()
        {
            rect_FolderPlateNormalSelect.Fill = theme.FolderPlateNormalColor.MainColorBrush;
            label_FolderPlateNormalColorSetName.Text =
                Properties.Resources.Common_ColorSetName + theme.FolderPlateNormalColor.Name;
            label_FolderPlateNormalColorRGB.Text =
                Properties.Resources.Common_ColorRGB + " R:" + theme.FolderPlateNormalColor.MainColor.R +
                                          " G:" + theme.FolderPlateNormalColor.MainColor.G +
                                          " B:" + theme.FolderPlateNormalColor.MainColor.B;
        }
#endregion
#region フォルダプレート収入源：[フォルダプレート][閉じた時]

        /// <summary>
        /// Same open-or-reuse flow as the normal color, for the closed-plate color, with
        /// FolderPlate_Color_Close in the title.
        /// </summary>
        private void Rectangle_MouseDown_14(object sender, MouseButtonEventArgs e)
        {
            // 二個以上立たないように
            if( colorSelector_FolderPlateClose == null || !colorSelector_FolderPlateClose.IsVisible )
            {
                // 子ウィンドウたちの生成
                colorSelector_FolderPlateClose = new ColorSetSelectorPrototype();
                colorSelector_FolderPlateClose.Owner = this;
                colorSelector_FolderPlateClose.Title = Properties.Resources.ColorSet_Name + " - " + Properties.Resources.FolderPlate_Name + "(" + Properties.Resources.FolderPlate_Color_Close + ")";
                colorSelector_FolderPlateClose.templateColors = templateColors;
                colorSelector_FolderPlateClose.origColor = theme.FolderPlateCloseColor;

                // 保存しておいたウィンドウ位置を復元する
                colorSelector_FolderPlateClose.Top = Properties.Settings.Default.ColorSetWindowY;
                colorSelector_FolderPlateClose.Left = Properties.Settings.Default.ColorSetWindowX;

                colorSelector_FolderPlateClose.Closed += FolderPlateCloseColorSelector_Closed;
                colorSelector_FolderPlateClose.Show();
            }
        }

        /// <summary>
        /// Copies the closed-plate color back only when isChanged is set, then redraws its swatch.
        /// </summary>
        private void FolderPlateCloseColorSelector_Closed(object sender, EventArgs e)
        {
            if( colorSelector_FolderPlateClose.isChanged )
            {
                theme.FolderPlateCloseColor = colorSelector_FolderPlateClose.outputColor;
                SetFolderPlateCloseColorViewer();

                // ここで、テーマの変更チェック
                if( theme.IsChanged() )
                {
                    // Same follow-up as the normal color: re-apply the theme, then check the Use
                    // radio.
                    setTheme();
                    // フォルダプレート有りが有効になるので
                    radioButton_FolderPlateUse.IsChecked = true;
                }

            }

            // Detaches the handler from the closed window.
            colorSelector_FolderPlateClose.Closed -= FolderPlateCloseColorSelector_Closed;
        }


        /// <summary>
        /// Builds the closed-plate swatch and labels the same way as the normal plate, from
        /// FolderPlateCloseColor.
        /// </summary>
        private void SetFolderPlateCloseColorViewer()
        {
            rect_FolderPlateCloseSelect.Fill = theme.FolderPlateCloseColor.MainColorBrush;
            label_FolderPlateCloseColorSetName.Text =
                Properties.Resources.Common_ColorSetName + theme.FolderPlateCloseColor.Name;
            label_FolderPlateCloseColorRGB.Text =
                Properties.Resources.Common_ColorRGB + " R:" + theme.FolderPlateCloseColor.MainColor.R +
                                          " G:" + theme.FolderPlateCloseColor.MainColor.G +
                                          " B:" + theme.FolderPlateCloseColor.MainColor.B;
        }
#endregion
#endregion
#region フォーカス[フォーカス] 色選択ウィンドウ操作後処理

#region フォーカス UI ：データ縮小に伴い追加

        /// <summary>
        /// Focus counterpart of SetThemeViewerFolderPlate: it checks the radio matching CursorType
        /// and redraws the single focus swatch.
        /// </summary>
        private void SetThemeViewerFocus()
        {
            switch( theme.CursorType )
            {
            case eCommonType.None:
                radioButton_FocusNone.IsChecked = true;
                break;
            case eCommonType.Use:
                radioButton_FocusUse.IsChecked = true;
                break;
            default:
                break;
            }
            SetFocusColorViewer();
        }

        /// <summary>
        /// 有効無効
        /// </summary>
        private void checkInvalidFocusUI()
        {
            // 未初期化の時は帰ります
            if( Enable_Category_Focus_None == null )
            {
                return;
            }

            // Same disable-all-then-enable-one reset, covering the None and Use categories and the
            // focus color group.
            Enable_Category_Focus_None.IsEnabled = false;
            GroupBox_Focus_None.BorderBrush = disableBorderBrush;
            Enable_Category_Focus_None.Opacity = disableOpacity;
                        
            Enable_Category_Focus_Use.IsEnabled = false;
            GroupBox_Focus_Use.BorderBrush = disableBorderBrush;
            GroupBox_Focus_Color_Normal.BorderBrush =  disableBorderBrush;
            Enable_Category_Focus_Use.Opacity = disableOpacity;

            
            // With Use, the Use panel becomes enabled and the color group gets the accent border.
            // Other values leave both categories disabled.
            switch( theme.CursorType )
            {
            case eCommonType.None:
                Enable_Category_Focus_None.IsEnabled = true;
                GroupBox_Focus_None.BorderBrush = enableBorderBrush;
                Enable_Category_Focus_None.Opacity = enableOpacity;
                break;
            case eCommonType.Use:
                Enable_Category_Focus_Use.IsEnabled = true;
                GroupBox_Focus_Use.BorderBrush = enableBorderBrush;
                GroupBox_Focus_Color_Normal.BorderBrush = accentBorderBrush;
                Enable_Category_Focus_Use.Opacity = enableOpacity;
                break;
            default:
                break;
            }
        }

        /// <summary>
        /// Stores None for CursorType before the enable helper reads it, guarded against a null
        /// theme.
        /// </summary>
        private void RadioButton_Checked_15(object sender, RoutedEventArgs e)
        {
            if( theme != null )
            {
                theme.CursorType = eCommonType.None;
                checkInvalidFocusUI();//フォルダプレートでは有りモドキ
                ChangeTitleAndWarning();
            }
        }

        /// <summary>
        /// Stores Use for CursorType, then refreshes the enabled state and the title.
        /// </summary>
        private void RadioButton_Checked_16(object sender, RoutedEventArgs e)
        {
            theme.CursorType = eCommonType.Use;
            checkInvalidFocusUI();//フォルダプレートでは有りモドキ
            ChangeTitleAndWarning();
        }
#endregion

#region フォーカス収入源：[フォーカス] 色選択ウィンドウ操作後処理
        
        /// <summary>
        /// Same single-instance rule as the folder plate selectors: a new window is made only when
        /// none is visible.
        /// </summary>
        private void Rectangle_CursorColor_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // 二個以上立たないように
            if( colorSelector_Cursor == null || !colorSelector_Cursor.IsVisible )
            {
                // 子ウィンドウたちの生成
                colorSelector_Cursor = new ColorSetSelectorPrototype();
                colorSelector_Cursor.Owner = this;
                // The title joins the color set name with the focus name only, since focus has one
                // color.
                colorSelector_Cursor.Title = Properties.Resources.ColorSet_Name + " - " + Properties.Resources.Focus_Name;
                colorSelector_Cursor.templateColors = templateColors;
                // The selector starts from the theme's current cursor color.
                colorSelector_Cursor.origColor = theme.CursorColor;

                // 保存しておいたウィンドウ位置を復元する
                colorSelector_Cursor.Top = Properties.Settings.Default.ColorSetWindowY;
                colorSelector_Cursor.Left = Properties.Settings.Default.ColorSetWindowX;

                // The cursor color comes back only through this Closed handler, because Show does
                // not wait for the window.
                colorSelector_Cursor.Closed += FocusColorSelector_Closed;
                colorSelector_Cursor.Show();
            }
        }

        /// <summary>
        /// Writes the chosen cursor color back when isChanged is set. If the theme then reports
        /// changes, it re-applies the theme and checks the focus Use radio.
        /// </summary>
        private void FocusColorSelector_Closed(object sender, EventArgs e)
        {
            if( colorSelector_Cursor.isChanged )
            {
                theme.CursorColor = colorSelector_Cursor.outputColor;
                SetFocusColorViewer();

                // ここで、テーマの変更チェック
                if( theme.IsChanged() )
                {
                    // Checking radioButton_FocusUse can raise its Checked handler, which stores
                    // Use for CursorType.
                    setTheme();
                    // フォーカス有りが有効になるので
                    radioButton_FocusUse.IsChecked = true;
                }

            }

            // Detaches the handler, so the finished selector no longer calls back into this
            // window.
            colorSelector_Cursor.Closed -= FocusColorSelector_Closed;
        }

        /// <summary>
        /// Fills the focus swatch and writes the color set name and the " R: G: B:" components of
        /// CursorColor.MainColor.
        /// </summary>
        private void SetFocusColorViewer()
        {
            rect_FocusSelect.Fill = theme.CursorColor.MainColorBrush;
            label_FocusColorSetName.Text =
                Properties.Resources.Common_ColorSetName + theme.CursorColor.Name;
            label_FocusColorRGB.Text =
                Properties.Resources.Common_ColorRGB + " R:" + theme.CursorColor.MainColor.R +
                                          " G:" + theme.CursorColor.MainColor.G +
                                          " B:" + theme.CursorColor.MainColor.B;
        }
#endregion
#endregion
    }
}
