/*
 * Code-behind for the preview window; the constructor just loads its XAML content.
 */
using System.Windows;

namespace ThemeMaker_SkinTest6
{
    /// <summary>
    /// PreviewWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PreviewWindow : Window
    {
        public PreviewWindow()
        {
            InitializeComponent();
        }
    }
}
