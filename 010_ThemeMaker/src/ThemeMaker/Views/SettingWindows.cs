using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace ThemeMaker.Views
{
    /// <summary>
    /// Picks one colour set of templateColors for a theme part. The choice is left in outputColor
    /// and isChanged; the owner reads them when the window has closed.
    /// </summary>
    public class ColorSetSelectorPrototype : Window
    {
        public TemplateColors templateColors;
        public TemplateColor origColor;
        public TemplateColor outputColor;
        public bool isChanged = false;

        /// <summary>
        /// The list is built in Loaded, so templateColors and origColor are read when the window
        /// loads. Values set on the fields after construction are still used.
        /// </summary>
        public ColorSetSelectorPrototype()
        {
            Width = 320;
            Height = 480;
            Loaded += (s, e) =>
            {
                var list = new ListBox();
                // When either the set or its list is null, the window shows an empty list.
                if (templateColors != null && templateColors.TemplateColorList != null)
                {
                    foreach (TemplateColor color in templateColors.TemplateColorList)
                    {
                        // Tag carries the TemplateColor so the double-click handler can read the
                        // choice back from the row.
                        var row = new StackPanel { Orientation = Orientation.Horizontal, Tag = color };
                        row.Children.Add(new Rectangle { Width = 24, Height = 16, Fill = color.MainColorBrush });
                        row.Children.Add(new TextBlock { Text = " " + color.Name });
                        list.Items.Add(row);
                        // The preselection matches by ID, not by reference. If several colours
                        // share the ID, the last of them stays selected.
                        if (origColor != null && color.ID == origColor.ID) list.SelectedItem = row;
                    }
                }
                list.MouseDoubleClick += (ls, le) =>
                {
                    // A double-click with nothing selected does nothing. Closing the window any
                    // other way leaves isChanged false and outputColor as it was.
                    if (list.SelectedItem == null) return;
                    outputColor = (TemplateColor)((StackPanel)list.SelectedItem).Tag;
                    isChanged = true;
                    Close();
                };
                var panel = new DockPanel();
                // The label is left empty when there is no original colour.
                var current = new TextBlock { Text = Properties.Resources.ColorSet_CurrentColor + " " + (origColor != null ? origColor.Name : "") };
                // The label is docked to the top. The list is added last, so it fills the rest of
                // the panel.
                DockPanel.SetDock(current, Dock.Top);
                panel.Children.Add(current);
                panel.Children.Add(list);
                Content = panel;
            };
            Closing += (s, e) =>
            {
                // The position is written to the settings on every close, whichever way the window
                // closes.
                Properties.Settings.Default.ColorSetWindowY = Top;
                Properties.Settings.Default.ColorSetWindowX = Left;
            };
        }
    }

    /// <summary>
    /// Sets where captures go (CaptureFolderPath) and which screens are captured (CaptureTypeStr).
    /// </summary>
    public class CaptureSettingPrototype : Window
    {
        public RootWindow rootWindow;

        public CaptureSettingPrototype()
        {
            Title = Properties.Resources.CaptureSet_Name;
            SizeToContent = SizeToContent.WidthAndHeight;
            // The saved position is applied before the window is shown.
            Top = Properties.Settings.Default.CaptureSetWindowY;
            Left = Properties.Settings.Default.CaptureSetWindowX;
            var panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(new TextBlock { Text = Properties.Resources.CaptureSet_Path });
            var path = new TextBox { Text = Properties.Settings.Default.CaptureFolderPath, MinWidth = 300 };
            panel.Children.Add(path);
            panel.Children.Add(new TextBlock { Text = Properties.Resources.CaptureSet_Type });
            var type = new ComboBox();
            // The Tag values, not the localized text, are what CaptureTypeStr stores. They stay
            // the same in every language.
            type.Items.Add(new ComboBoxItem { Content = Properties.Resources.CaptureSet_Type_Both, Tag = "Both" });
            type.Items.Add(new ComboBoxItem { Content = Properties.Resources.CaptureSet_Type_Up, Tag = "Up" });
            type.Items.Add(new ComboBoxItem { Content = Properties.Resources.CaptureSet_Type_Down, Tag = "Down" });
            // A stored value that matches no Tag leaves the box with no selection.
            foreach (ComboBoxItem item in type.Items)
            {
                if ((string)item.Tag == Properties.Settings.Default.CaptureTypeStr) type.SelectedItem = item;
            }
            panel.Children.Add(type);
            Content = panel;
            // Every close, including the title bar button, writes and saves the path and the type.
            Closing += (s, e) =>
            {
                Properties.Settings.Default.CaptureFolderPath = path.Text;
                // With no selection, CaptureTypeStr keeps its previous value.
                if (type.SelectedItem != null) Properties.Settings.Default.CaptureTypeStr = (string)((ComboBoxItem)type.SelectedItem).Tag;
                Properties.Settings.Default.CaptureSetWindowY = Top;
                Properties.Settings.Default.CaptureSetWindowX = Left;
                Properties.Settings.Default.Save();
            };
        }
    }

    /// <summary>
    /// The program settings: the language of the texts (SelectedLanguage), used from the next start.
    /// </summary>
    public class SettingWindow : Window
    {
        public SettingWindow()
        {
            Title = Properties.Resources.Setting_Name;
            SizeToContent = SizeToContent.WidthAndHeight;
            var panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(new TextBlock { Text = Properties.Resources.Setting_Language });
            var language = new ComboBox();
            // Tag is the culture name stored in SelectedLanguage.
            language.Items.Add(new ComboBoxItem { Content = Properties.Resources.Setting_Language_JP, Tag = "ja-JP" });
            language.Items.Add(new ComboBoxItem { Content = Properties.Resources.Setting_Language_EN, Tag = "en-US" });
            // An unknown stored culture leaves the box with no selection.
            foreach (ComboBoxItem item in language.Items)
            {
                if ((string)item.Tag == Properties.Settings.Default.SelectedLanguage) language.SelectedItem = item;
            }
            panel.Children.Add(language);
            var ok = new Button { Content = Properties.Resources.Common_Decide, Margin = new Thickness(0, 8, 0, 0) };
            // Only this button stores the choice. Closing the window any other way keeps the old
            // language.
            ok.Click += (s, e) =>
            {
                if (language.SelectedItem != null) Properties.Settings.Default.SelectedLanguage = (string)((ComboBoxItem)language.SelectedItem).Tag;
                Properties.Settings.Default.Save();
                Close();
            };
            panel.Children.Add(ok);
            Content = panel;
        }
    }
}
