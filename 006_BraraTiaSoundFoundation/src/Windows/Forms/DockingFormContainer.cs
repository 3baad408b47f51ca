/*
 * Hosts pages that can each be docked as a tab in one tab control or floated in its own
 * DockingForm window, together with a title strip, a shared context menu and a minimize/restore
 * mode. Child controls that implement IDockingPage are moved into Pages. Each insert, removal,
 * clear, dock-state change or visibility change then ends in InnerUpdatePage, OnPageRemoved or
 * OnPageClearing, which move the page between the tab control and the floating-form collection.
 * Floating forms are kept in a collection keyed by their page, which forwards their caption, menu
 * and user-close events back to the container. The order of Pages decides where a re-docked tab
 * goes, and tab drags swap pages in Pages so both orders stay aligned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using System.Drawing;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// Panel that owns the tab control, the title strip and both collections. Pages are added
    /// either through Pages or through Controls.Add, which is redirected into Pages.
    /// </summary>
    public class DockingFormContainer : NPanel
    {
        /// <summary>
        /// Side the container sits on. It picks the minimized tab style and the axis Minimize
        /// constrains: Top and Bottom limit the height, Left and Right limit the width.
        /// </summary>
        public enum DockAlignment
        {
            Top,
            Bottom,
            Left,
            Right
        }

        /// <summary>
        /// Ordered list of every page in the container, whether docked, floating or hidden. Each
        /// change raises an event the container handles, and the index order is the order docked
        /// tabs are inserted in.
        /// </summary>
        public class DockingPageCollection : Collection<IDockingPage>
        {
            /// <summary>
            /// Hooks the owner's ControlAdded so that a page added as a child control ends up in
            /// this list instead.
            /// </summary>
            public DockingPageCollection(Control owner)
            {
                mOwner = owner;
                owner.ControlAdded += new ControlEventHandler(
                    this.OnFormAdded);
            }

            /// <summary>
            /// Raised after an insert, after a removal, before a clear and after a replacement, in
            /// that order of declaration.
            /// </summary>
            public event DockingPageEventHandler ItemInserted;
            public event DockingPageEventHandler ItemRemoved;
            public event EventHandler ItemClearing;
            public event DockingPageEventHandler ItemChanged;

            /// <summary>
            /// Controls that are not pages stay as children. A page is taken back out of the
            /// owner's Controls and added here; the container's OnPageInserted then places it as a
            /// tab or in a floating form.
            /// </summary>
            private void OnFormAdded(object sender, ControlEventArgs e)
            {
                IDockingPage page = e.Control as IDockingPage;
                if (page == null)
                {
                    return;
                }
                mOwner.Controls.Remove(e.Control);
                this.Add(page);
            }

            /// <summary>
            /// Exchanges two positions after checking that both lie in 0..Count-1. Each SetItem
            /// raises ItemChanged, so a swap raises it twice. For example, with [A, B, C], Swap(0,
            /// 2) yields [C, B, A]. Equal indexes leave the list unchanged but still raise both
            /// events.
            /// </summary>
            public void Swap(int index1, int index2)
            {
                if (index1 < 0)
                {
                    throw new ArgumentOutOfRangeException("index1");
                }
                if (index2 < 0)
                {
                    throw new ArgumentOutOfRangeException("index2");
                }
                if (Count <= index1)
                {
                    throw new ArgumentOutOfRangeException("index1");
                }
                if (Count <= index2)
                {
                    throw new ArgumentOutOfRangeException("index2");
                }
                IDockingPage page1 = this.Items[index1];
                IDockingPage page2 = this.Items[index2];
                this.SetItem(index1, page2);
                this.SetItem(index2, page1);
            }

            /// <summary>
            /// Swaps two pages by looking up their current indexes. OnTabSwapped uses it so that
            /// Pages follows the tab order after a drag.
            /// </summary>
            public void Swap(IDockingPage page1, IDockingPage page2)
            {
                if (page1 != null)
                {
                    if (page2 != null)
                    {
                        int index1 = this.Items.IndexOf(page1);
                        int index2 = this.Items.IndexOf(page2);
                        this.SetItem(index1, page2);
                        this.SetItem(index2, page1);
                        return;
                    }
                    throw new ArgumentNullException("page2");
                }
                throw new ArgumentNullException("page1");
            }

            /// <summary>
            /// The page is already in the list when ItemInserted fires, so handlers see it at the
            /// given index.
            /// </summary>
            protected override void InsertItem(int index, IDockingPage item)
            {
                base.InsertItem(index, item);
                if (ItemInserted != null)
                {
                    ItemInserted(this, new DockingPageEventArgs(item, index));
                }
            }

            /// <summary>
            /// The page is read before removal, because afterwards the index no longer refers to
            /// it. The event carries the index the page had.
            /// </summary>
            protected override void RemoveItem(int index)
            {
                IDockingPage page = this.Items[index];
                base.RemoveItem(index);
                if (ItemRemoved != null)
                {
                    ItemRemoved(this, new DockingPageEventArgs(page, index));
                }
            }

            /// <summary>
            /// ItemClearing is raised while the list still holds every page, so handlers can walk
            /// it.
            /// </summary>
            protected override void ClearItems()
            {
                if (ItemClearing != null)
                {
                    ItemClearing(this, new EventArgs());
                }
                // DockContainer is reset only once the pages are out of the list, since its setter
                // removes a page from its container's Pages.
                List<IDockingPage> pages = new List<IDockingPage>(this.Items);
                base.ClearItems();
                foreach (IDockingPage page in pages)
                {
                    page.DockContainer = null;
                }
            }

            /// <summary>
            /// Replacement goes through neither InsertItem nor RemoveItem. The container's insert
            /// and remove handlers therefore do not run, and a swap never re-places pages.
            /// </summary>
            protected override void SetItem(int index, IDockingPage item)
            {
                base.SetItem(index, item);
                if (ItemChanged != null)
                {
                    ItemChanged(this, new DockingPageEventArgs(item, index));
                }
            }

            /// <summary>
            /// Control whose ControlAdded event feeds pages into this list.
            /// </summary>
            private Control mOwner;
        }

        /// <summary>
        /// Floating windows keyed by the page they show, so mForms[page] finds a page's form.
        /// Caption double-clicks, non-client menu openings and user closes of each contained form
        /// are re-raised as collection events carrying the form and its index.
        /// </summary>
        public class DockingFormCollection : KeyedCollection<IDockingPage, DockingForm>
        {
            public event DockingFormEventHandler ItemInserted;
            public event DockingFormEventHandler ItemRemoved;
            public event EventHandler ItemCleared;
            public event DockingFormEventHandler ItemChanged;
            public event DockingFormEventHandler ItemContextMenuShown;
            public event DockingFormEventHandler ItemCaptionDoubleClick;
            public event DockingFormEventHandler ItemClosed;

            /// <summary>
            /// Forwards a form's non-client menu opening. The sender is the form, and IndexOf
            /// supplies the index for the event.
            /// </summary>
            private void OnContextMenuShown(
                object sender, EventArgs e)
            {
                if (ItemContextMenuShown != null)
                {
                    ItemContextMenuShown(
                        this,
                        new DockingFormEventArgs(
                            (sender as DockingForm),
                            this.Items.IndexOf(
                            (sender as DockingForm))));
                }
            }

            /// <summary>
            /// Forwards a double click on a form's caption, with the form's index in the
            /// collection.
            /// </summary>
            private void OnCaptionDoubleClicked(
                object sender, EventArgs e)
            {
                if (ItemCaptionDoubleClick != null)
                {
                    ItemCaptionDoubleClick(
                        this,
                        new DockingFormEventArgs(
                            (sender as DockingForm),
                            this.Items.IndexOf(
                            (sender as DockingForm))));
                }
            }

            /// <summary>
            /// Forwards a close only when its reason is UserClosing. Other reasons, such as the
            /// owner closing or the application exiting, raise nothing.
            /// </summary>
            private void OnFormClosed(
                object sender, FormClosedEventArgs e)
            {
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    if (ItemClosed != null)
                    {
                        DockingForm form = sender as DockingForm;
                        ItemClosed(
                            this, new DockingFormEventArgs(
                                form, this.Items.IndexOf(form)));
                    }
                }
            }

            /// <summary>
            /// The key is read when a form is added, so a form's Page must not change while the
            /// form is in the collection. InnerUpdatePage removes the form before clearing its
            /// Page.
            /// </summary>
            protected override IDockingPage GetKeyForItem(DockingForm item)
            {
                return item.Page;
            }

            /// <summary>
            /// The form's events are hooked after it is stored, and ItemInserted is raised last.
            /// </summary>
            protected override void InsertItem(int index, DockingForm item)
            {
                base.InsertItem(index, item);
                item.NcContextMenuShown += new EventHandler(OnContextMenuShown);
                item.CaptionDoubleClick += new EventHandler(OnCaptionDoubleClicked);
                item.FormClosed += new FormClosedEventHandler(OnFormClosed);
                if (ItemInserted != null)
                {
                    ItemInserted(this, new DockingFormEventArgs(item, index));
                }
            }

            /// <summary>
            /// Unhooking with new delegates works because delegate equality compares target and
            /// method. Once removed, a form's events no longer reach the container, so closing it
            /// afterwards raises no ItemClosed.
            /// </summary>
            protected override void RemoveItem(int index)
            {
                DockingForm item = this.Items[index];
                base.RemoveItem(index);
                item.NcContextMenuShown -= new EventHandler(OnContextMenuShown);
                item.CaptionDoubleClick -= new EventHandler(OnCaptionDoubleClicked);
                item.FormClosed -= new FormClosedEventHandler(OnFormClosed);
                if (ItemRemoved != null)
                {
                    ItemRemoved(this, new DockingFormEventArgs(item, index));
                }
            }

            /// <summary>
            /// Handlers are unhooked for every form before the list empties. ItemCleared comes
            /// last, when the collection is already empty.
            /// </summary>
            protected override void ClearItems()
            {
                foreach (DockingForm item in this.Items)
                {
                    item.NcContextMenuShown -= new EventHandler(OnContextMenuShown);
                    item.CaptionDoubleClick -= new EventHandler(OnCaptionDoubleClicked);
                    item.FormClosed -= new FormClosedEventHandler(OnFormClosed);
                }
                base.ClearItems();
                if (ItemCleared != null)
                {
                    ItemCleared(this, new EventArgs());
                }
            }

            protected override void SetItem(int index, DockingForm item)
            {
                base.SetItem(index, item);
                if (ItemChanged != null)
                {
                    ItemChanged(this, new DockingFormEventArgs(item, index));
                }
            }
        }

        /// <summary>
        /// Builds the designer parts first, then the tab control through the overridable
        /// CreateTabControl, wires its events and adds it. mPages is created only after the tab
        /// control and title are children, so its ControlAdded hook never sees them.
        /// </summary>
        public DockingFormContainer()
        {
            this.InitializeComponent();
            mTabControl = CreateTabControl();
            mTabControl.ContextMenuStrip = mTabContextMenu;
            mTabControl.ItemMaxWidth = 200;
            mTabControl.Name = "_tabControl";
            mTabControl.Dock = DockStyle.Fill;
            mTabControl.ShowTabCloseButton = false;
            // Tabs start in the normal bottom-tab style. Minimize switches to a minimized style
            // and Restore returns to this one.
            mTabControl.TabControlStyle = NTabControlStyle.NormalMinimizableBottomTab;
            mTabControl.CloseButtonClick += new EventHandler(
                this.OnTabCloseButtonClick);
            mTabControl.Swapped += new NTabControlSwapEventHandler(
                this.OnTabSwapped);
            mTabControl.Closing += new NTabControlCancelEventHandler(
                this.OnTabClosing);
            mTabControl.Closed += new NTabControlEventHandler(
                this.OnTabClosed);
            mTabControl.SelectedTabChanged += new EventHandler(
                this.OnTabSelectedTabChanged);
            mTabControl.Restored += new EventHandler(
                this.OnTabMinimumButtonClick);
            mTabControl.TabDoubleClick += new NTabControlEventHandler(
                this.OnTabDoubleClick);
            mTabControl.ContextMenuShown += new NTabControlCancelEventHandler(
                this.OnTabContextMenuShown);
            this.Controls.Add(mTabControl);
            // Bringing the fill-docked tab control to the front makes WinForms dock it last, so it
            // takes the space the other docked children leave.
            mTabControl.BringToFront();

            mPages = new DockingPageCollection(this);
            mForms = new DockingFormCollection();

            // Page-list events drive where pages are placed. The form events below bring menu,
            // caption and user-close actions from floating windows back to this container.
            mPages.ItemInserted += new DockingPageEventHandler(
                this.OnPageInserted);
            mPages.ItemRemoved += new DockingPageEventHandler(
                this.OnPageRemoved);
            mPages.ItemClearing += new EventHandler(
                this.OnPageClearing);
            mForms.ItemContextMenuShown += new DockingFormEventHandler(
                this.OnDockingFormContextMenuShown);
            mForms.ItemCaptionDoubleClick += new DockingFormEventHandler(
                this.OnDockingFormCaptionDoubleClicked);
            mForms.ItemClosed += new DockingFormEventHandler(
                this.OnDockingFormClosed);
        }

        /// <summary>
        /// A new value updates the title and, when minimized, the minimized tab style. An equal
        /// value does nothing.
        /// </summary>
        public DockAlignment Alignment
        {
            get
            {
                return mAlignment;
            }
            set
            {
                if (value == mAlignment)
                {
                    return;
                }
                this.InnerUpdateAlignment(value);
            }
        }

        /// <summary>
        /// Every page in the container regardless of state. Inserting places a page; removing takes
        /// it out of the tab control or closes its floating form.
        /// </summary>
        [Browsable(false)]
        public DockingPageCollection Pages
        {
            get
            {
                return mPages;
            }
        }

        /// <summary>
        /// Read from the tab control. Each set calls Minimize or Restore even when the state
        /// already matches, so Minimized or Restored fires again.
        /// </summary>
        [Browsable(false)]
        public bool IsMinimized
        {
            get { return mTabControl.Minimized; }
            set
            {
                if (value)
                {
                    this.Minimize();
                }
                else
                {
                    this.Restore();
                }
            }
        }

        /// <summary>
        /// Counts tabs, and only docked, visible pages have tabs. Floating and hidden pages are not
        /// counted.
        /// </summary>
        [Browsable(false)]
        public int DockedCount
        {
            get { return mTabControl.TabPages.Count; }
        }

        /// <summary>
        /// Only docked pages have a tab, so a floating page is never returned. Setting null or a
        /// page without a tab is ignored.
        /// </summary>
        [Browsable(false)]
        public IDockingPage SelectedDockedPage
        {
            get { return mTabControl.SelectedTab as IDockingPage; }
            set
            {
                if (value == null)
                {
                    return;
                }
                if (!mTabControl.TabPages.Contains(value))
                {
                    return;
                }
                mTabControl.SelectedTab = value;
            }
        }

        /// <summary>
        /// Minimizing is raised only from the title strip's minimize button, before Minimize runs.
        /// Calling Minimize directly raises only Minimized.
        /// </summary>
        public event EventHandler Minimizing;
        public event EventHandler Minimized;
        public event EventHandler Restored;
        public event DockingPageEventHandler PageInserted;
        public event DockingPageEventHandler PageRemoved;
        public event DockingPageEventHandler PageDockStateChanged;
        public event DockingPageEventHandler PageDockVisibleChanged;

        /// <summary>
        /// InnerUpdatePage leaves a new floating form hidden while the owner form has no handle, so
        /// the floating forms are shown once this control gets one.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            this.ShowFloatingForms();
        }

        /// <summary>
        /// When the container becomes visible, the selected tab is scrolled into view.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (this.Visible)
            {
                if (this.SelectedDockedPage != null)
                {
                    mTabControl.EnsureVisible(
                        this.SelectedDockedPage);
                }
            }
        }

        /// <summary>
        /// A page may belong to only one container, so a page that already has a DockContainer
        /// raises an exception. Its state events are hooked and DockContainer is set before
        /// InnerUpdatePage places it by DockState and DockVisible.
        /// </summary>
        private void OnPageInserted(
            object sender, DockingPageEventArgs e)
        {
            if (e.Page.DockContainer != null)
            {
                throw new Exception("DockingPage has already DockingFormContainer.");
            }

            e.Page.DockStateChanged += new EventHandler(this.OnPageDockStateChanged);
            e.Page.DockVisibleChanged += new EventHandler(this.OnPageDockVisibleChanged);
            e.Page.DockContainer = this;
            this.InnerUpdatePage(e.Page);
            if (PageInserted != null)
            {
                PageInserted(this, e);
            }
        }

        /// <summary>
        /// The page is already out of Pages when this runs. Its events are unhooked, then a visible
        /// page leaves the tab control or has its floating form closed. A hidden page has neither,
        /// so nothing more is done for it.
        /// </summary>
        private void OnPageRemoved(
            object sender, DockingPageEventArgs e)
        {
            e.Page.DockStateChanged -= new EventHandler(this.OnPageDockStateChanged);
            e.Page.DockVisibleChanged -= new EventHandler(this.OnPageDockVisibleChanged);
            e.Page.DockContainer = null;
            if (e.Page.DockVisible)
            {
                switch (e.Page.DockState)
                {
                    case DockingPageState.Docked:
                        mTabControl.TabPages.Remove(e.Page);
                        break;
                    case DockingPageState.Floating:
                        // The form is fetched by key before Remove, while the key still finds it.
                        // It is closed after leaving mForms, so its close is not forwarded as
                        // ItemClosed.
                        DockingForm form = mForms[e.Page];
                        mForms.Remove(e.Page);
                        form.Close();
                        break;
                }
            }
            if (PageRemoved != null)
            {
                PageRemoved(this, e);
            }
        }

        private void OnPageClearing(object sender, EventArgs e)
        {
            // The page event hooks are undone and the floating forms closed here. mPages still holds
            // the pages at this point, since ItemClearing is raised before the clear.
            foreach (IDockingPage page in mPages)
            {
                page.DockStateChanged -= new EventHandler(this.OnPageDockStateChanged);
                page.DockVisibleChanged -= new EventHandler(this.OnPageDockVisibleChanged);
            }
            // All tabs are removed in one call.
            mTabControl.TabPages.Clear();
            // Forms are copied and mForms is cleared before they are closed. Their handlers are
            // then already unhooked, so the closes are not forwarded as ItemClosed.
            List<DockingForm> forms = new List<DockingForm>(mForms);
            mForms.Clear();
            foreach (DockingForm form in forms)
            {
                form.Close();
            }
        }

        /// <summary>
        /// Hides the selected page; it stays in Pages.
        /// </summary>
        private void OnTabCloseButtonClick(object sender, EventArgs e)
        {
            this.SelectedDockedPage.DockVisible = false;
        }

        /// <summary>
        /// Pressing on the title gives focus to the selected page, if there is one.
        /// </summary>
        private void OnTitleMouseDown(object sender, MouseEventArgs e)
        {
            if (this.SelectedDockedPage == null)
            {
                return;
            }
            this.SelectedDockedPage.Select();
        }

        /// <summary>
        /// A right click on the title opens the shared menu for the selected page, marked as
        /// docked. Each item is enabled according to what the page allows.
        /// </summary>
        private void OnTitleMouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                return;
            }
            if (this.SelectedDockedPage == null)
            {
                return;
            }
            mTempPage = this.SelectedDockedPage;
            mMenuItemDocking.Checked = true;
            mMenuItemFloating.Checked = false;
            mMenuItemDocking.Enabled =
                this.SelectedDockedPage.IsEnableDockingState(DockingPageState.Docked);
            mMenuItemFloating.Enabled =
                this.SelectedDockedPage.IsEnableDockingState(DockingPageState.Floating);
            mMenuItemHide.Enabled = this.SelectedDockedPage.Closable;
            mTabContextMenu.Show(sender as Control, e.Location);
        }

        /// <summary>
        /// A left click on the title's close button hides the selected page, which stays in Pages.
        /// </summary>
        private void OnTitleCloseButtonMouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            this.SelectedDockedPage.DockVisible = false;
        }

        /// <summary>
        /// Wired to the title's DoubleClick. Floats the selected page if the page allows floating.
        /// </summary>
        private void OnTabMaximumButtonClick(
            object sender, EventArgs e)
        {
            if (this.SelectedDockedPage != null)
            {
                if (this.SelectedDockedPage.IsEnableDockingState(DockingPageState.Floating))
                {
                    this.SelectedDockedPage.DockState = DockingPageState.Floating;
                }
            }
        }

        /// <summary>
        /// Wired to the tab control's Restored event.
        /// </summary>
        private void OnTabMinimumButtonClick(
            object sender, EventArgs e)
        {
            this.Restore();
        }

        /// <summary>
        /// Double-clicking a floating window's caption docks its page again if the page allows
        /// docking.
        /// </summary>
        private void OnDockingFormCaptionDoubleClicked(
            object sender, DockingFormEventArgs e)
        {
            if (e.Form.Page != null)
            {
                if (e.Form.Page.IsEnableDockingState(DockingPageState.Docked))
                {
                    e.Form.Page.DockState = DockingPageState.Docked;
                }
            }
        }

        /// <summary>
        /// Reached only for user closes. The page is hidden, not removed, so DockVisible or
        /// SelectPage can show it again.
        /// </summary>
        private void OnDockingFormClosed(
            object sender, DockingFormEventArgs e)
        {
            if (e.Form.Page == null)
            {
                return;
            }
            e.Form.Page.DockVisible = false;
        }

        /// <summary>
        /// Runs as the tab control opens the shared menu for a tab and remembers that tab's page
        /// for the item handlers. Docking is checked because a tab page is docked.
        /// </summary>
        private void OnTabContextMenuShown(
            object sender, NTabControlCancelEventArgs e)
        {
            mTempPage = e.TabPage as IDockingPage;
            mMenuItemDocking.Checked = true;
            mMenuItemFloating.Checked = false;
            mMenuItemDocking.Enabled =
                mTempPage.IsEnableDockingState(DockingPageState.Docked);
            mMenuItemFloating.Enabled =
                mTempPage.IsEnableDockingState(DockingPageState.Floating);
            mMenuItemHide.Enabled = mTempPage.Closable;
        }

        /// <summary>
        /// Same set-up for a floating window's non-client menu, but with Floating checked.
        /// </summary>
        private void OnDockingFormContextMenuShown(
            object sender, DockingFormEventArgs e)
        {
            mTempPage = e.Form.Page;
            mMenuItemDocking.Checked = false;
            mMenuItemFloating.Checked = true;
            mMenuItemDocking.Enabled =
                mTempPage.IsEnableDockingState(DockingPageState.Docked);
            mMenuItemFloating.Enabled =
                mTempPage.IsEnableDockingState(DockingPageState.Floating);
            mMenuItemHide.Enabled = mTempPage.Closable;
        }

        /// <summary>
        /// Acts on the page the menu was opened for, and a click with no recorded page throws.
        /// mTempPage is cleared after a change but stays set when floating is not allowed.
        /// </summary>
        private void OnMenuItemFloatingClick(
            object sender, EventArgs e)
        {
            if (mTempPage == null)
            {
                throw new Exception();
            }
            if (!mTempPage.IsEnableDockingState(DockingPageState.Floating))
            {
                return;
            }
            mTempPage.DockState = DockingPageState.Floating;
            mTempPage = null;
        }

        /// <summary>
        /// Same as the floating item, but for docking.
        /// </summary>
        private void OnMenuItemDockingClick(
            object sender, EventArgs e)
        {
            if (mTempPage == null)
            {
                throw new Exception();
            }
            if (!mTempPage.IsEnableDockingState(DockingPageState.Docked))
            {
                return;
            }
            mTempPage.DockState = DockingPageState.Docked;
            mTempPage = null;
        }

        /// <summary>
        /// Hides the recorded page without checking Closable here. The item was disabled for pages
        /// that are not closable when the menu opened.
        /// </summary>
        private void OnMenuItemHideClick(
            object sender, EventArgs e)
        {
            if (mTempPage == null)
            {
                throw new Exception();
            }
            mTempPage.DockVisible = false;
            mTempPage = null;
        }

        /// <summary>
        /// A left click on the title's minimize button raises Minimizing and then minimizes.
        /// </summary>
        private void OnDockStripClicked(
            object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            this.RaiseMinimizing();
            this.Minimize();
        }

        /// <summary>
        /// Re-places the page for its new state, then reports it with its index in Pages.
        /// </summary>
        private void OnPageDockStateChanged(
            object sender, EventArgs e)
        {
            IDockingPage page = (sender as IDockingPage);
            this.InnerUpdatePage(page);
            if (this.PageDockStateChanged != null)
            {
                this.PageDockStateChanged(
                    this, new DockingPageEventArgs(page, mPages.IndexOf(page)));
            }
        }

        /// <summary>
        /// Adds, removes or re-creates the page's tab or window for its new visibility, then
        /// reports it with its index in Pages.
        /// </summary>
        private void OnPageDockVisibleChanged(
            object sender, EventArgs e)
        {
            IDockingPage page = (sender as IDockingPage);
            this.InnerUpdatePage(page);
            if (this.PageDockVisibleChanged != null)
            {
                this.PageDockVisibleChanged(
                    this, new DockingPageEventArgs(page, mPages.IndexOf(page)));
            }
        }

        /// <summary>
        /// No selection clears the title and hides its close button. A selection only copies the
        /// tab's text and leaves the close button as it was.
        /// </summary>
        private void OnTabSelectedTabChanged(
            object sender, EventArgs e)
        {
            if (mTabControl.SelectedIndex == -1)
            {
                mTitle.Text = string.Empty;
                mTitle.CloseButtonVisible = false;
            }
            else
            {
                mTitle.Text = mTabControl.SelectedTab.Text;
            }
        }

        /// <summary>
        /// Keeps Pages in tab order after a drag, so GetDockedPageCount puts later re-docked tabs
        /// in the right slot.
        /// </summary>
        private void OnTabSwapped(
            object sender, NTabControlSwapEventArgs e)
        {
            mPages.Swap(e.TabPage as IDockingPage, e.TabPage2 as IDockingPage);
        }

        /// <summary>
        /// Closing is cancelled for pages that are not closable.
        /// </summary>
        private void OnTabClosing(object sender, NTabControlCancelEventArgs e)
        {
            IDockingPage page = (e.TabPage as IDockingPage);
            if (!page.Closable)
            {
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// A closed tab hides its page only if the page is still docked.
        /// </summary>
        private void OnTabClosed(object sender, NTabControlEventArgs e)
        {
            IDockingPage page = (e.TabPage as IDockingPage);
            if (page.DockState == DockingPageState.Docked)
            {
                page.DockVisible = false;
            }
        }

        /// <summary>
        /// While minimized, a tab double click restores the container; otherwise it floats the page
        /// if the page allows it.
        /// </summary>
        private void OnTabDoubleClick(object sender, NTabControlEventArgs e)
        {
            if (this.IsMinimized)
            {
                this.Restore();
            }
            else if ((e.TabPage as IDockingPage).IsEnableDockingState(DockingPageState.Floating))
            {
                (e.TabPage as IDockingPage).DockState = DockingPageState.Floating;
            }
        }

        /// <summary>
        /// Hides the title, switches to the minimized tab style for the alignment and lets the tab
        /// control minimize. It then pins MinimumSize along the docking axis to the tab control's
        /// own minimum. For example, aligned Bottom with a tab minimum height of 24 and a container
        /// MinimumSize of (0, 0), MinimumSize becomes (0, 24); aligned Left with a tab minimum
        /// width of 24, it becomes (24, 0).
        /// </summary>
        public void Minimize()
        {
            this.SuspendLayout();
            mTitle.Hide();
            this.UpdateMinimumSize();
            mTabControl.Minimizable = true;
            switch (mAlignment)
            {
                case DockAlignment.Top:
                case DockAlignment.Bottom:
                    this.MinimumSize = new Size(this.MinimumSize.Width, mTabControl.MinimumSize.Height);
                    break;
                case DockAlignment.Left:
                case DockAlignment.Right:
                    this.MinimumSize = new Size(mTabControl.MinimumSize.Width, this.MinimumSize.Height);
                    break;
            }
            this.ResumeLayout();
            if (this.Minimized != null)
            {
                this.Minimized(this, new EventArgs());
            }
        }

        /// <summary>
        /// Undoes Minimize: the title is shown, the normal tab style returns and MinimumSize is
        /// lifted.
        /// </summary>
        public void Restore()
        {
            this.SuspendLayout();
            mTitle.Show();
            mTabControl.TabControlStyle = NTabControlStyle.NormalMinimizableBottomTab;
            mTabControl.Minimizable = false;
            this.MinimumSize = Size.Empty;
            this.ResumeLayout();
            if (this.Restored != null)
            {
                this.Restored(this, new EventArgs());
            }
        }

        /// <summary>
        /// Throws for null or for a page not in Pages, and shows the page if it is hidden. It then
        /// restores the container and selects the page's tab, or brings its floating window
        /// forward. Showing the page relies on the page raising DockVisibleChanged, which this
        /// container handles by placing it before DockState is read below.
        /// </summary>
        public void SelectPage(IDockingPage page)
        {
            if (page == null)
            {
                throw new ArgumentNullException("page");
            }
            if (!mPages.Contains(page))
            {
                throw new ArgumentException("page");
            }
            if (!page.DockVisible)
            {
                page.DockVisible = true;
            }
            switch (page.DockState)
            {
                case DockingPageState.Docked:
                    if (this.IsMinimized)
                    {
                        this.Restore();
                    }
                    mTabControl.SelectedTab = page;
                    mTabControl.SelectedTab.Select();
                    break;
                case DockingPageState.Floating:
                    DockingForm form = mForms[page];
                    form.BringToFront();
                    form.Select();
                    break;
            }
        }

        /// <summary>
        /// Shows every floating form. Called when this control's handle is created.
        /// </summary>
        public void ShowFloatingForms()
        {
            foreach (DockingForm form in mForms)
            {
                form.Show();
            }
        }

        /// <summary>
        /// Override to supply a custom floating window. The owner is null when the container is not
        /// yet on a form.
        /// </summary>
        protected virtual DockingForm CreateDockingForm(
            Form owner, IDockingPage page)
        {
            return new DockingForm(owner, page);
        }

        /// <summary>
        /// Override to supply a custom tab control. It is called from the constructor, before the
        /// container's events are wired.
        /// </summary>
        protected virtual DockingFormContainerTabControl CreateTabControl()
        {
            return new DockingFormContainerTabControl();
        }

        private void RaiseMinimizing()
        {
            if (this.Minimizing != null)
            {
                this.Minimizing(this, new EventArgs());
            }
        }

        /// <summary>
        /// Makes the page's placement match its DockVisible and DockState. A visible docked page
        /// gets a tab and loses any floating form first. A visible floating page leaves the tab
        /// control and gets a new form. A hidden page loses both, and a page already in the right
        /// place is left alone.
        /// </summary>
        private void InnerUpdatePage(IDockingPage page)
        {
            if (page.DockVisible)
            {
                mTitle.Select();
                DockingPageState state = page.DockState;
                switch (state)
                {
                    case DockingPageState.Docked:
                        if (mTabControl.TabPages.Contains(page))
                        {
                            break;
                        }
                        if (mForms.Contains(page))
                        {
                            // The form leaves mForms before its Page is cleared, because the
                            // collection keys forms by Page; its events also stop reaching the
                            // container before Close.
                            DockingForm form = mForms[page];
                            mForms.Remove(page);
                            form.Page = null;
                            form.Close();
                        }
                        // The tab goes after the docked, visible pages that precede it in Pages,
                        // so tab order follows Pages order.
                        mTabControl.TabPages.Insert(
                            GetDockedPageCount(page), page);
                        mTabControl.SelectedTab = page;
                        page.Select();
                        break;
                    case DockingPageState.Floating:
                        if (mForms.Contains(page))
                        {
                            break;
                        }
                        if (mTabControl.TabPages.Contains(page))
                        {
                            mTabControl.TabPages.Remove(page);
                        }
                        // FindForm returns null when the container has no parent form, and null is
                        // then passed on as the owner.
                        Form ownerform = this.FindForm();
                        DockingForm dockingform =
                            this.CreateDockingForm(ownerform, page);
                        // Floating windows share the container's menu for their non-client area.
                        dockingform.NcContextMenuStrip = mTabContextMenu;
                        mForms.Add(dockingform);
                        // Without an owner handle the form stays hidden until OnHandleCreated
                        // calls ShowFloatingForms.
                        if (ownerform != null && ownerform.IsHandleCreated)
                        {
                            dockingform.Show();
                        }
                        break;
                }
            }
            else
            {
                if (mTabControl.TabPages.Contains(page))
                {
                    mTabControl.TabPages.Remove(page);
                }
                if (mForms.Contains(page))
                {
                    mForms[page].Close();
                    mForms.Remove(page);
                }
            }
        }

        /// <summary>
        /// Returns the tab index for targetPage: the number of pages before it in Pages that are
        /// docked and visible. For example, for Pages [A docked, B floating, C docked but hidden, D
        /// docked, T], T goes at index 2. A page that is not in Pages gets the count over the whole
        /// list.
        /// </summary>
        private int GetDockedPageCount(IDockingPage targetPage)
        {
            if (targetPage == null)
            {
                throw new ArgumentNullException("targetPage");
            }
            int index = 0;
            using (IEnumerator<IDockingPage> enumerator = mPages.GetEnumerator())
            {
                IDockingPage enumeratorPage;
                while (enumerator.MoveNext())
                {
                    enumeratorPage = enumerator.Current;
                    if (enumeratorPage == targetPage)
                    {
                        break;
                    }
                    if (enumeratorPage.DockState != DockingPageState.Docked)
                    {
                        continue;
                    }
                    if (!enumeratorPage.DockVisible)
                    {
                        continue;
                    }
                    ++index;
                }
            }
            return index;
        }

        /// <summary>
        /// mAlignment changes before UpdateMinimumSize reads it.
        /// </summary>
        private void InnerUpdateAlignment(DockAlignment value)
        {
            if (value == mAlignment)
            {
                return;
            }
            mAlignment = value;
            mTitle.Alignment = value;
            if (this.IsMinimized)
            {
                this.UpdateMinimumSize();
            }
        }

        /// <summary>
        /// Selects the minimized tab style matching mAlignment and lays out the tab control again.
        /// MinimumSize itself is set by Minimize.
        /// </summary>
        private void UpdateMinimumSize()
        {
            switch (mAlignment)
            {
                case DockAlignment.Bottom:
                    mTabControl.TabControlStyle = NTabControlStyle.MinimizedBottomTab;
                    break;

                case DockAlignment.Left:
                    mTabControl.TabControlStyle = NTabControlStyle.MinimizedLeftTab;
                    break;

                case DockAlignment.Right:
                    mTabControl.TabControlStyle = NTabControlStyle.MinimizedRightTab;
                    break;

                case DockAlignment.Top:
                    mTabControl.TabControlStyle = NTabControlStyle.MinimizedTopTab;
                    break;
            }
            mTabControl.PerformLayout();
        }

        /// <summary>
        /// mComponents owns the context menu, so the menu is disposed here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (mComponents != null))
            {
                mComponents.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer mComponents;
        private System.Windows.Forms.ContextMenuStrip mTabContextMenu;
        private System.Windows.Forms.ToolStripMenuItem mMenuItemFloating;
        private System.Windows.Forms.ToolStripMenuItem mMenuItemDocking;
        private System.Windows.Forms.ToolStripMenuItem mMenuItemHide;

        private DockingFormContainerTabControl mTabControl;
        private DockingFormContainerTitle mTitle;
        /// <summary>
        /// Starts at Top, matching the title's alignment set in InitializeComponent.
        /// </summary>
        private DockAlignment mAlignment = DockAlignment.Top;
        /// <summary>
        /// Every page in order, whatever its state.
        /// </summary>
        private DockingPageCollection mPages;
        /// <summary>
        /// Floating windows, keyed by the page they show.
        /// </summary>
        private DockingFormCollection mForms;
        /// <summary>
        /// Page the shared menu was last opened for. The menu item handlers act on it and clear it.
        /// </summary>
        private IDockingPage mTempPage = null;

        /// <summary>
        /// Designer-style set-up of the three-item menu and the title strip, with text and layout
        /// taken from this type's resources. The title's double click, minimize button, clicks and
        /// close button are wired to the handlers above, and the container gets a 3D border.
        /// </summary>
        private void InitializeComponent()
        {
            this.mComponents = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(DockingFormContainer));
            this.mTabContextMenu = new System.Windows.Forms.ContextMenuStrip(this.mComponents);
            this.mMenuItemFloating = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuItemDocking = new System.Windows.Forms.ToolStripMenuItem();
            this.mMenuItemHide = new System.Windows.Forms.ToolStripMenuItem();
            this.mTitle = new DockingFormContainerTitle();
            this.mTabContextMenu.SuspendLayout();
            this.SuspendLayout();
            this.mTabContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mMenuItemFloating,
            this.mMenuItemDocking,
            this.mMenuItemHide});
            this.mTabContextMenu.Name = "_tabContextMenu";
            resources.ApplyResources(this.mTabContextMenu, "_dockingMenu");
            this.mMenuItemFloating.Name = "_menuItemFloating";
            resources.ApplyResources(this.mMenuItemFloating, "_menuItemFloating");
            this.mMenuItemFloating.Click += new System.EventHandler(this.OnMenuItemFloatingClick);
            this.mMenuItemDocking.Name = "_menuItemDocking";
            resources.ApplyResources(this.mMenuItemDocking, "_menuItemDocking");
            this.mMenuItemDocking.Click += new System.EventHandler(this.OnMenuItemDockingClick);
            this.mMenuItemHide.Name = "_menuItemHide";
            resources.ApplyResources(this.mMenuItemHide, "_menuItemHide");
            this.mMenuItemHide.Click += new System.EventHandler(this.OnMenuItemHideClick);
            this.mTitle.Alignment = global::BraraTia.SoundFoundation.Windows.Forms.DockingFormContainer.DockAlignment.Top;
            this.mTitle.CloseButtonVisible = false;
            resources.ApplyResources(this.mTitle, "_title");
            this.mTitle.Name = "_title";
            this.mTitle.TabStop = false;
            this.mTitle.TargetControl = this;
            this.mTitle.DoubleClick += new System.EventHandler(this.OnTabMaximumButtonClick);
            this.mTitle.MinimizeButtonMouseClick += new System.Windows.Forms.MouseEventHandler(this.OnDockStripClicked);
            this.mTitle.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnTitleMouseClick);
            this.mTitle.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnTitleMouseDown);
            this.mTitle.CloseButtonMouseClick += new System.Windows.Forms.MouseEventHandler(this.OnTitleCloseButtonMouseClick);
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Controls.Add(this.mTitle);
            this.CustomizeFrame = true;
            this.Name = "DockingFormContainer";
            resources.ApplyResources(this, "$this");
            this.mTabContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
