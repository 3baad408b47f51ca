/*
 * Shows the currently selected template color as the fill of a rectangle, or a light gray
 * placeholder after Clear.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


namespace ThemeMaker.Views.Module {
    /// <summary>
    /// Interaction logic for ColorViewModuleMinimum.xaml
    /// </summary>
    public partial class ColorViewModuleMinimum : UserControl {
        private TemplateColor selectTemplateColor;

        public ColorViewModuleMinimum() {
            InitializeComponent();
        }

        public TemplateColor SelectTemplateColor {
            get => selectTemplateColor;
            set {
                selectTemplateColor = value;
                // Reads MainColorBrush from the new value, so assigning null throws here; use
                // Clear to reset instead.
                this.rect_SelectColor.Fill = selectTemplateColor.MainColorBrush;
            }
        }

        /// <summary>
        /// Drops the selection and paints the rectangle light gray, so the getter returns null
        /// until a color is assigned again.
        /// </summary>
        public void Clear() {
            this.selectTemplateColor = null;
            this.rect_SelectColor.Fill = new SolidColorBrush(Colors.LightGray);
        }
    }
}
