/*
 * Keeps the theme's bottom-button settings and the window's controls in step.
 * SetThemeViewerBottomButton copies theme.BottomButtonType into the None/Use radio buttons and
 * repaints both color previews. The radio handlers write the type back, recompute which option
 * group is enabled through checkInvalidBottomButtonUI, then call ChangeTitleAndWarning. Clicking
 * either color rectangle opens a non-modal ColorSetSelectorPrototype held in a field. Its Closed
 * handler copies the chosen color into theme, repaints that preview and, when theme reports
 * changes, reapplies the theme and selects the Use option. Shared state is the theme object, the
 * two selector fields and the enable/disable brushes and opacities.
 */
namespace ThemeMaker.Views
{
    #region Using Directives

    using System;
    using System.Windows;
    using System.Windows.Controls;



    #endregion

    /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow"]/*' />
    public partial class RootWindow : Window
    {
        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.SetThemeViewerBottomButton"]/*' />
        void SetThemeViewerBottomButton()
        {
            // Only None and Use are matched; any other BottomButtonType leaves both radio buttons
            // as they were.
            switch (theme.BottomButtonType)
            {
                case eCommonType.None:
                    radioButton_BottomButtonNone.IsChecked = true;
                    break;
                case eCommonType.Use:
                    radioButton_BottomButtonUse.IsChecked = true;
                    break;
            }

            // Both previews are repainted whatever the type is, so the shown colors match theme
            // even while their group is disabled.
            SetBottomButtonColorViewer();

            SetBottomButtonQuitColorViewer();

            return;
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.checkInvalidBottomButtonUI"]/*' />
        void checkInvalidBottomButtonUI()
        {
            // Only this one element is tested. While it is null the method changes nothing; once
            // it exists, the other named elements below are used without checks.
            if (Enable_Category_BottomButton_None != null)
            {
                // Both groups first get the disabled look, then the switch re-enables just the one
                // matching the type, so at most one group is active at a time.
                Enable_Category_BottomButton_None.IsEnabled = false;
                GroupBox_BottomButton_None.BorderBrush = disableBorderBrush;
                Enable_Category_BottomButton_None.Opacity = disableOpacity;

                Enable_Category_BottomButton_Use.IsEnabled = false;
                GroupBox_BottomButton_Use.BorderBrush = disableBorderBrush;
                // The Normal and Close color groups take the disabled border here and get the
                // accent border only in the Use case.
                GroupBox_BottomButton_Normal.BorderBrush = disableBorderBrush;
                GroupBox_BottomButton_Close.BorderBrush = disableBorderBrush;
                Enable_Category_BottomButton_Use.Opacity = disableOpacity;

                switch (theme.BottomButtonType)
                {
                    case eCommonType.None:
                        Enable_Category_BottomButton_None.IsEnabled = true;
                        GroupBox_BottomButton_None.BorderBrush = enableBorderBrush;
                        Enable_Category_BottomButton_None.Opacity = enableOpacity;
                        break;
                    case eCommonType.Use:
                        Enable_Category_BottomButton_Use.IsEnabled = true;
                        GroupBox_BottomButton_Use.BorderBrush = enableBorderBrush;
                        GroupBox_BottomButton_Normal.BorderBrush = accentBorderBrush;
                        GroupBox_BottomButton_Close.BorderBrush = accentBorderBrush;
                        Enable_Category_BottomButton_Use.Opacity = enableOpacity;
                        break;
                    // Any other type value leaves both groups disabled.
                    default:
                        break;
                }
            }

            return;
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.RadioButton_Checked_19"]/*' />
        void RadioButton_Checked_19(object sender, RoutedEventArgs e)
        {
            // Skips the update when no theme has been loaded yet.
            if (theme != null)
            {
                theme.BottomButtonType = eCommonType.None;
                // Enabled state is recomputed after the type is stored, because
                // checkInvalidBottomButtonUI reads theme.BottomButtonType.
                checkInvalidBottomButtonUI();
                ChangeTitleAndWarning();
            }
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.RadioButton_Checked_20"]/*' />
        void RadioButton_Checked_20(object sender, RoutedEventArgs e)
        {
            theme.BottomButtonType = eCommonType.Use;
            checkInvalidBottomButtonUI();
            ChangeTitleAndWarning();
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.Rectangle_MouseDown_8"]/*' />
        void Rectangle_MouseDown_8(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A new selector is created only when none exists or the previous one is no longer
            // visible. Clicking again while it is open does nothing, so at most one normal-color
            // selector is shown.
            if ((colorSelector_BottomButtonNormal == null) || (colorSelector_BottomButtonNormal.IsVisible == false))
            {
                colorSelector_BottomButtonNormal = new ColorSetSelectorPrototype();
                colorSelector_BottomButtonNormal.Owner = this;
                // Title is the color-set label, a dash, then the bottom-button label with the
                // normal-color label in parentheses.
                colorSelector_BottomButtonNormal.Title = Properties.Resources.ColorSet_Name + " - " + Properties.Resources.BottomButton_Name + "(" + Properties.Resources.BottomButton_Color_Normal + ")";
                colorSelector_BottomButtonNormal.templateColors = templateColors;
                // The current theme color is the starting value; the result comes back through
                // outputColor and isChanged in the Closed handler.
                colorSelector_BottomButtonNormal.origColor = theme.BottomButtonColor;
                // Position comes from saved user settings that the quit-color selector also reads,
                // so both open at the same spot.
                colorSelector_BottomButtonNormal.Top = Properties.Settings.Default.ColorSetWindowY;
                colorSelector_BottomButtonNormal.Left = Properties.Settings.Default.ColorSetWindowX;
                colorSelector_BottomButtonNormal.Closed += new EventHandler(BottomButtonColorSelector_Closed);
                // Show does not block; the chosen color is applied later in
                // BottomButtonColorSelector_Closed.
                colorSelector_BottomButtonNormal.Show();
            }
            return;
        }


        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.BottomButtonColorSelector_Closed"]/*' />
        void BottomButtonColorSelector_Closed(object sender, EventArgs e)
        {
            // Reads the field rather than sender; it still refers to the closed window, because
            // the field is replaced only when a new selector is opened.
            if (colorSelector_BottomButtonNormal.isChanged == true)
            {
                theme.BottomButtonColor = colorSelector_BottomButtonNormal.outputColor;
                SetBottomButtonColorViewer();
                // Only when theme reports changes is the theme reapplied and the Use option
                // selected; otherwise the radio buttons stay as they are.
                if (theme.IsChanged() == true)
                {
                    setTheme();
                    radioButton_BottomButtonUse.IsChecked = true;
                }
            }
            // Unsubscribing balances the += made when this instance was opened, since each opening
            // creates a new window with its own subscription.
            colorSelector_BottomButtonNormal.Closed -= BottomButtonColorSelector_Closed;
            return;
        }


        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.SetBottomButtonColorViewer"]/*' />
        void SetBottomButtonColorViewer()
        {
            // The preview shows the main color. For example, MainColor 255,128,0 gives the RGB
            // label prefix followed by " R:255 G:128 B:0".
            rect_BottomButtonSelect.Fill = theme.BottomButtonColor.MainColorBrush;
            label_BottomButtonColorSetName.Text = Properties.Resources.Common_ColorSetName + theme.BottomButtonColor.Name;
            label_BottomButtonColorRGB.Text = Properties.Resources.Common_ColorRGB + " R:" + theme.BottomButtonColor.MainColor.R + " G:" + theme.BottomButtonColor.MainColor.G + " B:" + theme.BottomButtonColor.MainColor.B;
            return;
        }


        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.rect_BottomButtonQuitSelect_MouseDown"]/*' />
        void rect_BottomButtonQuitSelect_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Same single-instance rule as the normal-color selector, applied to the quit color
            // field.
            if ((colorSelector_BottomButtonQuit == null) || (colorSelector_BottomButtonQuit.IsVisible == false))
            {
                colorSelector_BottomButtonQuit = new ColorSetSelectorPrototype();
                colorSelector_BottomButtonQuit.Owner = this;
                // Title uses the close-color label in parentheses instead of the normal-color one.
                colorSelector_BottomButtonQuit.Title = Properties.Resources.ColorSet_Name + " - " + Properties.Resources.BottomButton_Name + "(" + Properties.Resources.BottomButton_Color_Close + ")";
                colorSelector_BottomButtonQuit.templateColors = templateColors;
                colorSelector_BottomButtonQuit.origColor = theme.BottomButtonQuitColor;
                colorSelector_BottomButtonQuit.Top = Properties.Settings.Default.ColorSetWindowY;
                colorSelector_BottomButtonQuit.Left = Properties.Settings.Default.ColorSetWindowX;
                colorSelector_BottomButtonQuit.Closed += new EventHandler(BottomButtonQuitColorSelector_Closed);
                colorSelector_BottomButtonQuit.Show();
            }
            return;
        }


        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.BottomButtonQuitColorSelector_Closed"]/*' />
        void BottomButtonQuitColorSelector_Closed(object sender, EventArgs e)
        {
            // Mirrors BottomButtonColorSelector_Closed for BottomButtonQuitColor, including
            // selecting the Use option when theme reports changes.
            if (colorSelector_BottomButtonQuit.isChanged == true)
            {
                theme.BottomButtonQuitColor = colorSelector_BottomButtonQuit.outputColor;
                SetBottomButtonQuitColorViewer();
                if (theme.IsChanged() == true)
                {
                    setTheme();
                    radioButton_BottomButtonUse.IsChecked = true;
                }
            }
            // Removes the subscription added when this selector was opened.
            colorSelector_BottomButtonQuit.Closed -= BottomButtonQuitColorSelector_Closed;
            return;
        }


        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.SetBottomButtonQuitColorViewer"]/*' />
        void SetBottomButtonQuitColorViewer()
        {
            // Same layout as SetBottomButtonColorViewer, reading BottomButtonQuitColor instead.
            rect_BottomButtonQuitSelect.Fill = theme.BottomButtonQuitColor.MainColorBrush;

            label_BottomButtonQuitColorSetName.Text = Properties.Resources.Common_ColorSetName + theme.BottomButtonQuitColor.Name;
            label_BottomButtonQuitColorRGB.Text = Properties.Resources.Common_ColorRGB + " R:" + theme.BottomButtonQuitColor.MainColor.R + " G:" + theme.BottomButtonQuitColor.MainColor.G + " B:" + theme.BottomButtonQuitColor.MainColor.B;
            return;
        }

    }
}
