/*
 * Partial RootWindow logic for the title balloon, info, shop icon, LR button and folder settings,
 * keeping the shared theme object and the on-screen controls in step. SetThemeViewer* methods copy
 * theme values into radio buttons, text boxes and colour swatches, and SetTheme_Info copies the
 * info text boxes back. Radio Checked handlers write the chosen type into theme, then a
 * checkInvalid*UI method enables only the matching group and dims the rest, then
 * ChangeTitleAndWarning runs. Clicking a swatch opens a modeless ColorSetSelectorPrototype held in
 * a colorSelector_* field, and its Closed handler writes the picked colour back. Chosen TGA files
 * pass TgaChecker before their path is stored in theme.
 */
namespace ThemeMaker.Views
{
    using Common;
    using System;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Resources;
    using Mo;

    /// <summary>
    /// RootWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class RootWindow : Window
    {
        /// <summary>
        /// Selects the radio button matching theme.TitleBalloonType and then refreshes the colour
        /// swatch. Setting IsChecked to true raises that button's Checked handler when it was not
        /// already checked, so the handler writes the same type back into theme and refreshes the
        /// enabled groups.
        /// </summary>
        private void SetThemeViewerTitleBallon()
        {
            // A TitleBalloonType outside the three listed values checks no button and leaves the
            // current radio state as it is.
            switch (theme.TitleBalloonType)
            {
                case eTitleBalloonType.None:
                    radioButton_TitleBalloonNone.IsChecked = true;
                    break;
                case eTitleBalloonType.Color:
                    radioButton_TitleBalloonColor.IsChecked = true;
                    break;
                case eTitleBalloonType.Invisible:
                    radioButton_TitleBalloonInvisible.IsChecked = true;
                    break;
            }
            // The swatch is refreshed whatever the type, so the stored colour is shown even while
            // the Color group is dimmed.
            SetTitleBalloonColorViewer();
        }

        /// <summary>
        /// Enables only the title balloon group that matches theme.TitleBalloonType and dims the
        /// other two with the disabled border brush and opacity fields.
        /// </summary>
        private void checkInvalidTitleBallonUI()
        {
            // Returns without change while Enable_Category_TitileBalloon_None is still null. Only
            // this one element is tested, so the other named elements used below must be assigned
            // by the time it is.
            if (Enable_Category_TitileBalloon_None != null)
            {
                // All three groups are first set to the disabled look, so exactly one is turned
                // back on by the switch below. A type not listed there leaves all three disabled.
                Enable_Category_TitileBalloon_None.IsEnabled = false;
                GroupBox_titleBalloon_None.BorderBrush = disableBorderBrush;
                Enable_Category_TitileBalloon_None.Opacity = disableOpacity;

                Enable_Category_TitileBalloon_Color.IsEnabled = false;
                GroupBox_titleBalloon_Color.BorderBrush = disableBorderBrush;
                Enable_Category_TitileBalloon_Color.Opacity = disableOpacity;

                Enable_Category_TitileBalloon_Invisible.IsEnabled = false;
                GroupBox_titleBalloon_Invisible.BorderBrush = disableBorderBrush;
                Enable_Category_TitileBalloon_Invisible.Opacity = disableOpacity;

                // Re-enables the chosen group; for example TitleBalloonType Color gives the Color
                // group IsEnabled true, enableBorderBrush and enableOpacity, while None and
                // Invisible stay dimmed.
                switch (theme.TitleBalloonType)
                {
                    case eTitleBalloonType.None:
                        Enable_Category_TitileBalloon_None.IsEnabled = true;
                        GroupBox_titleBalloon_None.BorderBrush = enableBorderBrush;
                        Enable_Category_TitileBalloon_None.Opacity = enableOpacity;
                        break;
                    case eTitleBalloonType.Color:
                        Enable_Category_TitileBalloon_Color.IsEnabled = true;
                        GroupBox_titleBalloon_Color.BorderBrush = enableBorderBrush;
                        Enable_Category_TitileBalloon_Color.Opacity = enableOpacity;
                        break;
                    case eTitleBalloonType.Invisible:
                        Enable_Category_TitileBalloon_Invisible.IsEnabled = true;
                        GroupBox_titleBalloon_Invisible.BorderBrush = enableBorderBrush;
                        Enable_Category_TitileBalloon_Invisible.Opacity = enableOpacity;
                        break;
                }
            }
        }

        /// <summary>
        /// Checked handler for the "None" title balloon option: stores the type, updates which
        /// group is enabled, then calls ChangeTitleAndWarning.
        /// </summary>
        private void radioButton_TitleBalloonNone_Checked(object sender, RoutedEventArgs e)
        {
            // theme is tested for null here, so a Checked event raised before theme is assigned
            // leaves everything untouched.
            if (theme != null)
            {
                theme.TitleBalloonType = eTitleBalloonType.None;
                checkInvalidTitleBallonUI();
                ChangeTitleAndWarning();
            }
        }

        /// <summary>
        /// Checked handler for the "Invisible" option; same three steps as the None handler,
        /// without the null test on theme.
        /// </summary>
        private void radioButton_TitleBalloonInvisible_Checked(object sender, RoutedEventArgs e)
        {
            theme.TitleBalloonType = eTitleBalloonType.Invisible;
            checkInvalidTitleBallonUI();
            ChangeTitleAndWarning();
        }

        /// <summary>
        /// Checked handler for the colour option; it stores eTitleBalloonType.Color even though the
        /// handler name says Use.
        /// </summary>
        private void radioButton_TitleBalloonUse_Checked(object sender, RoutedEventArgs e)
        {
            theme.TitleBalloonType = eTitleBalloonType.Color;
            checkInvalidTitleBallonUI();
            ChangeTitleAndWarning();
        }

        /// <summary>
        /// Opens a modeless colour selector for the title balloon colour. A click while a selector
        /// from this field is still visible does nothing, so only one such window is open at a
        /// time.
        /// </summary>
        private void rect_TitleBalloon_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A selector that has been closed is no longer visible, so a new window is created on
            // the next click rather than reused.
            if (colorSelector_TitleBalloon == null || !colorSelector_TitleBalloon.IsVisible)
            {
                colorSelector_TitleBalloon = new ColorSetSelectorPrototype();
                colorSelector_TitleBalloon.Owner = this;
                colorSelector_TitleBalloon.Title = ThemeMaker.Properties.Resources.ColorSet_Name + " - " + ThemeMaker.Properties.Resources.TitleBalloon_Name;
                // The selector gets the shared template colour list and the current theme colour
                // as its starting point; it does not write to theme itself, the Closed handler
                // below does that.
                colorSelector_TitleBalloon.templateColors = templateColors;
                colorSelector_TitleBalloon.origColor = theme.TitleBalloonColor;
                // Every colour selector opens at the same position taken from the application
                // settings ColorSetWindowX and ColorSetWindowY.
                colorSelector_TitleBalloon.Top = ThemeMaker.Properties.Settings.Default.ColorSetWindowY;
                colorSelector_TitleBalloon.Left = ThemeMaker.Properties.Settings.Default.ColorSetWindowX;
                // Show rather than ShowDialog keeps the main window usable while the selector is
                // open; the result is picked up only when the Closed event fires.
                colorSelector_TitleBalloon.Closed += new EventHandler(TitleBalloonColorSelector_Closed);
                colorSelector_TitleBalloon.Show();
            }
        }

        /// <summary>
        /// Runs when the title balloon selector closes. The new colour is applied only when the
        /// selector reports isChanged, and the handler is always detached at the end.
        /// </summary>
        void TitleBalloonColorSelector_Closed(object sender, EventArgs e)
        {
            // When isChanged is false the stored colour and swatch stay as they were.
            if (colorSelector_TitleBalloon.isChanged)
            {
                theme.TitleBalloonColor = colorSelector_TitleBalloon.outputColor;
                SetTitleBalloonColorViewer();
                // Only when theme.IsChanged() returns true is setTheme called and the Color option
                // checked, which through its Checked handler makes TitleBalloonType Color.
                if (theme.IsChanged())
                {
                    setTheme();
                    radioButton_TitleBalloonColor.IsChecked = true;
                }
            }
            // Removing a newly created delegate works because delegates for the same method on the
            // same instance compare equal, so this detaches the handler added when the window was
            // opened.
            colorSelector_TitleBalloon.Closed -= new EventHandler(TitleBalloonColorSelector_Closed);
        }

        /// <summary>
        /// Shows theme.TitleBalloonColor in the swatch rectangle and two labels.
        /// </summary>
        private void SetTitleBalloonColorViewer()
        {
            rect_TitleBalloonSelect.Fill = theme.TitleBalloonColor.MainColorBrush;
            label_TitleBalloonColorSetName.Text = ThemeMaker.Properties.Resources.Common_ColorSetName + theme.TitleBalloonColor.Name;
            // Builds the RGB label from the main colour's byte components; for example a main
            // colour of (255, 128, 0) produces the Common_ColorRGB text followed by " R:255 G:128
            // B:0".
            label_TitleBalloonColorRGB.Text = ThemeMaker.Properties.Resources.Common_ColorRGB
                + " R:" + theme.TitleBalloonColor.MainColor.R.ToString()
                + " G:" + theme.TitleBalloonColor.MainColor.G.ToString()
                + " B:" + theme.TitleBalloonColor.MainColor.B.ToString();
        }

        /// <summary>
        /// Hides the three panels that the info menu can show.
        /// </summary>
        private void CloseAllSetting_Info()
        {
            Grid_InfoProjectSetting.Visibility = Visibility.Hidden;
            Grid_InfoIcon.Visibility = Visibility.Hidden;
            Grid_DesignRecommendRow.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Reacts to a new selection in the info menu: closes open settings, refreshes marks, title
        /// and warnings, stops any playing sound, then shows the panel for the chosen entry.
        /// </summary>
        private void listBox_MenuInfo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CloseAllSetting();
            SetMustInputCategoryMark();
            ChangeTitleAndWarning();

            StopSound();

            // Only a real selection clears the design and sound menus, so one menu holds the
            // selection at a time. When this list is itself reset to -1, the guard keeps it from
            // clearing the other two in turn.
            if (listBox_MenuInfo.SelectedIndex != -1)
            {
                listBox_MenuDesign.SelectedIndex = -1;
                listBox_MenuSound.SelectedIndex = -1;
            }

            // Only indices 0, 2 and 4 show a panel here; any other index, including -1, makes no
            // panel visible in this method.
            switch (listBox_MenuInfo.SelectedIndex)
            {
                case 0:
                    Grid_InfoProjectSetting.Visibility = Visibility.Visible;
                    break;
                case 2:
                    Grid_InfoIcon.Visibility = Visibility.Visible;
                    break;
                case 4:
                    Grid_DesignRecommendRow.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// Copies the four info strings from theme into their text boxes; SetTheme_Info performs
        /// the reverse copy.
        /// </summary>
        private void SetThemeViewer_Info()
        {
            textBox_CompanyName.Text = theme.CompanyName;
            textBox_CodeName.Text = theme.CodeName;
            textBox_ReportDate.Text = theme.ReportDate;
            textBox_IconFilePath.Text = theme.IconImageName;
        }

        /// <summary>
        /// Copies the four info text boxes back into theme without any validation; the checks live
        /// in CheckInfoInputText and CheckValidFormatInfo.
        /// </summary>
        private void SetTheme_Info()
        {
            theme.CompanyName = textBox_CompanyName.Text;
            theme.CodeName = textBox_CodeName.Text;
            theme.ReportDate = textBox_ReportDate.Text;
            theme.IconImageName = textBox_IconFilePath.Text;
        }

        /// <summary>
        /// Shows or hides the inline warning labels for the info fields based on the current text
        /// box contents. It only changes visibility and returns no result.
        /// </summary>
        public void CheckInfoInputText()
        {
            // The empty check uses plain string comparison, so a value of only spaces counts as
            // filled in.
            if (textBox_CompanyName.Text == "")
            {
                label_CompanyNameEmptyWarning.Visibility = Visibility.Visible;
            }
            else
            {
                label_CompanyNameEmptyWarning.Visibility = Visibility.Hidden;
            }

            if (textBox_CodeName.Text == "")
            {
                label_CodeNameEmptyWarning.Visibility = Visibility.Visible;
            }
            else
            {
                label_CodeNameEmptyWarning.Visibility = Visibility.Hidden;
            }

            // The pattern matches any character outside digits, ASCII letters and underscore;
            // "ab-c" shows the format warning because of '-'. An empty string has no such
            // character, so an empty name shows the empty warning but not the format warning.
            if (Regex.IsMatch(textBox_CompanyName.Text, @"[^0-9a-zA-Z_]+"))
            {
                label_CompanyNameFormatWarning.Visibility = Visibility.Visible;
            }
            else
            {
                label_CompanyNameFormatWarning.Visibility = Visibility.Hidden;
            }

            if (Regex.IsMatch(textBox_CodeName.Text, @"[^0-9a-zA-Z_]+"))
            {
                label_CodeNameFormatWarning.Visibility = Visibility.Visible;
            }
            else
            {
                label_CodeNameFormatWarning.Visibility = Visibility.Hidden;
            }

            // The date format warning is only evaluated when the field is not empty; with an empty
            // date the format label keeps whatever visibility it had before.
            if (textBox_ReportDate.Text == "")
            {
                label_ReportDateEmptyWarning.Visibility = Visibility.Visible;
            }
            else
            {
                label_ReportDateEmptyWarning.Visibility = Visibility.Hidden;

                // The length test together with eight \d in a row means the text must be exactly
                // eight digits: "12345678" passes, while "1234567" and "1234567a" show the
                // warning.
                if (textBox_ReportDate.Text.Length != 8 || !Regex.IsMatch(textBox_ReportDate.Text, @"\d\d\d\d\d\d\d\d"))
                {
                    label_ReportDateFormatWarning.Visibility = Visibility.Visible;
                }
                else
                {
                    label_ReportDateFormatWarning.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Returns false and sets errStr to the missing input message when any of the company name,
        /// code name or report date boxes is empty; errStr is left untouched on success.
        /// </summary>
        private bool CheckMustInputCategory(ref string errStr)
        {
            // Only the empty string fails here; the icon path is not part of this check.
            if ((textBox_CompanyName.Text == "") ||
                (textBox_CodeName.Text == "") ||
                (textBox_ReportDate.Text == ""))
            {
                errStr = ThemeMaker.Properties.Resources.Dialog_Err_NoInput_ReportFolderName_Long;
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Validates the three info fields in order and stops at the first failure, setting errStr
        /// to the same invalid-folder-name message for every kind of failure. On success errStr is
        /// not changed.
        /// </summary>
        private bool CheckValidFormatInfo(ref string errStr)
        {
            // A backslash in any of the three fields fails first. For the company and code names
            // the character class test below would reject it as well.
            if ((textBox_CompanyName.Text.IndexOf(@"\") >= 0) ||
                (textBox_CodeName.Text.IndexOf(@"\") >= 0) ||
                (textBox_ReportDate.Text.IndexOf(@"\") >= 0))
            {
                errStr = ThemeMaker.Properties.Resources.Dialog_Err_Invalid_ReportFolderName_Long;
                return false;
            }
            else if (Regex.IsMatch(textBox_CompanyName.Text, @"[^0-9a-zA-Z_]+") || Regex.IsMatch(textBox_CodeName.Text, @"[^0-9a-zA-Z_]+"))
            {
                errStr = ThemeMaker.Properties.Resources.Dialog_Err_Invalid_ReportFolderName_Long;
                return false;
            }
            else if (textBox_ReportDate.Text.Length != 8 || !Regex.IsMatch(textBox_ReportDate.Text, @"\d\d\d\d\d\d\d\d"))
            {
                errStr = ThemeMaker.Properties.Resources.Dialog_Err_Invalid_ReportFolderName_Long;
                return false;
            }
            // The three lengths are summed without any separators; with exactly eight date digits
            // this leaves at most 51 characters for the two names together.
            int maxLength = 59;
            // Worked example: a 30-character company name, a 22-character code name and an 8-digit
            // date give 60, which is over 59 and fails; 29 + 22 + 8 = 59 passes.
            if (textBox_CompanyName.Text.Length + textBox_CodeName.Text.Length + textBox_ReportDate.Text.Length > maxLength)
            {
                errStr = ThemeMaker.Properties.Resources.Dialog_Err_Invalid_ReportFolderName_Long;
                return false;
            }
            return true;
        }

        private void SetMustInputCategoryMark()
        {
            BitmapImage blank = new BitmapImage();
            BitmapImage check = new BitmapImage();
            
            blank.BeginInit();
            blank.UriSource = new Uri("../Resource/r_blank_mark.png", UriKind.Relative);
            blank.EndInit();

            check.BeginInit();
            check.UriSource = new Uri("../Resource/r_check_mark.png", UriKind.Relative);
            check.EndInit();
        }

        /// <summary>
        /// Validates a chosen TGA file as a shop icon and, if it passes, stores its full path in
        /// the text box and in theme.IconImageName.
        /// </summary>
        private void SetShopIconFilePath(string filePath)
        {
            // On failure a format error box is shown and both the text box and theme keep their
            // previous value.
            TgaCheckerResult result = TgaChecker.check(filePath, TgaType.ShopIcon);
            if (result.isFailure())
            {
                MessageBox.Show(this, ThemeMaker.Properties.Resources.Dialog_Err_Format_Long, ThemeMaker.Properties.Resources.Dialog_Err_Header);
                return;
            }

            // The text box is set first and theme then reads its value back, so both hold the same
            // full path.
            textBox_IconFilePath.Text = filePath;
            theme.IconImageName = textBox_IconFilePath.Text;
            ChangeTitleAndWarning();
        }

        /// <summary>
        /// Button handler that lets the user pick a TGA file for the shop icon; a null result from
        /// SelectFile, as on cancel, changes nothing.
        /// </summary>
        private void Button_IconFilePath_Click(object sender, RoutedEventArgs e)
        {
            string filePath = Mo.Common.SelectFile("Please Select TGA File", "*.tga");

            if (filePath != null)
            {
                SetShopIconFilePath(filePath);
            }
        }

        /// <summary>
        /// Drag-over handler for the icon path box. Marking the tunneling preview event handled
        /// stops the TextBox's own text drag handling from refusing the file, so a file drop can
        /// reach the Drop handler.
        /// </summary>
        private void IconFilePath_PreviewDragOver(object sender, DragEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Accepts a file dropped onto the icon path box. Data that is not a file list gives null
        /// from the as cast and is ignored.
        /// </summary>
        private void IconFilePath_Drop(object sender, DragEventArgs e)
        {
            // Only the first dropped file is used; any further files in the list are ignored.
            string[] s = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (s != null)
            {
                string filePath = s[0];
                // The extension comparison is case-sensitive, so a file ending in ".TGA" is
                // ignored without any message.
                if (Path.GetExtension(filePath) == ".tga")
                {
                    SetShopIconFilePath(filePath);
                }
            }
        }

        /// <summary>
        /// Typed-in paths are committed to theme when the box loses focus, without going through
        /// TgaChecker as the button and drop paths do.
        /// </summary>
        private void textBox_IconFilePath_LostFocus(object sender, RoutedEventArgs e)
        {
            theme.IconImageName = textBox_IconFilePath.Text;
            ChangeTitleAndWarning();
        }

        /// <summary>
        /// Commits the company name on focus loss; the three info text box handlers store the raw
        /// text and leave validation to the check methods.
        /// </summary>
        private void textBox_CompanyName_LostFocus(object sender, RoutedEventArgs e)
        {
            theme.CompanyName = textBox_CompanyName.Text;
            ChangeTitleAndWarning();
        }

        private void textBox_CodeName_LostFocus(object sender, RoutedEventArgs e)
        {
            theme.CodeName = textBox_CodeName.Text;
            ChangeTitleAndWarning();
        }

        private void textBox_ReportDate_LostFocus(object sender, RoutedEventArgs e)
        {
            theme.ReportDate = textBox_ReportDate.Text;
            ChangeTitleAndWarning();
        }

        /// <summary>
        /// Selects the LR button radio matching theme.LRButtonType and refreshes both of its colour
        /// swatches, the arrow and the base.
        /// </summary>
        private void SetThemeViewerLRButton()
        {
            switch (theme.LRButtonType)
            {
                case eCommonType.None:
                    radioButton_LRButtonNone.IsChecked = true;
                    break;
                case eCommonType.Use:
                    radioButton_LRButtonUse.IsChecked = true;
                    break;
            }

            // Both swatches are refreshed even when the type is None, so the stored colours stay
            // visible in the dimmed group.
            SetLRButtonArrowColorViewer();
            SetLRButtonBaseColorViewer();
        }

        /// <summary>
        /// Enables the LR button group matching theme.LRButtonType and dims the other one, using
        /// the same disable-all-then-enable pattern as the title balloon groups.
        /// </summary>
        private void checkInvalidLRButtonUI()
        {
            if (Enable_Category_LRButton_None != null)
            {
                Enable_Category_LRButton_None.IsEnabled = false;
                GroupBox_LRButton_None.BorderBrush = disableBorderBrush;
                Enable_Category_LRButton_None.Opacity = disableOpacity;

                Enable_Category_LRButton_Use.IsEnabled = false;
                GroupBox_LRButton_Use.BorderBrush = disableBorderBrush;
                // The arrow and base group boxes sit inside the Use group and are dimmed together
                // with it.
                GroupBox_LRButton_Arrow.BorderBrush = disableBorderBrush;
                GroupBox_LRButton_Base.BorderBrush = disableBorderBrush;
                Enable_Category_LRButton_Use.Opacity = disableOpacity;

                // A type other than None or Use leaves both groups disabled.
                switch (theme.LRButtonType)
                {
                    case eCommonType.None:
                        Enable_Category_LRButton_None.IsEnabled = true;
                        GroupBox_LRButton_None.BorderBrush = enableBorderBrush;
                        Enable_Category_LRButton_None.Opacity = enableOpacity;
                        break;
                    case eCommonType.Use:
                        Enable_Category_LRButton_Use.IsEnabled = true;
                        GroupBox_LRButton_Use.BorderBrush = enableBorderBrush;
                        // When Use is selected the inner arrow and base boxes get the accent
                        // border rather than the normal enabled one.
                        GroupBox_LRButton_Arrow.BorderBrush = accentBorderBrush;
                        GroupBox_LRButton_Base.BorderBrush = accentBorderBrush;
                        Enable_Category_LRButton_Use.Opacity = enableOpacity;
                        break;
                }
            }
        }

        /// <summary>
        /// Checked handler that sets LRButtonType to None, guarded against a null theme like the
        /// other None handlers.
        /// </summary>
        private void RadioButton_Checked_17(object sender, RoutedEventArgs e)
        {
            if (theme != null)
            {
                theme.LRButtonType = eCommonType.None;
                checkInvalidLRButtonUI();
                ChangeTitleAndWarning();
            }
        }

        /// <summary>
        /// Checked handler that sets LRButtonType to Use and refreshes the enabled groups.
        /// </summary>
        private void RadioButton_Checked_18(object sender, RoutedEventArgs e)
        {
            theme.LRButtonType = eCommonType.Use;
            checkInvalidLRButtonUI();
            ChangeTitleAndWarning();
        }

        /// <summary>
        /// Opens the colour selector for the LR button arrow colour, using the same open-once rule
        /// as the title balloon selector.
        /// </summary>
        private void Rectangle_MouseDown_5(object sender, MouseButtonEventArgs e)
        {
            if (colorSelector_LRButtonArrow == null || !colorSelector_LRButtonArrow.IsVisible)
            {
                colorSelector_LRButtonArrow = new ColorSetSelectorPrototype();
                colorSelector_LRButtonArrow.Owner = this;
                // The window title appends the arrow colour name in parentheses after the LR
                // button name to tell it apart from the base selector.
                colorSelector_LRButtonArrow.Title = ThemeMaker.Properties.Resources.ColorSet_Name + " - " + ThemeMaker.Properties.Resources.LRButton_Name + "(" + ThemeMaker.Properties.Resources.LRButton_Color_Arrow + ")";
                colorSelector_LRButtonArrow.templateColors = templateColors;
                colorSelector_LRButtonArrow.origColor = theme.LRButtonArrowColor;
                colorSelector_LRButtonArrow.Top = ThemeMaker.Properties.Settings.Default.ColorSetWindowY;
                colorSelector_LRButtonArrow.Left = ThemeMaker.Properties.Settings.Default.ColorSetWindowX;
                colorSelector_LRButtonArrow.Closed += new EventHandler(LRButtonArrowColorSelector_Closed);
                colorSelector_LRButtonArrow.Show();
            }
        }

        /// <summary>
        /// Applies the chosen arrow colour when the selector reports a change, then detaches this
        /// handler.
        /// </summary>
        void LRButtonArrowColorSelector_Closed(object sender, EventArgs e)
        {
            if (colorSelector_LRButtonArrow.isChanged)
            {
                theme.LRButtonArrowColor = colorSelector_LRButtonArrow.outputColor;
                SetLRButtonArrowColorViewer();
                if (theme.IsChanged())
                {
                    setTheme();
                    // Checking the Use option raises its Checked handler, which sets LRButtonType
                    // to Use, so editing either LR colour turns the LR button on.
                    radioButton_LRButtonUse.IsChecked = true;
                }
            }
            colorSelector_LRButtonArrow.Closed -= new EventHandler(LRButtonArrowColorSelector_Closed);
        }

        /// <summary>
        /// Shows theme.LRButtonArrowColor in its swatch, colour set name label and RGB label.
        /// </summary>
        private void SetLRButtonArrowColorViewer()
        {
            rect_LRButtonArrowSelect.Fill = theme.LRButtonArrowColor.MainColorBrush;
            label_LRButtonArrowColorSetName.Text = ThemeMaker.Properties.Resources.Common_ColorSetName + theme.LRButtonArrowColor.Name;
            label_LRButtonArrowColorRGB.Text = ThemeMaker.Properties.Resources.Common_ColorRGB
                + " R:" + theme.LRButtonArrowColor.MainColor.R.ToString()
                + " G:" + theme.LRButtonArrowColor.MainColor.G.ToString()
                + " B:" + theme.LRButtonArrowColor.MainColor.B.ToString();
        }

        /// <summary>
        /// Opens the colour selector for the LR button base colour; it has its own field, so the
        /// arrow and base selectors can be open at the same time.
        /// </summary>
        private void Rectangle_MouseDown_6(object sender, MouseButtonEventArgs e)
        {
            if (colorSelector_LRButtonBase == null || !colorSelector_LRButtonBase.IsVisible)
            {
                colorSelector_LRButtonBase = new ColorSetSelectorPrototype();
                colorSelector_LRButtonBase.Owner = this;
                colorSelector_LRButtonBase.Title = ThemeMaker.Properties.Resources.ColorSet_Name + " - " + ThemeMaker.Properties.Resources.LRButton_Name + "(" + ThemeMaker.Properties.Resources.LRButton_Color_Base + ")";
                colorSelector_LRButtonBase.templateColors = templateColors;
                colorSelector_LRButtonBase.origColor = theme.LRButtonBaseColor;
                colorSelector_LRButtonBase.Top = ThemeMaker.Properties.Settings.Default.ColorSetWindowY;
                colorSelector_LRButtonBase.Left = ThemeMaker.Properties.Settings.Default.ColorSetWindowX;
                colorSelector_LRButtonBase.Closed += new EventHandler(LRButtonBaseColorSelector_Closed);
                colorSelector_LRButtonBase.Show();
            }
        }

        /// <summary>
        /// Applies the chosen base colour when the selector reports a change, checks the Use option
        /// when theme.IsChanged() is true, then detaches this handler.
        /// </summary>
        void LRButtonBaseColorSelector_Closed(object sender, EventArgs e)
        {
            if (colorSelector_LRButtonBase.isChanged)
            {
                theme.LRButtonBaseColor = colorSelector_LRButtonBase.outputColor;
                SetLRButtonBaseColorViewer();
                if (theme.IsChanged())
                {
                    setTheme();
                    radioButton_LRButtonUse.IsChecked = true;
                }
            }
            colorSelector_LRButtonBase.Closed -= new EventHandler(LRButtonBaseColorSelector_Closed);
        }

        /// <summary>
        /// Shows theme.LRButtonBaseColor in its swatch and labels, in the same "R:.. G:.. B:.."
        /// format as the other viewers.
        /// </summary>
        private void SetLRButtonBaseColorViewer()
        {
            rect_LRButtonBaseSelect.Fill = theme.LRButtonBaseColor.MainColorBrush;
            label_LRButtonBaseColorSetName.Text = ThemeMaker.Properties.Resources.Common_ColorSetName + theme.LRButtonBaseColor.Name;
            label_LRButtonBaseColorRGB.Text = ThemeMaker.Properties.Resources.Common_ColorRGB
                + " R:" + theme.LRButtonBaseColor.MainColor.R.ToString()
                + " G:" + theme.LRButtonBaseColor.MainColor.G.ToString()
                + " B:" + theme.LRButtonBaseColor.MainColor.B.ToString();
        }

        /// <summary>
        /// Selects the folder radio matching theme.FolderType, refreshes the plain folder colour
        /// swatch, fills in both image path boxes and refreshes the image colour swatch.
        /// </summary>
        private void SetThemeViewerFolder()
        {
            switch (theme.FolderType)
            {
                case eFolderType.None:
                    radioButton_FolderNone.IsChecked = true;
                    break;
                case eFolderType.Color:
                    radioButton_FolderColor.IsChecked = true;
                    break;
                case eFolderType.Image:
                    radioButton_FolderImage.IsChecked = true;
                    break;
            }

            SetFolderNormalColorViewer();

            // The image paths are copied as stored in theme, which holds the full paths set by the
            // folder image setters.
            textBox_FolderCloseImageFilePath.Text = theme.FolderCloseImageName;
            textBox_FolderOpenImageFilePath.Text = theme.FolderOpenImageName;
            SetFolderImageColorViewer();
        }

        /// <summary>
        /// Enables the one folder group that matches theme.FolderType, None, Color or Image, and
        /// dims the other two.
        /// </summary>
        private void checkInvalidFolderUI()
        {
            if (Enable_Category_Folder_None != null)
            {
                Enable_Category_Folder_None.IsEnabled = false;
                GroupBox_Folder_None.BorderBrush = disableBorderBrush;
                Enable_Category_Folder_None.Opacity = disableOpacity;

                Enable_Category_Folder_Color.IsEnabled = false;
                GroupBox_Folder_Color.BorderBrush = disableBorderBrush;
                Enable_Category_Folder_Color.Opacity = disableOpacity;

                Enable_Category_Folder_Image.IsEnabled = false;
                GroupBox_Folder_Image.BorderBrush = disableBorderBrush;
                // The three inner boxes of the Image group are dimmed together with it and get the
                // accent border only when Image is the chosen type.
                GroupBox_Folder_Image_Normal.BorderBrush = disableBorderBrush;
                GroupBox_Folder_Image_Open.BorderBrush = disableBorderBrush;
                GroupBox_Folder_Image_Banner.BorderBrush = disableBorderBrush;
                Enable_Category_Folder_Image.Opacity = disableOpacity;

                switch (theme.FolderType)
                {
                    case eFolderType.None:
                        Enable_Category_Folder_None.IsEnabled = true;
                        GroupBox_Folder_None.BorderBrush = enableBorderBrush;
                        Enable_Category_Folder_None.Opacity = enableOpacity;
                        break;
                    case eFolderType.Color:
                        Enable_Category_Folder_Color.IsEnabled = true;
                        GroupBox_Folder_Color.BorderBrush = enableBorderBrush;
                        Enable_Category_Folder_Color.Opacity = enableOpacity;
                        break;
                    case eFolderType.Image:
                        Enable_Category_Folder_Image.IsEnabled = true;
                        GroupBox_Folder_Image.BorderBrush = enableBorderBrush;
                        GroupBox_Folder_Image_Normal.BorderBrush = accentBorderBrush;
                        GroupBox_Folder_Image_Open.BorderBrush = accentBorderBrush;
                        GroupBox_Folder_Image_Banner.BorderBrush = accentBorderBrush;
                        Enable_Category_Folder_Image.Opacity = enableOpacity;
                        break;
                }
            }
        }

        /// <summary>
        /// Checked handler that sets FolderType to None, guarded against a null theme.
        /// </summary>
        private void RadioButton_Checked_7(object sender, RoutedEventArgs e)
        {
            if (theme != null)
            {
                theme.FolderType = eFolderType.None;
                checkInvalidFolderUI();
                ChangeTitleAndWarning();
            }
        }

        /// <summary>
        /// Checked handler that sets FolderType to Color.
        /// </summary>
        private void RadioButton_Checked_8(object sender, RoutedEventArgs e)
        {
            theme.FolderType = eFolderType.Color;
            checkInvalidFolderUI();
            ChangeTitleAndWarning();
        }

        /// <summary>
        /// Checked handler that sets FolderType to Image; the folder image setters below also check
        /// this option after a successful pick.
        /// </summary>
        private void RadioButton_Checked_9(object sender, RoutedEventArgs e)
        {
            theme.FolderType = eFolderType.Image;
            checkInvalidFolderUI();
            ChangeTitleAndWarning();
        }

        /// <summary>
        /// Opens the colour selector for the plain folder colour, used when FolderType is Color.
        /// </summary>
        private void Rectangle_MouseDown_1(object sender, MouseButtonEventArgs e)
        {
            if (colorSelector_FolderNormal == null || !colorSelector_FolderNormal.IsVisible)
            {
                colorSelector_FolderNormal = new ColorSetSelectorPrototype();
                colorSelector_FolderNormal.Owner = this;
                colorSelector_FolderNormal.Title = ThemeMaker.Properties.Resources.ColorSet_Name + " - " + ThemeMaker.Properties.Resources.Folder_Name;
                colorSelector_FolderNormal.templateColors = templateColors;
                colorSelector_FolderNormal.origColor = theme.FolderColor;
                colorSelector_FolderNormal.Top = ThemeMaker.Properties.Settings.Default.ColorSetWindowY;
                colorSelector_FolderNormal.Left = ThemeMaker.Properties.Settings.Default.ColorSetWindowX;
                colorSelector_FolderNormal.Closed += new EventHandler(FolderNormalColorSelector_Closed);
                colorSelector_FolderNormal.Show();
            }
        }

        /// <summary>
        /// Applies the chosen plain folder colour when the selector reports a change; when
        /// theme.IsChanged() is true the Color option is checked, which switches FolderType to
        /// Color.
        /// </summary>
        void FolderNormalColorSelector_Closed(object sender, EventArgs e)
        {
            if (colorSelector_FolderNormal.isChanged)
            {
                theme.FolderColor = colorSelector_FolderNormal.outputColor;
                SetFolderNormalColorViewer();
                if (theme.IsChanged())
                {
                    setTheme();
                    // Checking this option runs the Color handler, which sets FolderType and
                    // refreshes which groups are enabled.
                    radioButton_FolderColor.IsChecked = true;
                }
            }
            colorSelector_FolderNormal.Closed -= new EventHandler(FolderNormalColorSelector_Closed);
        }

        /// <summary>
        /// Shows theme.FolderColor in its swatch, colour set name label and RGB label.
        /// </summary>
        private void SetFolderNormalColorViewer()
        {
            rect_FolderNormalSelect.Fill = theme.FolderColor.MainColorBrush;
            label_FolderNormalColorSetName.Text = ThemeMaker.Properties.Resources.Common_ColorSetName + theme.FolderColor.Name;
            label_FolderNormalColorRGB.Text = ThemeMaker.Properties.Resources.Common_ColorRGB
                + " R:" + theme.FolderColor.MainColor.R.ToString()
                + " G:" + theme.FolderColor.MainColor.G.ToString()
                + " B:" + theme.FolderColor.MainColor.B.ToString();
        }

        /// <summary>
        /// Opens the colour selector for the folder image colour; its window title uses the folder
        /// image banner name.
        /// </summary>
        private void Rectangle_FolderImageColor_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (colorSelector_FolderImage == null || !colorSelector_FolderImage.IsVisible)
            {
                colorSelector_FolderImage = new ColorSetSelectorPrototype();
                colorSelector_FolderImage.Owner = this;
                colorSelector_FolderImage.Title = ThemeMaker.Properties.Resources.ColorSet_Name + " - " + ThemeMaker.Properties.Resources.Folder_Image_Banner;
                colorSelector_FolderImage.templateColors = templateColors;
                colorSelector_FolderImage.origColor = theme.FolderImageColor;
                colorSelector_FolderImage.Top = ThemeMaker.Properties.Settings.Default.ColorSetWindowY;
                colorSelector_FolderImage.Left = ThemeMaker.Properties.Settings.Default.ColorSetWindowX;
                colorSelector_FolderImage.Closed += new EventHandler(FolderImageColorSelector_Closed);
                colorSelector_FolderImage.Show();
            }
        }

        /// <summary>
        /// Applies the chosen folder image colour when the selector reports a change and checks the
        /// Image option when theme.IsChanged() is true, then detaches this handler.
        /// </summary>
        void FolderImageColorSelector_Closed(object sender, EventArgs e)
        {
            if (colorSelector_FolderImage.isChanged)
            {
                theme.FolderImageColor = colorSelector_FolderImage.outputColor;
                SetFolderImageColorViewer();
                if (theme.IsChanged())
                {
                    setTheme();
                    radioButton_FolderImage.IsChecked = true;
                }
            }
            colorSelector_FolderImage.Closed -= new EventHandler(FolderImageColorSelector_Closed);
        }

        /// <summary>
        /// Shows theme.FolderImageColor in its swatch and labels.
        /// </summary>
        private void SetFolderImageColorViewer()
        {
            rect_FolderImageColorSelect.Fill = theme.FolderImageColor.MainColorBrush;
            label_FolderImageColorSetName.Text = ThemeMaker.Properties.Resources.Common_ColorSetName + theme.FolderImageColor.Name;
            label_FolderImageColorRGB.Text = ThemeMaker.Properties.Resources.Common_ColorRGB
                + " R:" + theme.FolderImageColor.MainColor.R.ToString()
                + " G:" + theme.FolderImageColor.MainColor.G.ToString()
                + " B:" + theme.FolderImageColor.MainColor.B.ToString();
        }

        /// <summary>
        /// Validates a closed-folder image and stores its path. It needs a TGA that passes
        /// TgaChecker for FolderCloseImage and whose file name is not in defaultTgaFileNameList.
        /// </summary>
        private void SetFolderCloseImageFilePath(string filePath)
        {
            TgaCheckerResult result = TgaChecker.check(filePath, TgaType.FolderCloseImage);
            if (result.isFailure())
            {
                MessageBox.Show(this, ThemeMaker.Properties.Resources.Dialog_Err_Format_Long, ThemeMaker.Properties.Resources.Dialog_Err_Header);
                return;
            }
            
            // The name test uses only the file name, so "D:\work\name.tga" is rejected when
            // "name.tga" is in the default list, whatever its directory.
            if(defaultTgaFileNameList.Contains(Path.GetFileName(filePath)))
            {
                MessageBox.Show(this, ThemeMaker.Properties.Resources.Dialog_Err_ConflictDefaultImage_Long, ThemeMaker.Properties.Resources.Dialog_Err_Header);
                return;
            }

            textBox_FolderCloseImageFilePath.Text = filePath;
            // Unlike the shop icon setter, theme receives filePath directly rather than reading it
            // back from the text box; both end up with the same full path.
            theme.FolderCloseImageName = filePath;

            // A successful pick selects the Image option, whose Checked handler sets FolderType to
            // Image when it was not already selected.
            radioButton_FolderImage.IsChecked = true;
            ChangeTitleAndWarning();
        }
        /// <summary>
        /// Same checks and steps as SetFolderCloseImageFilePath, but validated as FolderOpenImage
        /// and stored in the open-image box and theme.FolderOpenImageName.
        /// </summary>
        private void SetFolderOpenImageFilePath(string filePath)
        {
            TgaCheckerResult result = TgaChecker.check(filePath, TgaType.FolderOpenImage);
            if (result.isFailure())
            {
                MessageBox.Show(this, ThemeMaker.Properties.Resources.Dialog_Err_Format_Long, ThemeMaker.Properties.Resources.Dialog_Err_Header);
                return;
            }

            // A file whose name matches a default image name is refused with the conflict message,
            // and nothing is stored.
            if(defaultTgaFileNameList.Contains(Path.GetFileName(filePath)))
            {
                MessageBox.Show(this, ThemeMaker.Properties.Resources.Dialog_Err_ConflictDefaultImage_Long, ThemeMaker.Properties.Resources.Dialog_Err_Header);
                return;
            }

            textBox_FolderOpenImageFilePath.Text = filePath;
            theme.FolderOpenImageName = filePath;

            radioButton_FolderImage.IsChecked = true;
            ChangeTitleAndWarning();
        }

        /// <summary>
        /// Button handler that lets the user pick the closed-folder TGA; nothing changes when
        /// SelectFile returns null.
        /// </summary>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            string filePath = Mo.Common.SelectFile("Please Select TGA File", "*.tga");

            if (filePath != null)
            {
                SetFolderCloseImageFilePath(filePath);
            }
        }

        /// <summary>
        /// Marks the preview drag-over on the closed-image path box as handled so that a file drop
        /// can reach its Drop handler.
        /// </summary>
        private void FolderCloseImageFilePath_PreviewDragOver(object sender, DragEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Accepts a file dropped on the closed-image path box, using only the first dropped file.
        /// </summary>
        private void FolderCloseImageFilePath_Drop(object sender, DragEventArgs e)
        {
            string[] s = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (s != null)
            {
                string filePath = s[0];
                // As with the icon drop, only an exact lowercase ".tga" extension goes on to
                // SetFolderCloseImageFilePath; other files are ignored with no message.
                if (Path.GetExtension(filePath) == ".tga")
                {
                    SetFolderCloseImageFilePath(filePath);
                }
            }
        }
    }
}
