/*
 * Provides a tool-window form that holds pages as child controls and keeps at most one of them
 * active. AddPage adds a page's control and activates it only when none is active; RemovePage
 * takes it out and, if it was active, leaves the form with no active page. SetActivePage is the
 * only place activePage is assigned: it checks that the page is a child of this form, optionally
 * resizes the form around it, docks it to fill, copies its text to the caption and then raises
 * ActivePageChanged. Window activation and deactivation are passed to the active page through
 * WindowActive.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// ページを持つフォームを表します。
    /// </summary>
    /// <typeparam name="PageType">ページの型。</typeparam>
    public class FloatingFormT<PageType> : NForm where PageType : class, IEmbeddedPage
    {
        /// <summary>
        /// プロパティ<see cref="AdjustToPageSize"/>属性値が変更されたときに発生します。
        /// </summary>
        public EventHandler AdjustToPageSizeChanged;
        /// <summary>
        /// <see cref="ActivePage"/>属性値が変更されたときに発生します。
        /// </summary>
        public EventHandler ActivePageChanged;

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// True by default; SetActivePage then resizes the whole form so its client area matches
        /// the new page's size. DockingForm turns it off.
        /// </summary>
        private bool adjustToPageSize = true;
        /// <summary>
        /// The page currently docked to fill the form; null when no page is active.
        /// </summary>
        private PageType activePage = default(PageType);

        /// <summary>
        /// <see cref="FloatingFormT{PageType}"/>を初期化します。
        /// </summary>
        public FloatingFormT()
        {
            InitializeComponent();
        }

        /// <summary>
        /// アクティブなページのサイズに応じた形状に自動調整するか示す値を取得または設定します。
        /// </summary>
        [DefaultValue(true)]
        [Category("Behavior")]
        public bool AdjustToPageSize
        {
            get
            {
                return adjustToPageSize;
            }
            set
            {
                // Assigning the current value raises no event.
                if (value == adjustToPageSize)
                {
                    return;
                }
                adjustToPageSize = value;
                OnAdjustToPageSizeChanged(new EventArgs());
            }
        }
        /// <summary>
        /// フォームに表示されているページを取得または設定します。
        /// </summary>
        [ReadOnly(true)]
        [Browsable(false)]
        public PageType ActivePage
        {
            get { return activePage; }
            // Goes through the same checks as activation in AddPage, so the page must already be a
            // child of this form; null is allowed and leaves the form with no active page.
            set { SetActivePage(value, true); }
        }

        /// <summary>
        /// <see cref="AdjustToPageSizeChanged">AdjustToPageSizeChanged</see>イベントを発生させます。
        /// </summary>
        /// <param name="e">
        /// <see cref="EventArgs"/>。
        /// </param>
        protected virtual void OnAdjustToPageSizeChanged(EventArgs e)
        {
            if (AdjustToPageSizeChanged == null)
            {
                return;
            }
            AdjustToPageSizeChanged(this, e);
        }
        /// <summary>
        /// <see cref="ActivePageChanged">ActivePageChanged</see>イベントを発生させます。
        /// </summary>
        /// <param name="e">
        /// <see cref="EventArgs"/>。
        /// </param>
        protected virtual void OnActivePageChanged(EventArgs e)
        {
            if (ActivePageChanged == null)
            {
                return;
            }
            ActivePageChanged(this, e);
        }

        /// <summary>
        /// <see cref="Form.Activated">Activated</see>イベントを発生させます。
        /// </summary>
        /// <param name="e">
        /// <see cref="EventArgs"/>。
        /// </param>
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            // SetActivePage does not touch WindowActive; the flag changes only here and in
            // OnDeactivate, for whichever page is active at that moment.
            if (null == activePage)
            {
                return;
            }
            activePage.WindowActive = true;
        }
        /// <summary>
        /// <see cref="Form.Deactivate">Deactivate</see>イベントを発生させます。
        /// </summary>
        /// <param name="e">
        /// <see cref="EventArgs"/>。
        /// </param>
        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            if (null == activePage)
            {
                return;
            }
            activePage.WindowActive = false;
        }
        /// <summary>
        /// ページを追加します。アクティブなページがない場合は、追加したページがアクティブになります。
        /// </summary>
        /// <param name="newPage">新しいページ。</param>
        /// <exception cref="ArgumentNullException">引数がnullです。</exception>
        public void AddPage(PageType newPage)
        {
            // Null is rejected with ArgumentNullException and a non-Control with
            // ArgumentException, both before the form changes.
            if (null == newPage)
            {
                throw new ArgumentNullException();
            }

            if (!(newPage is Control))
            {
                throw new ArgumentException();
            }

            // The control must be a child before SetActivePage runs, because SetActivePage throws
            // unless the page's parent is this form.
            Controls.Add(newPage as Control);

            // When a page is already active, the new one is only added: this method does not dock
            // it, mark it Active or show it.
            if (null == activePage)
            {
                SetActivePage(newPage, true);
            }
        }
        /// <summary>
        /// ページを非表示にします。アクティブなページを非表示にするとアクティブなページがなくなることに注意してください。
        /// </summary>
        /// <param name="targetPage">非表示にするページ。</param>
        /// <exception cref="ArgumentNullException">
        ///  <paramref name="targetPage">引数</paramref>がnullです。
        /// </exception>
        public void RemovePage(PageType targetPage)
        {
            if (null == targetPage)
            {
                throw new ArgumentNullException();
            }

            // RemovePageInternal repeats the checks and raises ActivePageChanged when the removed
            // page was the active one.
            RemovePageInternal(targetPage, true);
        }
        private void RemovePageInternal(PageType page, bool raiseEvent)
        {
            if (null == page)
            {
                throw new ArgumentNullException();
            }
            if (!(page is Control))
            {
                throw new ArgumentException();
            }

            Controls.Remove(page as Control);
            if (page != activePage)
            {
                return;
            }

            // No other page is promoted; the form has no active page until AddPage or ActivePage
            // sets one.
            SetActivePage(default(PageType), raiseEvent);
        }
        private void SetActivePage(PageType page, bool raiseEvent)
        {
            // Setting the current page again, including null over null, returns before any resize
            // or event.
            if (page == activePage)
            {
                return;
            }

            Control pageControl = page as Control;

            if (page != null)
            {
                if (null == pageControl)
                {
                    throw new ArgumentException();
                }
                // The page's parent must be this form, so AddPage or another Controls.Add has to
                // come first; otherwise a plain Exception is thrown before any state changes.
                if ((pageControl.Parent as NForm) != this)
                {
                    throw new Exception();
                }
            }

            // The resize happens before the page is docked to fill, so the page's own current
            // size, not the form's, sets the new form size.
            if (adjustToPageSize)
            {
                AdjustToPage(page);
            }

            // The previous page stays a child control; it only loses Active and its Fill docking.
            if (activePage != null)
            {
                activePage.Active = false;
                (activePage as Control).Dock = DockStyle.None;
            }

            if (page != null)
            {
                page.Active = true;
                pageControl.Dock = DockStyle.Fill;
            }

            activePage = page;

            if (page != null)
            {
                // The caption follows the active page's control text; when the active page becomes
                // null, the caption is left unchanged.
                this.Text = pageControl.Text;
                pageControl.Show();
            }

            if (!raiseEvent)
            {
                return;
            }

            OnActivePageChanged(new EventArgs());
        }
        private void AdjustToPage(PageType page)
        {
            if (page == null)
            {
                return;
            }
            if (!(page is Control))
            {
                throw new ArgumentException();
            }

            // Frame size is the current difference between the outer bounds and the client area.
            // Example: Bounds 300x290 with a 292x266 client area gives 8x24, so a 200x100 page
            // makes the form 208x124 and leaves a 200x100 client area; the MinimumSize set in
            // InitializeComponent can still widen a narrow result.
            Size frameSize = new Size(
                this.Bounds.Width - this.ClientRectangle.Width,
                this.Bounds.Height - this.ClientRectangle.Height);

            this.Size = (page as Control).Size + frameSize;

        }

        /// <summary>
        /// アンマネージ リソースを解放し、オプションでマネージ リソースも解放します。
        /// </summary>
        /// <param name="disposing">マネージ リソースを解放する場合は true。アンマネージ リソースのみを解放する場合は false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Designer settings: a sizable tool window with no minimize or maximize box, hidden from
        /// the taskbar and at least 60 pixels wide.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FloatingFormT
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(60, 0);
            this.Name = "FloatingFormT";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
    }
}
