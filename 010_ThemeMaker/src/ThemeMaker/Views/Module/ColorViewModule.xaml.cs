/*
 * Shows one selected template color as a filled swatch with its name, or a light gray blank state
 * after clearing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ThemeMaker.Views.Module
{
    /// <summary>
    /// ColorViewModule.xaml 的交互逻辑
    /// </summary>
    public partial class ColorViewModule : UserControl
    {
        private TemplateColor selectTemplateColor;
        public TemplateColor SelectTemplateColor
        {
            get
            {
                return selectTemplateColor;
            }
            set
            {
                // Assigning repaints the swatch and label at once, so the view stays in step with
                // the stored color.
                selectTemplateColor = value;
                rect_SelectColor.Fill = selectTemplateColor.MainColorBrush;
                label_ColorName.Content = selectTemplateColor.Name;
            }
        }

        public ColorViewModule()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns to the empty state by nulling the field directly, bypassing the property setter.
        /// </summary>
        public void Clear()
        {
            selectTemplateColor = null;
            rect_SelectColor.Fill = new SolidColorBrush(Colors.LightGray);
            label_ColorName.Content = "";
        }
    }
}
