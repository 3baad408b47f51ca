/*
 * Holds the root window's state as fields: a color set selector for each theme element, two helper
 * windows plus a preview maker and sound object that start out null, a set of default TGA file
 * names, the theme being edited, and one open-file dialog.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Media;
using Image = System.Windows.Controls.Image;
using System.Drawing.Imaging;

namespace ThemeMaker.Views
{
    /// <summary>
    /// Screen_RootWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class RootWindow : Window
    {
        /// <summary>
        /// The selectors have no initializers, so each one stays null until it is assigned
        /// elsewhere in the class.
        /// </summary>
        ColorSetSelectorPrototype colorSelector_TitleBalloon;
        ColorSetSelectorPrototype colorSelector_LRButtonArrow;
        ColorSetSelectorPrototype colorSelector_LRButtonBase;
        ColorSetSelectorPrototype colorSelector_FolderNormal;
        ColorSetSelectorPrototype colorSelector_FolderImage;
        ColorSetSelectorPrototype colorSelector_SettingButtonPict;
        ColorSetSelectorPrototype colorSelector_SettingButtonBase;
        ColorSetSelectorPrototype colorSelector_IconPlate;
        ColorSetSelectorPrototype colorSelector_DownBG;
        ColorSetSelectorPrototype colorSelector_Camera;
        ColorSetSelectorPrototype colorSelector_BannerText;

        private PreviewSettingPrototype prototypeWindow = null;
        private CaptureSettingPrototype captureSetting = null;

        /// <summary>
        /// This is a HashSet, so a name that is added twice is stored only once.
        /// </summary>
        private HashSet<string> defaultTgaFileNameList = null;

        /// <summary>
        /// This is the only public field here, so code outside the window can read or replace the
        /// theme.
        /// </summary>
        public Theme theme;
        /// <summary>
        /// Unlike the other object fields, this dialog is created together with the window rather
        /// than starting out null.
        /// </summary>
        Microsoft.Win32.OpenFileDialog mOpenFileDialog = new Microsoft.Win32.OpenFileDialog();
        PreviewMaker previewMaker = null;
        SoundTheme themeSound = null;


        ColorSetSelectorPrototype colorSelector_BottomButtonNormal;
        ColorSetSelectorPrototype colorSelector_BottomButtonQuit;

        ColorSetSelectorPrototype colorSelector_IconBaseNormal;
        ColorSetSelectorPrototype colorSelector_IconBaseInFolder;

        ColorSetSelectorPrototype colorSelector_UpBG;
        ColorSetSelectorPrototype colorSelector_FolderPlateNormal;
        ColorSetSelectorPrototype colorSelector_FolderPlateClose;

        ColorSetSelectorPrototype colorSelector_Cursor;
    }
}
