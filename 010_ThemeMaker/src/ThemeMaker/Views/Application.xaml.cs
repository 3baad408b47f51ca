using System.Windows;

namespace ThemeMaker.Views
{
    /// <summary>
	/// Application.xaml の相互作用ロジック
    /// </summary>
    public partial class App : System.Windows.Application
	{
	}
}
