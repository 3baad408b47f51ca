/*
 * WPF window code-behind whose only runtime behavior is swapping the text of its percent text
 * block.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ThemeMaker.Views
{
    /// <summary>
    /// Interaction logic for WaitWindow.xaml
    /// </summary>
    public partial class WaitWindow : Window
    {
        public WaitWindow()
        {
            // Creates textBlock_Percent from the XAML, so setPercentLabel works only after this
            // runs.
            InitializeComponent();
        }
        /// <summary>
        /// Replaces the whole text as given; as with any WPF control, call it on the window's UI
        /// thread.
        /// </summary>
        public void setPercentLabel(String _text)
        {
            textBlock_Percent.Text = _text;
        }
    }
}
