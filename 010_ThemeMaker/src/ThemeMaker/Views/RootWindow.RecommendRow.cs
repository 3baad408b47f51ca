/*
 * Maps the theme's recommend-row setting onto six radio buttons and back.
 * SetThemeViewerRecommendSetting checks the radio button for theme.RecommendRowNum. Each row
 * handler stores its row in theme and calls ChangeTitleAndWarning, and clicking a row's image only
 * checks that row's radio button. Two more handlers set theme.RecommendSettingType to None or Use,
 * then call checkInvalidRecommendSettingUI and ChangeTitleAndWarning.
 */
namespace ThemeMaker.Views
{
    #region Using Directives

    using System.Windows;
    using System.Windows.Controls;



    #endregion

    /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow"]/*' />
    public partial class RootWindow : Window
    {

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.SetThemeViewerRecommendSetting"]/*' />
        void SetThemeViewerRecommendSetting()
        {
            // Rows 1 to 6 each map to one radio button; any other value leaves all six as they
            // were. RecommendSettingType is not reflected by this method.
            switch (theme.RecommendRowNum)
            {
                case eRecommendRowType.Row1:
                    radioButton_RecommendRow_1.IsChecked = true;
                    break;
                case eRecommendRowType.Row2:
                    radioButton_RecommendRow_2.IsChecked = true;
                    break;
                case eRecommendRowType.Row3:
                    radioButton_RecommendRow_3.IsChecked = true;
                    break;
                case eRecommendRowType.Row4:
                    radioButton_RecommendRow_4.IsChecked = true;
                    break;
                case eRecommendRowType.Row5:
                    radioButton_RecommendRow_5.IsChecked = true;
                    break;
                case eRecommendRowType.Row6:
                    radioButton_RecommendRow_6.IsChecked = true;
                    break;
            }
            return;
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.checkInvalidRecommendSettingUI"]/*' />
        void checkInvalidRecommendSettingUI()
        {
            return;
        }


        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.RadioButton_RecommendRow_None_Checked"]/*' />
        void RadioButton_RecommendRow_None_Checked(object sender, RoutedEventArgs e)
        {
            // Does nothing while no theme is loaded.
            if (theme != null)
            {
                // The type is stored first, before the follow-up calls run.
                theme.RecommendSettingType = eCommonType.None;
                checkInvalidRecommendSettingUI();
                ChangeTitleAndWarning();
            }
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.RadioButton_RecommendRow_Use_Checked"]/*' />
        void RadioButton_RecommendRow_Use_Checked(object sender, RoutedEventArgs e)
        {
            // Same steps as the None handler, storing Use.
            theme.RecommendSettingType = eCommonType.Use;
            checkInvalidRecommendSettingUI();
            ChangeTitleAndWarning();
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.radioButton_RecommendRow_1_Checked"]/*' />
        void radioButton_RecommendRow_1_Checked(object sender, RoutedEventArgs e)
        {
            // Skips the update when no theme is loaded.
            if (theme != null)
            {
                // Each row handler writes only RecommendRowNum; RecommendSettingType is left as it
                // is.
                theme.RecommendRowNum = eRecommendRowType.Row1;
                ChangeTitleAndWarning();
            }
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.radioButton_RecommendRow_2_Checked"]/*' />
        void radioButton_RecommendRow_2_Checked(object sender, RoutedEventArgs e)
        {
            // The handlers for rows 2 to 6 follow the row 1 pattern, each with its own
            // eRecommendRowType value.
            theme.RecommendRowNum = eRecommendRowType.Row2;
            ChangeTitleAndWarning();
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.radioButton_RecommendRow_3_Checked"]/*' />
        void radioButton_RecommendRow_3_Checked(object sender, RoutedEventArgs e)
        {
            theme.RecommendRowNum = eRecommendRowType.Row3;
            ChangeTitleAndWarning();
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.radioButton_RecommendRow_4_Checked"]/*' />
        void radioButton_RecommendRow_4_Checked(object sender, RoutedEventArgs e)
        {
            theme.RecommendRowNum = eRecommendRowType.Row4;
            ChangeTitleAndWarning();
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.radioButton_RecommendRow_5_Checked"]/*' />
        void radioButton_RecommendRow_5_Checked(object sender, RoutedEventArgs e)
        {
            theme.RecommendRowNum = eRecommendRowType.Row5;
            ChangeTitleAndWarning();
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.radioButton_RecommendRow_6_Checked"]/*' />
        void radioButton_RecommendRow_6_Checked(object sender, RoutedEventArgs e)
        {
            theme.RecommendRowNum = eRecommendRowType.Row6;
            ChangeTitleAndWarning();
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.Image_RecommendRow_1_MouseDown"]/*' />
        void Image_RecommendRow_1_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only the radio button changes here; this method does not write
            // theme.RecommendRowNum. WPF raises Checked only when the state changes, so clicking
            // the image of the row already selected raises nothing.
            radioButton_RecommendRow_1.IsChecked = true;
            return;
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.Image_RecommendRow_2_MouseDown"]/*' />
        void Image_RecommendRow_2_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Same as the row 1 image handler, for row 2.
            radioButton_RecommendRow_2.IsChecked = true;
            return;
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.Image_RecommendRow_3_MouseDown"]/*' />
        void Image_RecommendRow_3_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Same as the row 1 image handler, for row 3.
            radioButton_RecommendRow_3.IsChecked = true;
            return;
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.Image_RecommendRow_4_MouseDown"]/*' />
        void Image_RecommendRow_4_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Same as the row 1 image handler, for row 4.
            radioButton_RecommendRow_4.IsChecked = true;
            return;
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.Image_RecommendRow_5_MouseDown"]/*' />
        void Image_RecommendRow_5_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Same as the row 1 image handler, for row 5.
            radioButton_RecommendRow_5.IsChecked = true;
            return;
        }


        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.Image_RecommendRow_6_MouseDown"]/*' />
        void Image_RecommendRow_6_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Same as the row 1 image handler, for row 6.
            radioButton_RecommendRow_6.IsChecked = true;
            return;
        }
    
    }
}
