/*
 * User control that shows a text label next to an icon; Label reads and writes the label's
 * content, and ImageName keeps a path and loads it as a bitmap into the image element.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace ThemeMaker.Views.Module
{
    /// <summary>
    /// PreviewButtonModule.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PreviewButtonModule : UserControl
    {
        public PreviewButtonModule()
        {
            this.InitializeComponent();
        }

        public string Label
        {
            get
            {
                // Content is an object, so it is converted to text on read.
                return Convert.ToString(this.label_Name.Content);
            }

            set
            {
                this.label_Name.Content = value;
            }
        }

        string imageName;
        public string ImageName
        {
            get
            {
                return imageName;
            }

            set
            {
                imageName = value;
                BitmapImage bi = new BitmapImage();
                bi.BeginInit();
                // The path is parsed as a relative URI, so an absolute path or null throws here,
                // after imageName has already been updated.
                bi.UriSource = new Uri(imageName, UriKind.Relative);
                bi.EndInit();

                this.image_Icon.Source = bi;
            }
        }
    }
}
