/*
 * Runs a window that picks which preview scene a PreviewMaker plays, and can capture that scene to
 * bitmap files. Each drawer button stores a scene in activeButtonType, calls ReloadPreview, then
 * restyles the side panel so one button is highlighted and one description border is shown.
 * ReloadPreview turns the scene and the chosen icon column count into an animation number via
 * getAnimPos. ChangePreviewAnim uses that number to decide whether the static or dynamic image set
 * must be loaded first, and records the outcome in activeLayoutType. ShowVIsibleImageID then
 * offsets a background pane by the selected random image when the root window's theme asks for it,
 * and the window position round-trips through application settings.
 */
using System;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media;

namespace ThemeMaker.Views
{
    /// <summary>
    /// PreviewSettingPrototype.xaml の相互作用ロジック
    /// </summary>
    public partial class PreviewSettingPrototype : Window
    {
        // プレビュー操作を行うクラスのハンドル
        public RootWindow rootWindow;
        /// <summary>
        /// Created only in Window_Loaded, so it is null before the window has loaded;
        /// Window_Activated and RadioButton_Checked_6 test for that before touching it.
        /// </summary>
        private PreviewMaker previewMaker;

        // アイコン表示列数
        private int iconColumnNum;

        // プレビューボタンの状態
        public enum ePreviewButtonType
        {
            None,
            BgOnly,             // 背景のみ
            InFolder,           // フォルダ内アイコン持ち
            Dialog,             // ダイアログ（バナー）
            MiniSetting,        // 最小の設定
            IconLess,           // アイコン（少）
            IconMore,           // アイコン（多）
            IconTouch,          // アイコンをタッチした
            FolderTouch,        // フォルダをタッチした
            AppletTouch,        // アプレットをタッチした
            Pause,              // 操作無効
            Thumbnail,          // サムネイル表示
            Scroll,             // スクロール中
            TouchAndMove,       // 移動中
        }
        /// <summary>
        /// Stays None until Window_Loaded calls SetBgOnly; while it is None, ReloadPreview skips
        /// starting any animation.
        /// </summary>
        private ePreviewButtonType activeButtonType;

        // レイアウトの状態
        public enum ePreviewLayoutType
        {
            Static = 0,
            Dynamic = 1,

            Max,
        }
        /// <summary>
        /// Written only by ChangePreviewAnim when it switches image sets; ShowVIsibleImageID reads
        /// it to choose which named pane to offset.
        /// </summary>
        public ePreviewLayoutType activeLayoutType;


        /// <summary>
        /// Values start at 1 so that ShowVIsibleImageID can subtract 1 to get a zero-based image
        /// index, 0 to 2.
        /// </summary>
        public enum ePreviewRandomImageType
        {
            Image1 = 1,
            Image2 = 2,
            Image3 = 3,

            Max,
        }
        /// <summary>
        /// Set to Image1 on load and changed only by the three image radio buttons; each change is
        /// applied at once through ShowVIsibleImageID.
        /// </summary>
        ePreviewRandomImageType visibleImageID;



        /// <summary>
        /// Position is restored from the saved settings before InitializeComponent builds the
        /// content; Window_Closing writes the values back.
        /// </summary>
        public PreviewSettingPrototype()
        {
            //初期位置を決定
            this.Top = Properties.Settings.Default.PreviewSetWindowY;
            this.Left = Properties.Settings.Default.PreviewSetWindowX;
            InitializeComponent();
        }


        /// <summary>
        /// Fields are reset here rather than in the constructor, so state starts fresh every time
        /// the window loads. previewMaker must be created first, because ShowVIsibleImageID at the
        /// end calls into it. Nothing is played here, because SetBgOnly only sets state and UI; the
        /// first animation starts when a drawer button or a column radio button calls
        /// ReloadPreview.
        /// </summary>
        private void Window_Loaded( object sender, RoutedEventArgs e )
        {
            previewMaker = new PreviewMaker();
            iconColumnNum = 1;
            activeButtonType = ePreviewButtonType.None;
            activeLayoutType = ePreviewLayoutType.Static;
            visibleImageID = ePreviewRandomImageType.Image1;

            CollapseAllDescription();
            SetAllDefaultLabelColor();

            // 初期プレビューは背景のみ
            SetBgOnly();
            // Does nothing unless the owner has already assigned rootWindow, because the theme it
            // checks is reached through that field.
            ShowVIsibleImageID();
        }

        private void Window_Activated( object sender, EventArgs e )
        {
            if( previewMaker != null )
            {
            }
        }


        private void Window_Closing( object sender, System.ComponentModel.CancelEventArgs e )
        {
            //現在の位置を保持
            Properties.Settings.Default.PreviewSetWindowY = this.Top;
            // Only the in-memory settings values are assigned here; no Save call is made in this
            // method.
            Properties.Settings.Default.PreviewSetWindowX = this.Left;
        }


        #region 右ドロワーのボタン操作

        // ドロワー内の説明項目を見えなくする
        private void CollapseAllDescription()
        {
            // Hides all twelve description borders; each scene handler then makes exactly its own
            // border visible again.
            border_BgOnly.Visibility = Visibility.Collapsed;
            border_InFolder.Visibility = Visibility.Collapsed;
            border_Dialog.Visibility = Visibility.Collapsed;
            border_MiniSetting.Visibility = Visibility.Collapsed;
            border_IconLess.Visibility = Visibility.Collapsed;
            border_IconMore.Visibility = Visibility.Collapsed;
            border_IconTouch.Visibility = Visibility.Collapsed;
            border_FolderTouch.Visibility = Visibility.Collapsed;
            border_AppletTouch.Visibility = Visibility.Collapsed;
            border_Pause.Visibility = Visibility.Collapsed;
            border_Thumbnail.Visibility = Visibility.Collapsed;
            border_Scroll.Visibility = Visibility.Collapsed;
        }

        // ダイアログ左ボタンリストの要素の色設定を初期化する
        Brush normalBorderBrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 0));
        /// <summary>
        /// The appear brushes mark the selected button. Both border brushes are black, so only the
        /// background, grey 211 against 245, tells the two states apart.
        /// </summary>
        Brush appearBorderBrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 0));

        Brush normalBackgroundBrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(245, 245, 245));
        Brush appearBackgroundBrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(211, 211, 211));

        /// <summary>
        /// Puts every one of the twelve labels, button borders and button backgrounds back to
        /// normal colours. Every scene handler calls this before highlighting its own button, so no
        /// earlier highlight is left behind.
        /// </summary>
        private void SetAllDefaultLabelColor()
        {
            label_BGOnly.Foreground = normalBorderBrush;
            label_FolderPlate.Foreground = normalBorderBrush;
            label_BannerText.Foreground = normalBorderBrush;
            label_ButtonTouch.Foreground = normalBorderBrush;
            label_IconLess.Foreground = normalBorderBrush;
            label_IconMore.Foreground = normalBorderBrush;
            label_IconMove.Foreground = normalBorderBrush;
            label_FolderMove.Foreground = normalBorderBrush;
            label_FolderOpen.Foreground = normalBorderBrush;
            label_Pause.Foreground = normalBorderBrush;
            label_Thumbnail.Foreground = normalBorderBrush;
            label_Slide.Foreground = normalBorderBrush;

            button_BGOnly.BorderBrush = normalBorderBrush;
            button_FolderPlate.BorderBrush = normalBorderBrush;
            button_BannerText.BorderBrush = normalBorderBrush;
            button_ButtonTouch.BorderBrush = normalBorderBrush;
            button_IconLess.BorderBrush = normalBorderBrush;
            button_IconMore.BorderBrush = normalBorderBrush;
            button_IconMove.BorderBrush = normalBorderBrush;
            button_FolderMove.BorderBrush = normalBorderBrush;
            button_FolderOpen.BorderBrush = normalBorderBrush;
            button_Pause.BorderBrush = normalBorderBrush;
            button_Thumbnail.BorderBrush = normalBorderBrush;
            button_Slide.BorderBrush = normalBorderBrush;

            border_button_BGOnly.Background = normalBackgroundBrush;
            border_button_FolderPlate.Background = normalBackgroundBrush;
            border_button_BannerText.Background = normalBackgroundBrush;
            border_button_ButtonTouch.Background = normalBackgroundBrush;
            border_button_IconLess.Background = normalBackgroundBrush;
            border_button_IconMore.Background = normalBackgroundBrush;
            border_button_IconMove.Background = normalBackgroundBrush;
            border_button_FolderMove.Background = normalBackgroundBrush;
            border_button_FolderOpen.Background = normalBackgroundBrush;
            border_button_Pause.Background = normalBackgroundBrush;
            border_button_Thumbnail.Background = normalBackgroundBrush;
            border_button_Slide.Background = normalBackgroundBrush;

        }

        // プレビュー　－　背景のみ
        private void SetBgOnly()
        {
            // Sets state and UI only, without reloading, so Window_Loaded can use it before
            // anything plays; Button_BGOnly_Click calls ReloadPreview itself afterwards.
            activeButtonType = ePreviewButtonType.BgOnly;
            CollapseAllDescription();
            border_BgOnly.Visibility = Visibility.Visible;
            // The icon row grids are hidden for the four scenes whose animation number does not
            // depend on iconColumnNum, and shown for the icon scenes from IconLess on.
            grid_IconRowDescription.Visibility = Visibility.Collapsed;
            grid_IconRowList.Visibility = Visibility.Collapsed;

            textBlock_Side_Title.Text = Properties.Resources.PreviewSet_BGOnly;

            // 各ボタンの表示を初期化
            SetAllDefaultLabelColor();

            // このボタンを表示状態に
            label_BGOnly.Foreground = appearBorderBrush;
            button_BGOnly.BorderBrush = appearBorderBrush;
            border_button_BGOnly.Background = appearBackgroundBrush;
        }
        private void Button_BGOnly_Click( object sender, RoutedEventArgs e )
        {
            // Unlike the other handlers, state and UI are set before the reload; the order does
            // not matter because ReloadPreview reads only fields, not controls.
            SetBgOnly();
            ReloadPreview();

        }

        // プレビュー　－　フォルダ切り抜き用の板
        private void Button_FolderPlate_Click( object sender, RoutedEventArgs e )
        {
            // ReloadPreview runs before the panel is restyled; it reads activeButtonType,
            // iconColumnNum, visibleImageID and activeLayoutType, so the new value must be set
            // first.
            activeButtonType = ePreviewButtonType.InFolder;
            ReloadPreview();

            CollapseAllDescription();
            border_InFolder.Visibility = Visibility.Visible;
            grid_IconRowDescription.Visibility = Visibility.Collapsed;
            grid_IconRowList.Visibility = Visibility.Collapsed;

            textBlock_Side_Title.Text = Properties.Resources.PreviewSet_FolderPlate;

            SetAllDefaultLabelColor();
            // このボタンを表示状態に
            label_FolderPlate.Foreground = appearBorderBrush;
            button_FolderPlate.BorderBrush = appearBorderBrush;
            border_button_FolderPlate.Background = appearBackgroundBrush;

        }

        // プレビュー　－　ダイアログのバナーテキスト
        private void Button_BannerText_Click( object sender, RoutedEventArgs e )
        {

            // Dialog scene; getAnimPos maps it to the fixed animation number 2.
            activeButtonType = ePreviewButtonType.Dialog;
            ReloadPreview();

            CollapseAllDescription();
            border_Dialog.Visibility = Visibility.Visible;
            grid_IconRowDescription.Visibility = Visibility.Collapsed;
            grid_IconRowList.Visibility = Visibility.Collapsed;

            textBlock_Side_Title.Text = Properties.Resources.PreviewSet_Ticker;

            SetAllDefaultLabelColor();
            // このボタンを表示状態に
            label_BannerText.Foreground = appearBorderBrush;
            button_BannerText.BorderBrush = appearBorderBrush;
            border_button_BannerText.Background = appearBackgroundBrush;

        }

        // プレビュー　－　最小の設定
        private void Button_ButtonTouch_Click( object sender, RoutedEventArgs e )
        {
            // This button selects the MiniSetting scene, which is fixed animation number 3, while
            // its title comes from the ButtonTouch resource.
            activeButtonType = ePreviewButtonType.MiniSetting;
            ReloadPreview();

            CollapseAllDescription();
            border_MiniSetting.Visibility = Visibility.Visible;
            grid_IconRowDescription.Visibility = Visibility.Collapsed;
            grid_IconRowList.Visibility = Visibility.Collapsed;

            textBlock_Side_Title.Text = Properties.Resources.PreviewSet_ButtonTouch;

            SetAllDefaultLabelColor();
            // このボタンを表示状態に
            label_ButtonTouch.Foreground = appearBorderBrush;
            button_ButtonTouch.BorderBrush = appearBorderBrush;
            border_button_ButtonTouch.Background = appearBackgroundBrush;

        }

        // プレビュー　－　アイコン　数少なめ
        private void Button_IconLess_Click( object sender, RoutedEventArgs e )
        {
            // IconLess is the first entry of each seven-number block in getAnimPos, so its number
            // depends on the column radio buttons shown below.
            activeButtonType = ePreviewButtonType.IconLess;
            ReloadPreview();

            CollapseAllDescription();
            border_IconLess.Visibility = Visibility.Visible;
            // Both icon row grids become visible so the column count that feeds getAnimPos can be
            // changed while this scene is active.
            grid_IconRowDescription.Visibility = Visibility.Visible;
            grid_IconRowList.Visibility = Visibility.Visible;

            textBlock_Side_Title.Text = Properties.Resources.PreviewSet_IconLess;

            SetAllDefaultLabelColor();
            // このボタンを表示状態に
            label_IconLess.Foreground = appearBorderBrush;
            button_IconLess.BorderBrush = appearBorderBrush;
            border_button_IconLess.Background = appearBackgroundBrush;
        }

        // プレビュー　－　アイコン　たくさん
        private void Button_IconMore_Click( object sender, RoutedEventArgs e )
        {
            // IconMore sits at offset 1 within the column block.
            activeButtonType = ePreviewButtonType.IconMore;
            ReloadPreview();

            CollapseAllDescription();
            border_IconMore.Visibility = Visibility.Visible;
            grid_IconRowDescription.Visibility = Visibility.Visible;
            grid_IconRowList.Visibility = Visibility.Visible;

            textBlock_Side_Title.Text = Properties.Resources.PreviewSet_IconMore;

            SetAllDefaultLabelColor();
            // このボタンを表示状態に
            label_IconMore.Foreground = appearBorderBrush;
            button_IconMore.BorderBrush = appearBorderBrush;
            border_button_IconMore.Background = appearBackgroundBrush;
        }

        // プレビュー　－　アイコンを動かす
        private void Button_IconMove_Click( object sender, RoutedEventArgs e )
        {
            // The IconMove button selects the IconTouch state, offset 3 in the column block.
            activeButtonType = ePreviewButtonType.IconTouch;
            ReloadPreview();

            CollapseAllDescription();
            border_IconTouch.Visibility = Visibility.Visible;
            grid_IconRowDescription.Visibility = Visibility.Visible;
            grid_IconRowList.Visibility = Visibility.Visible;

            textBlock_Side_Title.Text = Properties.Resources.PreviewSet_IconMove;

            SetAllDefaultLabelColor();
            // このボタンを表示状態に
            label_IconMove.Foreground = appearBorderBrush;
            button_IconMove.BorderBrush = appearBorderBrush;
            border_button_IconMove.Background = appearBackgroundBrush;
        }

        // プレビュー　－　フォルダをいじる
        private void Button_FolderMove_Click( object sender, RoutedEventArgs e )
        {
            // FolderMove selects FolderTouch, offset 2 in the column block, so it sits before
            // IconTouch in numbering although its button comes after.
            activeButtonType = ePreviewButtonType.FolderTouch;
            ReloadPreview();

            CollapseAllDescription();
            border_FolderTouch.Visibility = Visibility.Visible;
            grid_IconRowDescription.Visibility = Visibility.Visible;
            grid_IconRowList.Visibility = Visibility.Visible;

            textBlock_Side_Title.Text = Properties.Resources.PreviewSet_FolderMove;

            SetAllDefaultLabelColor();
            // このボタンを表示状態に
            label_FolderMove.Foreground = appearBorderBrush;
            button_FolderMove.BorderBrush = appearBorderBrush;
            border_button_FolderMove.Background = appearBackgroundBrush;
        }


        // プレビュー　－　アプレットをいじる
        private void Button_FolderOpen_Click( object sender, RoutedEventArgs e )
        {

            // The FolderOpen button selects the AppletTouch state, offset 4 in the column block.
            activeButtonType = ePreviewButtonType.AppletTouch;
            ReloadPreview();

            CollapseAllDescription();
            border_AppletTouch.Visibility = Visibility.Visible;
            grid_IconRowDescription.Visibility = Visibility.Visible;
            grid_IconRowList.Visibility = Visibility.Visible;

            textBlock_Side_Title.Text = Properties.Resources.PreviewSet_FolderOpen;

            SetAllDefaultLabelColor();
            // このボタンを表示状態に
            label_FolderOpen.Foreground = appearBorderBrush;
            button_FolderOpen.BorderBrush = appearBorderBrush;
            border_button_FolderOpen.Background = appearBackgroundBrush;

        }

        // プレビュー　－　お休み中も散歩する
        private void Button_Pause_Click( object sender, RoutedEventArgs e )
        {
            // Pause is offset 5 in the column block.
            activeButtonType = ePreviewButtonType.Pause;
            ReloadPreview();

            CollapseAllDescription();
            border_Pause.Visibility = Visibility.Visible;
            grid_IconRowDescription.Visibility = Visibility.Visible;
            grid_IconRowList.Visibility = Visibility.Visible;

            textBlock_Side_Title.Text = Properties.Resources.PreviewSet_Pause;

            SetAllDefaultLabelColor();
            // このボタンを表示状態に
            label_Pause.Foreground = appearBorderBrush;
            button_Pause.BorderBrush = appearBorderBrush;
            border_button_Pause.Background = appearBackgroundBrush;

        }

        // プレビュー　－　サムネイル
        private void Button_Thumbnail_Click( object sender, RoutedEventArgs e )
        {

            // Thumbnail is offset 6, the last number in each column block.
            activeButtonType = ePreviewButtonType.Thumbnail;
            ReloadPreview();

            CollapseAllDescription();
            border_Thumbnail.Visibility = Visibility.Visible;
            grid_IconRowDescription.Visibility = Visibility.Visible;
            grid_IconRowList.Visibility = Visibility.Visible;

            textBlock_Side_Title.Text = Properties.Resources.PreviewSet_Thumbnail;

            SetAllDefaultLabelColor();
            // このボタンを表示状態に
            label_Thumbnail.Foreground = appearBorderBrush;
            button_Thumbnail.BorderBrush = appearBorderBrush;
            border_button_Thumbnail.Background = appearBackgroundBrush;
            
        }

        // プレビュー　－　スクロール
        private void Button_Scroll_Click(object sender, RoutedEventArgs e)
        {
            // Scroll is the only scene that makes ChangePreviewAnim load the dynamic layout image
            // set.
            activeButtonType = ePreviewButtonType.Scroll;
            ReloadPreview();

            CollapseAllDescription();
            border_Scroll.Visibility = Visibility.Visible;
            grid_IconRowDescription.Visibility = Visibility.Visible;
            grid_IconRowList.Visibility = Visibility.Visible;

            textBlock_Side_Title.Text = Properties.Resources.PreviewSet_Slide;

            SetAllDefaultLabelColor();
            // このボタンを表示状態に
            label_Slide.Foreground = appearBorderBrush;
            button_Slide.BorderBrush = appearBorderBrush;
            border_button_Slide.Background = appearBackgroundBrush;
        }
        #endregion

        /// <summary>
        /// Chooses which image set must be loaded before the animation number is applied. Scroll
        /// always reloads the dynamic set and marks the layout Dynamic, whatever animType is. For
        /// other scenes with a positive number, the static set is reloaded if the dynamic set was
        /// active; otherwise the already-loaded static layout is simply opened. A number of 0, from
        /// the None default, does neither. In every case ChangePreviewAnimationParam is called
        /// last, so the chosen number is always sent even when no set was reloaded.
        /// </summary>
        private void ChangePreviewAnim( int animType )
        {
            // アニメーションタイプが切り替わるタイミングで読み直す
            if( activeButtonType == ePreviewButtonType.Scroll )
            {
                // 動的レイアウト用の画像群を読み込む
                previewMaker.ReloadPreviewWithDynamicLayout();
                activeLayoutType = ePreviewLayoutType.Dynamic;
            }
            else if( animType > 0 )
            {
                if( activeLayoutType == ePreviewLayoutType.Dynamic )
                {
                    // 静的レイアウト用の画像群を読み込む
                    previewMaker.ReloadPreviewImage();
                    activeLayoutType = ePreviewLayoutType.Static;
                }
                else
                {
                    // 静的レイアウトのアニメーションを開始
                    previewMaker.OpenPreview();
                }
            }

            // 変更項目に合わせて再生して監視を始める
            previewMaker.ChangePreviewAnimationParam( animType );

        }

        // 再生アニメーションの設定
        private int getAnimPos()
        {
            // Numbers 1 to 4 are the four fixed scenes. The icon scenes use a block of seven
            // numbers per column count, starting at 5, with offsets IconLess 0, IconMore 1,
            // FolderTouch 2, IconTouch 3, AppletTouch 4, Pause 5 and Thumbnail 6. For example,
            // IconTouch with 3 columns gives 5 + 7 * 2 + 3 = 22, and Thumbnail with 6 columns
            // gives 5 + 35 + 6 = 46. With iconColumnNum from 1 to 6, the icon numbers run from 5
            // to 46.
            int id = 0;

            switch( activeButtonType )
            {
                case ePreviewButtonType.BgOnly:
                    id = 4;
                    break;

                case ePreviewButtonType.InFolder:
                    id = 1;
                    break;

                case ePreviewButtonType.Dialog:
                    id = 2;
                    break;

                case ePreviewButtonType.MiniSetting:
                    id = 3;
                    break;

                case ePreviewButtonType.IconLess:
                    id = 5 + 7 * (iconColumnNum - 1);
                    break;
                case ePreviewButtonType.IconMore:
                    id = 5 + 7 * (iconColumnNum - 1) + 1;
                    break;
                case ePreviewButtonType.IconTouch:
                    id = 5 + 7 * (iconColumnNum - 1) + 3;
                    break;
                case ePreviewButtonType.FolderTouch:
                    id = 5 + 7 * (iconColumnNum - 1) + 2;
                    break;
                case ePreviewButtonType.AppletTouch:
                    id = 5 + 7 * (iconColumnNum - 1) + 4;
                    break;
                case ePreviewButtonType.Pause:
                    id = 5 + 7 * (iconColumnNum - 1) + 5;
                    break;
                case ePreviewButtonType.Thumbnail:
                    id = 5 + 7 * (iconColumnNum - 1) + 6;
                    break;
                case ePreviewButtonType.Scroll:
                    // Scroll returns 0 to 5, the column count minus one. These values overlap the
                    // fixed scene numbers, but they are only ever used after ChangePreviewAnim has
                    // loaded the dynamic set for Scroll.
                    id = iconColumnNum - 1;
                    break;

                default:
                    id = 0;
                    break;
            }

            return id;
        }

        // プレビュー再生処理
        public void ReloadPreview()
        {
            // With no scene selected, the animation is left alone, but ShowVIsibleImageID still
            // runs so the image selector and pane offset follow the current theme.
            if( activeButtonType != ePreviewButtonType.None )
            {
                // プレビュースタート
                int id = getAnimPos();
                ChangePreviewAnim( id );
            }
            ShowVIsibleImageID();

        }

        /// <summary>
        /// The six column radio buttons set iconColumnNum from 1 to 6 and reload at once. The count
        /// changes the number only for the icon scenes and Scroll; the four fixed scenes replay the
        /// same number.
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            iconColumnNum = 1;
            ReloadPreview();
        }

        private void RadioButton_Checked_1(object sender, RoutedEventArgs e)
        {
            iconColumnNum = 2;
            ReloadPreview();
        }

        private void RadioButton_Checked_2(object sender, RoutedEventArgs e)
        {
            iconColumnNum = 3;
            ReloadPreview();
        }

        private void RadioButton_Checked_3(object sender, RoutedEventArgs e)
        {
            iconColumnNum = 4;
            ReloadPreview();
        }

        private void RadioButton_Checked_4(object sender, RoutedEventArgs e)
        {
            iconColumnNum = 5;
            ReloadPreview();
        }

        private void RadioButton_Checked_5(object sender, RoutedEventArgs e)
        {
            iconColumnNum = 6;
            ReloadPreview();
        }

        private void Button_CaptureSetting_Click( object sender, RoutedEventArgs e )
        {
            // rootWindow is a public field that the owner must set before this button is used.
            rootWindow.OpenCaptureSetting();
        }

        // キャプチャを行う処理
        private void StartCapture( string captureFolderPath, int animationNum )
        {
            // Passes the full file prefix and the animation number straight to
            // PreviewMaker.Capture.
            previewMaker.Capture( captureFolderPath, animationNum );
        }
        /// <summary>
        /// The capture folder setting must be non-empty and must name an existing directory;
        /// otherwise an error dialog is shown and nothing is captured. The file prefix is made from
        /// the folder, "\capture_", a timestamp, the scene name and, for icon scenes, the column
        /// count, e.g. "IconMore3". Scroll sets isCapture to false, so no capture and no dialog
        /// happen for it. Exceptions thrown inside the try block are written to the console and
        /// shown in a message box.
        /// </summary>
        public void StartCapture()
        {
            if( Properties.Settings.Default.CaptureFolderPath != "" )
            {
                if( Util.IsExistDirectory( Properties.Settings.Default.CaptureFolderPath ) == false )
                {
                    MessageBox.Show( this, Properties.Resources.Dialog_Err_CapturePath_NotFound,
                                        Properties.Resources.Dialog_Err_Header );
                    return;
                }

                // キャプチャ出力パスの生成
                string path = Properties.Settings.Default.CaptureFolderPath + "\\capture_";

                int animationIndex = 0;
                bool isCapture = true;


                try
                {
                    // 現在時刻の文字取得
                    DateTime dateTime = DateTime.Now;
                    // The pattern gives year, month and day, then hours, minutes and seconds, with
                    // a trailing underscore. Two captures of the same scene within one second
                    // therefore produce the same prefix.
                    string timeStamp = dateTime.ToString( "yyyy_MMdd_HHmmss_" );
                    path += timeStamp;

                    switch( activeButtonType )
                    {
                        case ePreviewButtonType.BgOnly:
                            path += "BgOnly";
                            break;

                        case ePreviewButtonType.InFolder:
                            path += "InFolder";
                            break;

                        case ePreviewButtonType.Dialog:
                            path += "Dialog";
                            break;

                        case ePreviewButtonType.MiniSetting:
                            path += "MiniSetting";
                            break;

                        case ePreviewButtonType.IconLess:
                            path += "IconLess" + iconColumnNum;
                            break;
                        case ePreviewButtonType.IconMore:
                            path += "IconMore" + iconColumnNum;
                            break;
                        case ePreviewButtonType.IconTouch:
                            path += "IconTouch" + iconColumnNum;
                            break;
                        case ePreviewButtonType.FolderTouch:
                            path += "FolderTouch" + iconColumnNum;
                            break;
                        case ePreviewButtonType.AppletTouch:
                            path += "AppletTouch" + iconColumnNum;
                            break;
                        case ePreviewButtonType.Pause:
                            path += "Pause" + iconColumnNum;
                            break;
                        case ePreviewButtonType.Thumbnail:
                            path += "Thumbnail" + iconColumnNum;
                            break;
                        case ePreviewButtonType.Scroll:
                            isCapture = false;
                            break;
                        default:
                            path += "default";
                            break;
                    }
                    

                    // アニメーション番号
                    animationIndex = getAnimPos();

                    if( isCapture == true )
                    {
                        StartCapture( path, animationIndex );

                        // キャプチャ終了ダイアログ
                        string message = Properties.Resources.Dialog_Capture_Finish + "\n";
                        // The file names in the message are composed here from the prefix and
                        // CaptureTypeStr. "Both" lists the _upper and _lower bitmaps, "Up" and
                        // "Down" list one each, and any other value lists no file at all.
                        if( Properties.Settings.Default.CaptureTypeStr == "Both" )
                        {
                            message += path + "_upper.bmp";
                            message += "\n";
                            message += path + "_lower.bmp";
                        }
                        else if( Properties.Settings.Default.CaptureTypeStr == "Up" )
                        {
                            message += path + "_upper.bmp";
                        }
                        else if( Properties.Settings.Default.CaptureTypeStr == "Down" )
                        {
                            message += path + "_lower.bmp";
                        }

                        MessageBox.Show( this, message, Properties.Resources.Common_ProgramName );
                    }
                }
                catch( System.Exception ex )
                {
                    Console.WriteLine( ex.Message );
                    MessageBox.Show( ex.Message );
                }

            }
            else
            {
                // Reached when the capture folder setting is an empty string.
                MessageBox.Show( this, Properties.Resources.Dialog_Err_CapturePath,
                                    Properties.Resources.Dialog_Err_Header );
            }
        }

        // キャプチャーボタン
        private void Button_StartCapture_Click( object sender, RoutedEventArgs e )
        {

            StartCapture();

        }

        /// <summary>
        /// Does nothing until rootWindow is set. When the theme's DownBgImageSizeType is
        /// RandomParapara, it shows the image selector and shifts a pane horizontally by imgIndex *
        /// -320: Image1 gives 0, Image2 gives -320 and Image3 gives -640. The pane name is chosen
        /// by activeLayoutType, so the same offset goes to whichever layout is loaded. For any
        /// other size type, the selector is hidden and the pane is put back at 0, 0.
        /// </summary>
        private void ShowVIsibleImageID()
        {
            if( rootWindow != null )
            {
                if( rootWindow.theme.DownBgImageSizeType == eBgImageSizeType.RandomParapara )
                {
                    grid_VisibleImageID.Visibility = Visibility.Visible;

                    // Stays 0, the first image, if visibleImageID holds a value outside the three
                    // listed cases.
                    int imgIndex = 0;
                    switch( visibleImageID )
                    {
                        case ePreviewRandomImageType.Image1:
                            imgIndex = (int)ePreviewRandomImageType.Image1 - 1;
                            break;
                        case ePreviewRandomImageType.Image2:
                            imgIndex = (int)ePreviewRandomImageType.Image2 - 1;
                            break;
                        case ePreviewRandomImageType.Image3:
                            imgIndex = (int)ePreviewRandomImageType.Image3 - 1;
                            break;
                    }

                    if( activeLayoutType == ePreviewLayoutType.Static )
                    {
                        previewMaker.ChangePreviewPositionPaneParam( "N_BgS_D_03", imgIndex * -320, 0 );
                    }
                    else if( activeLayoutType == ePreviewLayoutType.Dynamic )
                    {
                        previewMaker.ChangePreviewPositionPaneParam( "N_scroll_04", imgIndex * -320, 0 );
                    }
                }
                else
                {
                    grid_VisibleImageID.Visibility = Visibility.Collapsed;
                    if( activeLayoutType == ePreviewLayoutType.Static )
                    {
                        previewMaker.ChangePreviewPositionPaneParam( "N_BgS_D_03", 0, 0 );
                    }
                    else if( activeLayoutType == ePreviewLayoutType.Dynamic )
                    {
                        previewMaker.ChangePreviewPositionPaneParam( "N_scroll_04", 0, 0 );
                    }
                }
            }
        }


        /// <summary>
        /// The null check keeps this handler from reaching previewMaker through ShowVIsibleImageID
        /// before Window_Loaded has created it.
        /// </summary>
        private void RadioButton_Checked_6(object sender, RoutedEventArgs e)
        {
            if( previewMaker != null )
            {
                visibleImageID = ePreviewRandomImageType.Image1;
                ShowVIsibleImageID();
            }
        }

        private void RadioButton_Checked_7(object sender, RoutedEventArgs e)
        {
            // Second image; its offset of -320 is applied straight away when the theme is
            // RandomParapara.
            visibleImageID = ePreviewRandomImageType.Image2;
            ShowVIsibleImageID();
        }

        private void RadioButton_Checked_8(object sender, RoutedEventArgs e)
        {
            // Third image; its offset works out to -640.
            visibleImageID = ePreviewRandomImageType.Image3;
            ShowVIsibleImageID();
        }
    }
}
