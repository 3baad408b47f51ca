/*
 * Hosts a single docking page in a floating tool window and keeps the page's saved floating bounds
 * in step with the window. The constructor and the Page setter both go through SetPage, which
 * swaps pages with the base class's AddPage and RemovePage, so the base class's active-page
 * handling applies too. On each show the window takes its position and size from
 * page.FloatingBounds, and later moves and resizes write the window bounds back into it. WndProc
 * intercepts three non-client messages: a right press on the caption arms a flag that
 * WM_CONTEXTMENU consumes to show NcContextMenuStrip, and a caption double-click raises
 * CaptionDoubleClick.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BraraTia.SoundFoundation.Core.Win32;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// ドッキング ウィンドウを表します。
    /// </summary>
    public class DockingForm : FloatingFormT<IDockingPage>
    {
        /// <summary>
        /// Win32 message numbers handled in WndProc; WM_CONTEXTMENU carries screen coordinates in
        /// LParam, and the two non-client mouse messages carry the hit-test code in WParam.
        /// </summary>
        private const int WM_CONTEXTMENU = 0x007B;
        private const int WM_NCLBUTTONDBLCLK = 0x00A3;
        private const int WM_NCRBUTTONDOWN = 0x00A4;

        /// <summary>
        /// Current page, also registered with the base class through AddPage; OnFormClosed removes
        /// it from the form but leaves this field set.
        /// </summary>
        private IDockingPage page = null;
        private System.Windows.Forms.ContextMenuStrip ncContextMenuStrip = null;
        /// <summary>
        /// Set by OnNcRButtonDown when the last non-client right press hit the caption (hit-test 2,
        /// HTCAPTION in Win32); OnContextMenu shows the menu only while it is set and then clears
        /// it.
        /// </summary>
        private bool captionRButtonDown = false;
        private EventHandler ncContextMenuShown = null;
        private EventHandler captionDoubleClick = null;
        
        /// <summary>
        /// <see cref="DockingForm"/>を初期化します。
        /// </summary>
        /// <param name="owner">オーナー ウィンドウ。</param>
        /// <param name="page">ページ。</param>
        /// <exception cref="ArgumentException">
        /// <paramref name="page"/>がコントロールではありません。
        /// </exception>
        public DockingForm(Form owner, IDockingPage page)
        {
            // Checked before anything is assigned, so a rejected page leaves the form without
            // owner or page; null is rejected as well, since 'is' yields false for null.
            if (!(page is Control))
            {
                throw new ArgumentException("page");
            }

            Owner = owner;
            // Turned off before SetPage so that adding the page does not resize the form to the
            // page's control; the window size comes from FloatingBounds in OnVisibleChanged
            // instead.
            AdjustToPageSize = false;

            SetPage(page);
        }

        private DockingForm()
        {
        }

        /// <summary>
        /// ウィンドウに表示するページを取得または設定します。
        /// </summary>
        /// <exception cref="ArgumentException">
        /// <paramref name="value"/>がコントロールではありません。
        /// </exception>
        public IDockingPage Page
        {
            get { return page; }
            set { SetPage(value); }
        }
        /// <summary>
        /// WM_CONTEXTMENUで表示するコンテキスト メニューを取得または設定します。
        /// </summary>
        public System.Windows.Forms.ContextMenuStrip NcContextMenuStrip
        {
            get { return ncContextMenuStrip; }
            set { ncContextMenuStrip = value; }
        }

        /// <summary>
        /// 非クライアント領域のコンテキスト メニューを表示するときに発生します。
        /// </summary>
        public event EventHandler NcContextMenuShown
        {
            // Custom accessors lock on the form instance while combining delegates; the handlers
            // are raised from the private fields.
            add { lock (this) ncContextMenuShown += value; }
            remove { lock (this) ncContextMenuShown -= value; }
        }
        /// <summary>
        /// キャプションがダブルクリックされたときに発生します。
        /// </summary>
        public event EventHandler CaptionDoubleClick
        {
            add { lock (this) captionDoubleClick += value; }
            remove { lock (this) captionDoubleClick -= value; }
        }
        /// <summary>
        /// <see cref="Form.VisibleChanged">VisibleChanged</see>イベントを発生させます。
        /// </summary>
        /// <param name="e">
        /// <see cref="EventArgs"/>。
        /// </param>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            if (page == null)
            {
                return;
            }
            if (!this.Visible)
            {
                return;
            }
            // FloatingBounds at (-1,-1) marks a page with no saved location: Windows picks where
            // the window appears and only the stored size is applied. Example: (-1,-1,200,300)
            // gives a 200x300 window at the default location; once shown, OnMove stores its real
            // position, so the next show takes the Manual branch.
            if (-1 == page.FloatingBounds.X &&
                -1 == page.FloatingBounds.Y)
            {
                this.StartPosition = FormStartPosition.WindowsDefaultLocation;
                this.Size = page.FloatingBounds.Size;
                return;
            }

            this.StartPosition = FormStartPosition.Manual;
            // Assigning Bounds raises Move and Resize, which write the same rectangle back to
            // FloatingBounds.
            this.Bounds = page.FloatingBounds;
        }
        /// <summary>
        /// <see cref="Form.Move">Move</see>イベントを発生させます。
        /// </summary>
        /// <param name="e">
        /// <see cref="EventArgs"/>。
        /// </param>
        protected override void OnMove(EventArgs e)
        {
            base.OnMove(e);

            if (page == null)
            {
                return;
            }
            // Moves while hidden are not recorded, so positioning done before the form becomes
            // visible does not overwrite the saved location.
            if (this.Visible)
            {
                page.FloatingBounds = this.Bounds;
            }
        }
        /// <summary>
        /// <see cref="Form.Resize">Resize</see>イベントを発生させます。
        /// </summary>
        /// <param name="e">
        /// <see cref="EventArgs"/>。
        /// </param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (page == null)
            {
                return;
            }
            // Unlike OnMove, this records even while the form is hidden, so resizes made before
            // showing are stored too.
            page.FloatingBounds = this.Bounds;
        }
        /// <summary>
        /// <see cref="Form.FormClosed">FormClosed</see>イベントを発生させます。
        /// </summary>
        /// <param name="e">
        /// <see cref="FormClosedEventArgs"/>。
        /// </param>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Removing the page before base.OnFormClosed takes its control out of the form's
            // children, so disposing the closed form does not dispose the page with them; it also
            // clears the base class's active page and raises ActivePageChanged.
            if (page != null)
            {
                RemovePage(page);
            }
           
            base.OnFormClosed(e);
        }
        /// <summary>
        /// ウィンドウの非クライアント領域でマウスの左ボタンをダブルクリックしたときに発生します。
        /// </summary>
        /// <param name="hitTest">発生時のヒット テストの値を示す。</param>
        /// <returns>メッセージを処理したかどうかを表す真偽値。</returns>
        protected virtual bool OnNcLButtonDoubleClick(int hitTest)
        {
            // Hit-test 2 is the caption; double-clicks elsewhere in the frame raise nothing.
            // Returning true for every code means WndProc never passes WM_NCLBUTTONDBLCLK to the
            // default handler.
            if (2 == hitTest)
            {
                if (captionDoubleClick != null)
                {
                    captionDoubleClick(this, new EventArgs());
                }
            }

            return true;
        }
        /// <summary>
        /// ウィンドウでコンテキスト メニューが要求されたときに発生します。
        /// </summary>
        /// <param name="screenPoint">
        /// 右クリックした時の位置。これは、スクリーン従属座標で表します。
        /// </param>
        /// <returns>メッセージを処理したかどうかを表す真偽値。</returns>
        protected virtual bool OnContextMenu(System.Drawing.Point screenPoint)
        {
            // Without a preceding right press on the caption, such as after a press elsewhere in
            // the frame, nothing is shown; the message is still reported as handled, so the
            // default handler never sees WM_CONTEXTMENU.
            if (!captionRButtonDown)
            {
                return true;
            }
            ShowNcContextMenu(screenPoint);
            // Cleared after showing, so a later WM_CONTEXTMENU without a new caption press shows
            // nothing.
            captionRButtonDown = false;

            return true;
        }
        /// <summary>
        /// ウィンドウの非クライアント領域でマウスの右ボタンが押されたときに発生します。
        /// </summary>
        /// <param name="hitTest">発生時のヒット テストの値を示す。</param>
        /// <param name="screenPoint">
        /// 右クリックした時の位置。これは、スクリーン従属座標で表します。
        /// </param>
        protected virtual void OnNcRButtonDown(int hitTest, Point screenPoint)
        {
            // Every non-client right press overwrites the flag, so a press outside the caption
            // disarms one made earlier; the message then still goes on to the default handler.
            captionRButtonDown = (2 == hitTest);
        }
        /// <summary>
        /// Win32 メッセージを処理します。
        /// </summary>
        /// <param name="m">処理する Windows</param>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                default:
                    break;

                case WM_CONTEXTMENU:
                    // LParam packs the screen x in its low word and y in its high word. A true
                    // result returns without calling base.WndProc, which suppresses the default
                    // handling.
                    if (!OnContextMenu(new
                        Point(Utility.LOWORD(m.LParam), Utility.HIWORD(m.LParam))))
                    {
                        break;
                    }
                    return;

                case WM_NCLBUTTONDBLCLK:
                    // WParam holds the hit-test code of the double-click.
                    if (!OnNcLButtonDoubleClick((int)m.WParam))
                    {
                        break;
                    }
                    return;

                case WM_NCRBUTTONDOWN:
                    // Only records state; the break lets base.WndProc process the press as usual.
                    OnNcRButtonDown((int)m.WParam, new
                        Point(Utility.LOWORD(m.LParam), Utility.HIWORD(m.LParam)));
                    break;
            }
            base.WndProc(ref m);
        }

        private void SetPage(IDockingPage newPage)
        {
            // Setting the same page again does nothing, not even refreshing Text.
            if (page == newPage)
            {
                return;
            }

            if (page != null)
            {
                // RemovePage clears the base class's active page when the old page was the active
                // one, which lets the AddPage below activate the new page.
                RemovePage(page);
            }

            page = newPage;

            if (newPage == null)
            {
                // With no page, the window caption is cleared.
                this.Text = string.Empty;
                return;
            }

            // AddPage adds the control and, when the base class has no active page, makes it
            // active, docked to fill the form.
            AddPage(newPage);
            // Set after AddPage, so the page's Text overrides the caption that activation copied
            // from the control.
            this.Text = newPage.Text;
        }
        private bool ShowNcContextMenu(Point screenPoint)
        {
            // With no menu assigned, this returns false without raising NcContextMenuShown.
            if (null == ncContextMenuStrip)
            {
                return false;
            }
            if (ncContextMenuShown != null)
            {
                // Handlers run before Show, so changes they make to the menu's items appear in the
                // menu being opened.
                ncContextMenuShown(this, new EventArgs());
            }
            ncContextMenuStrip.Show(screenPoint);
            return true;
        }

    }
}
