/*
 * Code-behind for the about window; its constructor only builds the XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace ThemeMaker.Views
{
    /// <summary>
    /// AboutWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
        }
    }
}
