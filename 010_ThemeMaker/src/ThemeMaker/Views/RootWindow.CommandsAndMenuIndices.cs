/*
 * Declares three routed commands owned by RootWindow for binary export, preview and capture, and
 * three enums of menu item positions for the design, info and sound menus. In each enum, named
 * items sit at even values and BORDER entries at the odd values between them. The MAX entry is one
 * past the last position, so it counts all positions, borders included.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using ThemeMaker.Views;
using static ThemeMaker.SoundTheme;

namespace ThemeMaker.Views
{
    public partial class RootWindow : Window
    {
        /// <summary>
        /// Static readonly, so every command binding refers to one shared instance, identified by
        /// its name and owner type.
        /// </summary>
        public static readonly ICommand BinaryExportCommand = new RoutedCommand("BinaryExport", typeof(RootWindow));
        public static readonly ICommand StartPreviewCommand = new RoutedCommand("StartPreview", typeof(RootWindow));
        public static readonly ICommand StartCaptureCommand = new RoutedCommand("StartCapture", typeof(RootWindow));
        
        //テーマデザインメニューのゴール値
        private enum eMenuDesign
        {
            MENU_DESIGN_BANNER = 0,
            BORDER1 = 1,
            MENU_DESIGN_DOWNBG = 2,
            BORDER2 = 3,
            MENU_DESIGN_FOLDER = 4,
            BORDER3 = 5,
            MENU_DESIGN_FOLDERPLATE = 6,
            BORDER4 = 7,
            MENU_DESIGN_ICONBASE = 8,
            BORDER5 = 9,
            MENU_DESIGN_FOCUS = 10,
            BORDER6 = 11,
            MENU_DESIGN_BALLOON = 12,
            BORDER7 = 13,
            MENU_DESIGN_LRBUTTON = 14,
            BORDER8 = 15,
            MENU_DESIGN_BOTTOM = 16,
            BORDER9 = 17,
            MENU_DESIGN_SETTINGBUTTON = 18,
            /// <summary>
            /// Named BORDER12 though it follows BORDER9, yet its value 19 keeps the pattern. Camera
            /// at 20 is last, with no border after it, so MENU_DESIGN_MAX is 21.
            /// </summary>
            BORDER12 = 19,
			MENU_DESIGN_CAMERA = 20,
            MENU_DESIGN_MAX = 21
        }
        
        //nimfテーマ情報メニューのゴール値
        private enum eMenuInfo
        {
            MENU_INFO_PROJECTSETTING = 0,
            BORDER1 = 1,
            MENU_INFO_ICON = 2,
            BORDER2 = 3,
            MENU_INFO_SCREENSHOT = 4,
            MENU_INFO_MAX = 5,
        }

        //nimfサウンドメニューのゴール値
        private enum eMenuSound
        {
            MENU_SOUND_BGM = 0,
            BORDER1 = 1,
            MENU_SOUND_ICON_SE = 2,
            BORDER2 = 3,
            MENU_SOUND_BUTTON_SE = 4,
            BORDER3 = 5,
            MENU_SOUND_SCROLL = 6,
            BORDER4 = 7,
            MENU_SOUND_ANIM = 8,
            BORDER5 = 9,
            MENU_SOUND_WAKEUP = 10,
            MENU_SOUND_MAX = 11
        }
    }
}
