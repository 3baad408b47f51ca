/*
 * Edits a title and a description in a small dialog. Callers set the two properties before showing
 * it: Window_Loaded copies them into the text boxes, and Window_Closing copies the edited text
 * back, so the properties are read after it closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;


namespace ThemeMaker
{
    using System.ComponentModel;

    public partial class InfoSelector : Window
    {
        public InfoSelector()
        {
            InitializeComponent();
        }

        private String mTitle;
        public String title { get { return mTitle; } set { mTitle = value; } }

        private String mDescription;
        public String desctription { get { return mDescription; } set { mDescription = value; } }
        
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Copying back here rather than in Button_Click keeps the edits however the window
            // gets closed.
            this.title = this.textBox_title.Text;
            this.desctription = this.textBox_description.Text;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.textBox_title.Text = this.title;
            this.textBox_description.Text = this.desctription;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }

}
