/*
 * Wraps a windowless tab control in a WinForms Control, so the tab strip is drawn and hit-tested
 * by an NWControlHost rather than by native child windows. The constructor builds a host, a core
 * model and shared layout data. When the host reports that its root control exists,
 * OnHostIntialized hands the model and layout data to that root and copies the cached property
 * values into it. Model events are relayed as this control's public events unless the model's
 * RaiseEventLocked flag is set. Painting goes through a BufferedGraphics image that the core draws
 * into when it invalidates, and that image is discarded on every layout pass.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using BraraTia.SoundFoundation;
using BraraTia.SoundFoundation.Windows.Forms.Windowless;
using NTabControlCore = BraraTia.SoundFoundation.Windows.Forms.Windowless.NWTabControl;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// A tab control whose look is chosen by TabControlStyle. Switching style swaps the host's
    /// template set and lays the control out again. The minimizable styles add minimize and restore
    /// buttons that toggle between paired styles.
    /// </summary>
    public class NTabControl : Control
    {
        #region Static Fields

        /// <summary>
        /// Value of SelectedIndex when nothing is selected. The SelectedIndex setter ignores this
        /// value instead of clearing the selection.
        /// </summary>
        public const int InvalidIndex = -1;

        /// <summary>
        /// Positions of the images in _icons. They must match the order of the images in the
        /// embedded image stream, because the constructor names images by these indices and
        /// OnHostIntialized fetches them the same way.
        /// </summary>
        protected const int DropDownImageIndex = 0;
        protected const int CollapseUpImageIndex = 1;
        protected const int CollapseDownImageIndex = 2;
        protected const int CollapseLeftImageIndex = 3;
        protected const int CollapseRightImageIndex = 4;

        /// <summary>
        /// Win32 message sent when a click lands on an inactive window; WndProc answers it with
        /// MA_ACTIVATE.
        /// </summary>
        private const int WM_MOUSEACTIVATE = 0x0021;
        private const int MA_ACTIVATE = 1;

        #endregion

        #region Instance Fields

        /// <summary>
        /// Hosts the windowless control tree. Its Root is the tab control core, which stays
        /// unavailable until the host raises Initialized.
        /// </summary>
        private NWControlHost _controlHost;
        /// <summary>
        /// Holds the tab items and the selection apart from the windowless controls that draw them.
        /// TabPages and every selection property in this class read from it.
        /// </summary>
        private NWTabControl.Core _coreModel;
        /// <summary>
        /// Shared by reference with the core control in OnHostIntialized, so ItemSize changes made
        /// here reach the core without copying.
        /// </summary>
        private NWTabControl.TabLayoutData _layoutData;
        private NTabPageCollection _tabPages;
        /// <summary>
        /// Created per instance, so each control owns its own style objects. Subclasses can supply
        /// a different map by overriding Styles.
        /// </summary>
        private StyleDictionary _styles = new NTabControlStyleDictionary();
        private NTabControlStyle _tabControlStyle = NTabControlStyle.NormalTopTab;
        /// <summary>
        /// These flags remember settings made before the core control exists. Each setter stores
        /// its value and forwards it only when CoreControl is non-null, and OnHostIntialized copies
        /// all of them into a new core.
        /// </summary>
        private bool _selectionExpression;
        private bool _showToolTips;
        private bool _showDropDownButton = true;
        private bool _showTabCloseButton = true;
        private bool _minimizable;
        private ContextMenuStrip _contextMenuStrip;
        /// <summary>
        /// Off-screen image of the whole client area. It is null until the first paint or redraw,
        /// and DisposeImage drops it on every layout so it is reallocated at the new size.
        /// </summary>
        private BufferedGraphics _bufferedGraphics;

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Icons for the drop-down, minimize and restore buttons, loaded from the embedded
        /// resources. Because the ImageList is created with components, Dispose releases it.
        /// </summary>
        protected System.Windows.Forms.ImageList _icons;

        #endregion

        #region Constructors

        /// <summary>
        /// Order matters: the host must exist before the core model, which takes the host as an
        /// argument, and the event handlers are attached before the style is assigned.
        /// DefaultTabControlStyle and Styles are virtual and are read here, so an override runs
        /// before a derived class's constructor body and must not rely on fields that body sets.
        /// </summary>
        public NTabControl()
        {
            // パフォーマンスの都合上、DoubleBufferingを使用しない。

            base.DoubleBuffered = false;

            // ユーザの操作によりフォーカスが設定されないようにする。

            SetStyle(ControlStyles.Selectable, false);

            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NTabControl));
            this._icons = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // _icons
            this._icons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_icons.ImageStream")));
            this._icons.TransparentColor = System.Drawing.Color.Magenta;
            // Each SetKeyName attaches a key to the image at the given index. Elsewhere in this
            // class, images are fetched by index, not by these keys.
            this._icons.Images.SetKeyName(NTabControl.DropDownImageIndex, "DropDown.bmp");
            this._icons.Images.SetKeyName(NTabControl.CollapseUpImageIndex, "collapseUp.bmp");
            this._icons.Images.SetKeyName(NTabControl.CollapseDownImageIndex, "collapseDown.bmp");
            this._icons.Images.SetKeyName(NTabControl.CollapseLeftImageIndex, "collapseLeft.bmp");
            this._icons.Images.SetKeyName(NTabControl.CollapseRightImageIndex, "collapseRight.bmp");
            this.ResumeLayout(false);

            // The host receives this control so it can draw and route input through it, and the
            // core model is bound to that same host.
            _controlHost = new NWControlHost(this);
            _coreModel = new NWTabControl.Core(_controlHost);

            _layoutData = new NWTabControl.TabLayoutData();

            // 常駐イベントハンドラを設定。

            _controlHost.Initialized += OnHostIntialized;
            _controlHost.Uninitialize += this.OnHostUninitialize;

            _coreModel.ItemSwapped += this.OnCoreModelItemSwapped;
            _coreModel.ItemClosing += this.OnCoreModelItemClosing;
            _coreModel.ItemClosed += this.OnCoreModelItemClosed;
            _coreModel.ItemSelecting += this.OnCoreModelItemSelecting;
            _coreModel.ItemSelected += this.OnCoreModelItemSelected;
            _coreModel.ItemDeselecting += this.OnCoreModelItemDeselecting;
            _coreModel.ItemDeselected += this.OnCoreModelItemDeselected;

            _coreModel.SelectedIndexChanged += this.OnCoreModelSelectedIndexChanged;
            _coreModel.SelectedTabChanged += this.OnCoreModelSelectedTabChanged;

            // 常駐プロパティを設定。

            _tabControlStyle = DefaultTabControlStyle;
            // Stores the initial template set on the host. It is applied later in OnHandleCreated,
            // or earlier through SetTabControlStyle.
            _controlHost.Style = Styles[_tabControlStyle];

            // The public collection is built on the model's page list. All indexing in this class
            // goes through CoreModel.TabPages.
            _tabPages = new NTabPageCollection(CoreModel.TabPages);
        }

        #endregion

        #region Instance Properties

        /// <summary>
        /// Setting the current style again returns early. Any other value goes to
        /// SetTabControlStyle, which swaps templates, lays out again and raises
        /// TabControlStyleChanged. RefreshProperties.All makes the designer re-read every property
        /// after a change.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(NTabControlStyle.NormalTopTab)]
        [RefreshProperties(RefreshProperties.All)]
        public NTabControlStyle TabControlStyle
        {
            get { return _tabControlStyle; }

            set
            {
                if (value == _tabControlStyle) return;

                SetTabControlStyle(value);
            }
        }

        [Category("Behavior")]
        [DefaultValue(typeof(Size), "59, 20")]
        public Size ItemSize
        {
            // Read straight from the shared layout data, so the value the core sees is the value
            // returned here.
            get { return _layoutData.ItemSize; }

            set
            {
                if (value == _layoutData.ItemSize) return;

                // Written into the shared layout data. PerformLayout then makes OnLayout resize
                // the core and drop the back buffer.
                _layoutData.ItemSize = value;

                PerformLayout();
            }
        }

        [Category("Behavior")]
        [DefaultValue(100)]
        public int ItemMaxWidth
        {
            get { return _layoutData.ItemMaxWidth; }
            // Only stored in the shared layout data; unlike ItemSize, this setter requests no
            // layout pass.
            set { _layoutData.ItemMaxWidth = value; }
        }

        [Category("Appearance")]
        [DefaultValue(true)]
        public bool ShowDropDownButton
        {
            get { return _showDropDownButton; }

            set
            {
                // Forwarded at once when the core exists; otherwise the field keeps the value
                // until OnHostIntialized applies it.
                if (CoreControl != null)
                {
                    CoreControl.ShowDropDownButton = value;
                }

                _showDropDownButton = value;
            }
        }

        [Category("Appearance")]
        [DefaultValue(true)]
        public bool ShowTabCloseButton
        {
            get { return _showTabCloseButton; }

            set
            {
                if (CoreControl != null)
                {
                    CoreControl.ShowTabCloseButton = value;
                }

                _showTabCloseButton = value;
            }
        }

        [Category("Appearance")]
        [DefaultValue(false)]
        public bool Minimizable
        {
            get
            {
                return _minimizable;
            }
            set
            {
                // Only an NTabControlCore has a Minimizable property, so the type check skips any
                // other core. The field records the value either way.
                if (CoreControl is NTabControlCore)
                {
                    (CoreControl as NTabControlCore).Minimizable = value;
                }

                _minimizable = value;
            }
        }

        [Category("Appearance")]
        [DefaultValue(false)]
        public bool SelectionExpression
        {
            get { return _selectionExpression; }

            set
            {
                if (CoreControl != null)
                {
                    CoreControl.SelectionExpression = value;
                }

                _selectionExpression = value;
            }
        }

        [Category("Appearance")]
        [DefaultValue(null)]
        public ImageList ImageList
        {
            // Stored on the core model rather than cached in this control.
            get { return CoreModel.ImageList; }
            set { CoreModel.ImageList = value; }
        }

        [Category("Behavior")]
        public NTabPageCollection TabPages
        {
            get { return _tabPages; }
        }

        /// <summary>
        /// Hides the base Control property with a plain field, so the base class's own
        /// ContextMenuStrip is never set. The strip is shown only by TabHeader_MouseClick, on
        /// right-clicks of a tab header.
        /// </summary>
        [DefaultValue("")]
        public ContextMenuStrip ContextMenuStrip
        {
            get
            {
                return _contextMenuStrip;
            }
            set
            {
                _contextMenuStrip = value;
            }
        }

        [Category("Behavior")]
        [DefaultValue(false)]
        public bool ShowToolTips
        {
            get
            {
                // Before the core exists this reports false, even if true was set; the cached
                // field is not consulted.
                if (CoreControl == null) return (false);

                return CoreControl.ShowToolTips;
            }

            set
            {
                if (CoreControl != null)
                {
                    CoreControl.ShowToolTips = value;
                }

                _showToolTips = value;
            }
        }

        [Category("Behavior")]
        [DefaultValue(InvalidIndex)]
        public int SelectedIndex
        {
            get { return CoreModel.SelectedIndex; }

            set
            {
                // Both -1 and any index at or beyond Count are ignored, so the selection cannot be
                // cleared through this setter. Example: with 3 pages, setting 3 does nothing and
                // setting 2 selects the last page.
                if (InvalidIndex == value) return;

                if (value >= CoreModel.TabPages.Count) return;

                CoreModel.SelectedTab = CoreModel.TabPages[value];
            }
        }

        [Browsable(false)]
        [ReadOnly(true)]
        public INTabPage SelectedTab
        {
            get
            {
                // Returns the page behind the selected model item. It returns null if nothing is
                // selected or if that page is not an INTabPage.
                if (CoreModel.SelectedTab == null) return (null);

                return CoreModel.SelectedTab.Page as INTabPage;
            }

            set
            {
                // Finds the page's position in the model's list and selects the item at that
                // position.
                CoreModel.SelectedTab = CoreModel.TabPages[CoreModel.TabPages.IndexOf(value)];
            }
        }

        #endregion

        #region Protected Instance Propertyies

        [Browsable(false)]
        [ReadOnly(true)]
        protected virtual NTabControlStyle DefaultTabControlStyle
        {
            // Subclasses override this to start in another style. The value must be a key of
            // Styles, or the dictionary lookup in the constructor throws.
            get { return NTabControlStyle.NormalTopTab; }
        }

        /// <summary>
        /// Maps each NTabControlStyle to the template set the host applies. SetTabControlStyle
        /// ignores any style that is missing from this map.
        /// </summary>
        protected virtual StyleDictionary Styles
        {
            get { return _styles; }
        }

        protected ImageList Icons
        {
            get { return _icons; }
        }

        protected NWControlHost CoreControlHost
        {
            get { return _controlHost; }
        }

        protected NWTabControl CoreControl
        {
            // Null until the host has created its root, and null if that root is not an
            // NWTabControl. The drag handlers, OnSystemColorsChanged, WndProc and the keyboard
            // commands expect the core to exist.
            get { return _controlHost.Root as NWTabControl; }
        }

        protected NWTabControl.Core CoreModel
        {
            get { return _coreModel; }
        }

        #endregion

        #region Hidden Instance Properties

        /// <summary>
        /// Hidden from the designer and fixed at false. The constructor turns off base double
        /// buffering, and painting goes through _bufferedGraphics instead.
        /// </summary>
        [Browsable(false)]
        private new bool DoubleBuffered
        {
            get { return false; }
        }

        /// <summary>
        /// Hides the older ContextMenu property; right-click menus go through ContextMenuStrip.
        /// </summary>
        [Browsable(false)]
        private new ContextMenu ContextMenu
        {
            get { return (null); }
        }

        #endregion

        #region Events

        public event EventHandler TabControlStyleChanged;

        public event NTabControlCancelEventHandler Closing;
        public event NTabControlEventHandler Closed;
        public event NTabControlCancelEventHandler Selecting;
        public event NTabControlEventHandler Selected;
        public event NTabControlCancelEventHandler Deselecting;
        public event NTabControlEventHandler Deselected;
        public event NTabControlSwapEventHandler Swapped;
        /// <summary>
        /// Its arguments are cancelable; setting Cancel stops TabHeader_MouseClick from opening the
        /// menu.
        /// </summary>
        public event NTabControlCancelEventHandler ContextMenuShown;

        public event EventHandler SelectedIndexChanged;
        public event EventHandler SelectedTabChanged;
        public event NTabControlDragEventHandler Dragged;

        #endregion

        #region System.Windows.Forms.TabControl-Like Methods

        /// <summary>
        /// Each raiser checks for subscribers and then invokes the event. An override that does not
        /// call the base method stops the public event from firing.
        /// </summary>
        protected virtual void OnTabControlStyleChanged(EventArgs e)
        {
            if (TabControlStyleChanged != null)
            {
                TabControlStyleChanged(this, e);
            }
        }

        protected virtual void OnSwapped(NTabControlSwapEventArgs e)
        {
            if ((Swapped != null))
            {
                Swapped(this, e);
            }
        }

        protected virtual void OnClosing(NTabControlCancelEventArgs e)
        {
            if ((Closing != null))
            {
                Closing(this, e);
            }
        }

        protected virtual void OnClosed(NTabControlEventArgs e)
        {
            if ((Closed != null))
            {
                Closed(this, e);
            }
        }

        protected virtual void OnSelecting(NTabControlCancelEventArgs e)
        {
            if ((Selecting != null))
            {
                Selecting(this, e);
            }
        }

        protected virtual void OnSelected(NTabControlEventArgs e)
        {
            if ((Selected != null))
            {
                Selected(this, e);
            }
        }

        protected virtual void OnDeselecting(NTabControlCancelEventArgs e)
        {
            if (Deselecting != null)
            {
                Deselecting(this, e);
            }
        }

        protected virtual void OnDeselected(NTabControlEventArgs e)
        {
            if (Deselected != null)
            {
                Deselected(this, e);
            }
        }

        protected virtual void OnContextMenuShown(NTabControlCancelEventArgs e)
        {
            if ((ContextMenuShown != null))
            {
                ContextMenuShown(this, e);
            }
        }

        /// <summary>
        /// Scrolls the newly selected tab into view before the event is raised, so handlers see the
        /// strip already adjusted. This happens only once the core exists and something is
        /// selected.
        /// </summary>
        protected virtual void OnSelectedIndexChanged(EventArgs e)
        {
            if (CoreControl != null && InvalidIndex != CoreModel.SelectedIndex)
            {
                CoreControl.EnsureVisible(CoreModel.SelectedTab);
            }

            if (SelectedIndexChanged != null)
            {
                SelectedIndexChanged(this, e);
            }
        }

        protected virtual void OnSelectedTabChanged(EventArgs e)
        {
            if (SelectedTabChanged != null)
            {
                SelectedTabChanged(this, e);
            }
        }

        protected virtual void OnDragged(NTabControlDragEventArgs e)
        {
            if ((Dragged != null))
            {
                Dragged(this, e);
            }
        }

        #endregion

        #region NTabControl-Only Methods

        /// <summary>
        /// Hooks that run before the keyboard commands act. Setting Cancel makes SelectNextTab,
        /// SelectPrevTab or CloseSelectedTab return false, so ProcessCmdKey passes the key to the
        /// base class. The base versions do nothing.
        /// </summary>
        protected virtual void OnSelectNextTab(CancelEventArgs e)
        {
        }

        protected virtual void OnSelectPrevTab(CancelEventArgs e)
        {
        }

        protected virtual void OnCloseSelectedTab(CancelEventArgs e)
        {
        }

        #endregion
            
        #region Instance Event Handlers

        /// <summary>
        /// Runs each time the host raises Initialized. It binds the shared model and layout data to
        /// the new core, subscribes to the core's events, and then applies the cached settings.
        /// </summary>
        protected virtual void OnHostIntialized(object sender, EventArgs e)
        {
            CoreControl.Model = _coreModel;
            CoreControl.LayoutData = _layoutData;

            // コア・コントロールのイベントを登録。

            CoreControl.Initialized += OnCoreControlInitialized;

            CoreControl.Invalidated += this.OnCoreControlInvalidated;
            CoreControl.Dragged += this.CoreControl_Dragged;

            // スタイルの状態をコア・コントロールに反映。

            if (CoreControl is NTabControlCore)
            {
                NTabControlCore ntc = (CoreControl as NTabControlCore);
                ntc.SetResource("DropDownButton", Icons.Images[NTabControl.DropDownImageIndex]);

                switch (TabControlStyle)
                {
                    case NTabControlStyle.NormalMinimizableTopTab:
                        {
                            ntc.SetResource("MinimizeButton", Icons.Images[NTabControl.CollapseUpImageIndex]);
                            ntc.SetResource("RestoreButton", Icons.Images[NTabControl.CollapseDownImageIndex]);

                            break;
                        }
                    case NTabControlStyle.NormalMinimizableBottomTab:
                        {
                            ntc.SetResource("MinimizeButton", Icons.Images[NTabControl.CollapseDownImageIndex]);
                            ntc.SetResource("RestoreButton", Icons.Images[NTabControl.CollapseUpImageIndex]);

                            break;
                        }
                    case NTabControlStyle.MinimizedTopTab:
                        {
                            ntc.SetResource("MinimizeButton", Icons.Images[NTabControl.CollapseUpImageIndex]);
                            ntc.SetResource("RestoreButton", Icons.Images[NTabControl.CollapseDownImageIndex]);

                            break;
                        }
                    case NTabControlStyle.MinimizedBottomTab:
                        {
                            ntc.SetResource("MinimizeButton", Icons.Images[NTabControl.CollapseDownImageIndex]);
                            ntc.SetResource("RestoreButton", Icons.Images[NTabControl.CollapseUpImageIndex]);

                            break;
                        }
                    case NTabControlStyle.MinimizedLeftTab:
                        {
                            ntc.SetResource("MinimizeButton", Icons.Images[NTabControl.CollapseLeftImageIndex]);
                            ntc.SetResource("RestoreButton", Icons.Images[NTabControl.CollapseRightImageIndex]);

                            break;
                        }
                    case NTabControlStyle.MinimizedRightTab:
                        {
                            ntc.SetResource("MinimizeButton", Icons.Images[NTabControl.CollapseRightImageIndex]);
                            ntc.SetResource("RestoreButton", Icons.Images[NTabControl.CollapseLeftImageIndex]);

                            break;
                        }
                }

                ntc.Minimizable = _minimizable;
            }

            // Copies every cached setting into the fresh core, then sizes the core to fill the
            // client area. Without this step, values set before initialization would never reach
            // the core.
            CoreControl.SelectionExpression = _selectionExpression;
            CoreControl.ShowDropDownButton = _showDropDownButton;
            CoreControl.ShowTabCloseButton = _showTabCloseButton;
            CoreControl.ShowToolTips = _showToolTips;
            CoreControl.Bounds = ClientRectangle;
        }

        /// <summary>
        /// Detaches the handlers attached in OnHostIntialized from the core that is being torn
        /// down, so the old core stops calling into this control.
        /// </summary>
        private void OnHostUninitialize(object sender, EventArgs e)
        {
            // コア・コントロールのイベントを解除。

            CoreControl.Initialized -= OnCoreControlInitialized;
            CoreControl.Uninitialize -= OnCoreControlUninitialize;

            CoreControl.Invalidated -= OnCoreControlInvalidated;
            CoreControl.Dragged -= this.CoreControl_Dragged;
        }

        /// <summary>
        /// Runs after the core has built its children. It hooks right-clicks on every existing tab
        /// header and the minimize and restore buttons of an NTabControlCore. It also subscribes to
        /// insert and remove notifications, so headers added later are hooked too. The cast assumes
        /// every child of TabPanel is an NWTab.
        /// </summary>
        private void OnCoreControlInitialized(object sender, EventArgs e)
        {
            foreach (NWControl component in CoreControl.TabPanel.Controls)
            {
                NWTabControl.NWTab tabHeader = (NWTabControl.NWTab)component;
                tabHeader.MouseClick += new MouseEventHandler(TabHeader_MouseClick);
            }

            if (CoreControl is NTabControlCore)
            {
                NTabControlCore ntc = CoreControl as NTabControlCore;
                ntc.TabPanel.MinimizeButton.Click += new EventHandler(OnMinimizeButtonClick);
                ntc.TabPanel.RestoreButton.Click += new EventHandler(OnRestoreButtonClick);
            }

            CoreControl.TabPanel.ControlInserted += CoreControl_TabPanel_ControlInserted;
            CoreControl.TabPanel.ControlRemoved += CoreControl_TabPanel_ControlRemoved;
        }

        /// <summary>
        /// Mirror of OnCoreControlInitialized. Removing a newly created delegate works because
        /// delegate equality compares target and method, not the delegate instance.
        /// </summary>
        private void OnCoreControlUninitialize(object sender, EventArgs e)
        {
            foreach (NWControl component in CoreControl.TabPanel.Controls)
            {
                NWTabControl.NWTab tabHeader = (NWTabControl.NWTab)component;
                tabHeader.MouseClick -= new MouseEventHandler(TabHeader_MouseClick);
            }

            if (CoreControl is NTabControlCore)
            {
                NTabControlCore ntc = CoreControl as NTabControlCore;
                ntc.TabPanel.MinimizeButton.Click -= new EventHandler(OnMinimizeButtonClick);
                ntc.TabPanel.RestoreButton.Click -= new EventHandler(OnRestoreButtonClick);
            }

            CoreControl.TabPanel.ControlInserted -= CoreControl_TabPanel_ControlInserted;
            CoreControl.TabPanel.ControlRemoved -= CoreControl_TabPanel_ControlRemoved;
        }

        /// <summary>
        /// Keeps the per-header click handlers in step with tabs added and removed after
        /// initialization.
        /// </summary>
        private void CoreControl_TabPanel_ControlInserted(object sender, NWControlEventArgs e)
        {
            e.Control.MouseClick += new MouseEventHandler(TabHeader_MouseClick);
        }

        private void CoreControl_TabPanel_ControlRemoved(object sender, NWControlEventArgs e)
        {
            e.Control.MouseClick -= new MouseEventHandler(TabHeader_MouseClick);
        }

        /// <summary>
        /// Acts only on right-clicks, and only when a ContextMenuStrip is assigned. It raises
        /// ContextMenuShown with the clicked page and its index. Unless a handler cancels, it shows
        /// the menu again at the click location, and calling Hide first closes a menu still open
        /// from an earlier click.
        /// </summary>
        private void TabHeader_MouseClick(object sender, MouseEventArgs mouseArgs)
        {
            if (mouseArgs.Button == MouseButtons.Right)
            {
                if (ContextMenuStrip != null)
                {
                    // The page is recovered from the header's model item, and TabPages.IndexOf
                    // supplies its position for the event.
                    INTabPage tabPage = (sender as NWTabControl.NWTab).Model.Page as INTabPage;

                    NTabControlCancelEventArgs e = new NTabControlCancelEventArgs(tabPage, TabPages.IndexOf(tabPage), NTabControlAction.ContextMenuShown);

                    OnContextMenuShown(e);

                    if (!e.Cancel)
                    {
                        ContextMenuStrip.Hide();
                        ContextMenuStrip.Show(this, mouseArgs.Location);
                    }
                }
            }
        }

        /// <summary>
        /// Only the two normal minimizable styles have a minimized counterpart here: top goes to
        /// MinimizedTopTab and bottom to MinimizedBottomTab. Every other style is left unchanged.
        /// </summary>
        protected virtual void OnMinimizeButtonClick(object sender, EventArgs e)
        {
            switch (TabControlStyle)
            {
                case NTabControlStyle.NormalMinimizableTopTab:
                    {
                        TabControlStyle = NTabControlStyle.MinimizedTopTab;

                        break;
                    }
                case NTabControlStyle.NormalMinimizableBottomTab:
                    {
                        TabControlStyle = NTabControlStyle.MinimizedBottomTab;

                        break;
                    }
            }        
        }

        /// <summary>
        /// Reverses OnMinimizeButtonClick. MinimizedLeftTab and MinimizedRightTab have no restore
        /// target in this switch, so they stay as they are.
        /// </summary>
        protected virtual void OnRestoreButtonClick(object sender, EventArgs e)
        {
            switch (TabControlStyle)
            {
                case NTabControlStyle.MinimizedTopTab:
                    {
                        TabControlStyle = NTabControlStyle.NormalMinimizableTopTab;

                        break;
                    }
                case NTabControlStyle.MinimizedBottomTab:
                    {
                        TabControlStyle = NTabControlStyle.NormalMinimizableBottomTab;

                        break;
                    }
            }
        }

        /// <summary>
        /// Each core invalidation redraws the whole back buffer; the next OnPaint copies the buffer
        /// to the screen.
        /// </summary>
        private void OnCoreControlInvalidated(object sender, EventArgs e)
        {
            RedrawBackImage();
        }

        private void CoreControl_Dragged(object sender, NWTabControlDragEventArgs e)
        {
            OnDragged(new NTabControlDragEventArgs(e));
        }

        /// <summary>
        /// Every model relay returns early while RaiseEventLocked is set, so changes made under
        /// that lock reach no public handler.
        /// </summary>
        private void OnCoreModelItemSwapped(object sender, NWTabControlSwapEventArgs e)
        {
            if (CoreModel.RaiseEventLocked) return;

            // タブの順番が変更された。

            OnSwapped(new NTabControlSwapEventArgs(e));
        }

        private void OnCoreModelItemClosing(object sender, NWTabControlCancelEventArgs e)
        {
            if (CoreModel.RaiseEventLocked) return;

            // タブを閉じる前のイベント。

            OnClosing(new NTabControlCancelEventArgs(e));
        }

        private void OnCoreModelItemClosed(object sender, NWTabControlEventArgs e)
        {
            if (CoreModel.RaiseEventLocked) return;

            // タブを閉じた後のイベント。

            OnClosed(new NTabControlEventArgs(e));
        }

        private void OnCoreModelItemSelecting(object sender, NWTabControlCancelEventArgs e)
        {
            if (CoreModel.RaiseEventLocked) return;

            // タブを選択する前のイベント。

            OnSelecting(new NTabControlCancelEventArgs(e));
        }

        private void OnCoreModelItemSelected(object sender, NWTabControlEventArgs e)
        {
            if (CoreModel.RaiseEventLocked) return;

            // If focus is inside this control, it moves to the newly selected page before Selected
            // is raised, so focus does not stay on the deselected page.
            if (ContainsFocus)
            {
                CoreControl.Model.SelectedTab.Page.Select();
            }

            // タブを選択した後のイベント。

            OnSelected(new NTabControlEventArgs(e));
        }

        private void OnCoreModelItemDeselecting(object sender, NWTabControlCancelEventArgs e)
        {
            if (CoreModel.RaiseEventLocked) return;

            // タブの選択解除前のイベント。

            OnDeselecting(new NTabControlCancelEventArgs(e));
        }

        private void OnCoreModelItemDeselected(object sender, NWTabControlEventArgs e)
        {
            if (CoreModel.RaiseEventLocked) return;

            // タブの選択解除後のイベント。

            OnDeselected(new NTabControlEventArgs(e));
        }

        private void OnCoreModelSelectedIndexChanged(object sender, EventArgs e)
        {
            if (CoreModel.RaiseEventLocked) return;

            OnSelectedIndexChanged(e);
        }

        private void OnCoreModelSelectedTabChanged(object sender, EventArgs e)
        {
            if (CoreModel.RaiseEventLocked) return;

            OnSelectedTabChanged(e);
        }

        #endregion

        #region System.Windows.Forms.Control-Like Methods

        /// <summary>
        /// The host's style is applied only once a window handle exists; SetTabControlStyle forces
        /// a handle for the same reason.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // スタイルを適用。

            _controlHost.ApplyStyle();
        }

        /// <summary>
        /// The buffer is created lazily. On the first paint, or after a layout has disposed it, the
        /// buffer is allocated and fully redrawn. If the client area is empty, no buffer is made
        /// and nothing is drawn; otherwise the stored image is copied to the screen without
        /// redrawing the core.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (_bufferedGraphics == null)
            {
                InitializeImage();
                RedrawBackImage();

                if (_bufferedGraphics == null) return;
            }

            _bufferedGraphics.Render(e.Graphics);
        }

        /// <summary>
        /// Left empty because RedrawBackImage already fills the whole buffer with BackColor.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// Forwards the change to the core instead of calling the base method.
        /// </summary>
        protected override void OnSystemColorsChanged(EventArgs e)
        {
            CoreControl.UpdateDrawComponent();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);

            // Layout caused by a tab page is skipped, so changes inside a page do not resize the
            // strip. Otherwise the core is stretched over the client area, and its minimum size
            // becomes this control's minimum size. The buffer is then dropped, so the next paint
            // allocates one that matches the new size.
            if (levent.AffectedComponent is INTabPage == false)
            {
                if (CoreControl != null)
                {
                    CoreControl.Bounds = ClientRectangle;
                    CoreControl.PerformLayout();

                    MinimumSize = CoreControl.MinimumSize;

                    // バッファを解体
                    DisposeImage();
                }
            }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);

            // Keeps TabPages in step with child controls. An INTabPage added as a child joins
            // TabPages unless it is already there, so no page is listed twice.
            INTabPage page = e.Control as INTabPage;
            if (page == null) return;
            if (TabPages.Contains(page)) return;

            TabPages.Add(page);
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);

            // Mirror of OnControlAdded for removal. Children that are not pages, and pages not in
            // TabPages, are ignored.
            INTabPage page = e.Control as INTabPage;
            if (page == null) return;
            if (TabPages.Contains(page) == false) return;

            TabPages.Remove(page);
        }

        /// <summary>
        /// Drag-and-drop is passed to the core after the base class raises its events; this expects
        /// the core to exist.
        /// </summary>
        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            base.OnDragEnter(drgevent);

            CoreControl.PerformDragEnter(drgevent);
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);

            CoreControl.PerformDragOver(drgevent);
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);

            CoreControl.PerformDragDrop(drgevent);
        }

        protected override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave(e);

            CoreControl.PerformDragLeave();
        }

        #endregion

        #region NTabControl-Only Methods

        /// <summary>
        /// Scrolls the given page's tab into view. A null page throws, and before the host has a
        /// core the call does nothing.
        /// </summary>
        public void EnsureVisible(INTabPage tabPage)
        {
            if (tabPage == null) throw new ArgumentNullException("tabPage");

            // 初期化される前は無視。

            if (CoreControl == null) return;

            CoreControl.EnsureVisible(CoreModel.TabPages[tabPage]);
        }

        /// <summary>
        /// Allocates a buffer the size of ClientRectangle from a temporary Graphics of this
        /// control. If the width or height is zero, _bufferedGraphics stays null, which OnPaint and
        /// RedrawBackImage treat as nothing to draw.
        /// </summary>
        private void InitializeImage()
        {
            DisposeImage();

            if (ClientRectangle.Width <= 0) return;
            if (ClientRectangle.Height <= 0) return;

            using (Graphics targetGraphics = CreateGraphics())
            {
                _bufferedGraphics = BufferedGraphicsManager.Current.Allocate(targetGraphics, ClientRectangle);
            }
        }

        /// <summary>
        /// Does nothing when no buffer exists, so OnLayout can call it on every pass.
        /// </summary>
        private void DisposeImage()
        {
            if (_bufferedGraphics != null)
            {
                _bufferedGraphics.Dispose();
                _bufferedGraphics = null;
            }
        }

        /// <summary>
        /// Creates the buffer if needed, fills it with BackColor, and lets the core draw over it.
        /// The core draws only if it exists, so before initialization the buffer holds just the
        /// background.
        /// </summary>
        private void RedrawBackImage()
        {
            if (_bufferedGraphics == null)
                InitializeImage();

            if (_bufferedGraphics == null)
                return;

            _bufferedGraphics.Graphics.FillRectangle(new SolidBrush(BackColor), ClientRectangle);

            if (CoreControl != null)
                CoreControl.Draw(_bufferedGraphics.Graphics);
        }

        /// <summary>
        /// Returns early for the current style and for styles missing from Styles. Reading Handle
        /// creates the window handle if needed, so ApplyStyle works on a created control. The new
        /// template set is stored on the host before the field changes, then applied, laid out and
        /// announced.
        /// </summary>
        private void SetTabControlStyle(NTabControlStyle style)
        {
            if (style == _tabControlStyle) return;
            if (Styles.ContainsKey(style) == false) return;

            if (false == IsHandleCreated)
            {
                Control.FromHandle(Handle);
            }

            _controlHost.Style = Styles[style];
            _tabControlStyle = style;
            _controlHost.ApplyStyle();

            PerformLayout();

            OnTabControlStyleChanged(new EventArgs());
        }

        /// <summary>
        /// Asks OnSelectNextTab first. It returns false if the hook cancels; otherwise it moves the
        /// core's selection and returns true. SelectPrevTab and CloseSelectedTab follow the same
        /// pattern.
        /// </summary>
        protected virtual bool SelectNextTab()
        {
            CancelEventArgs e = new CancelEventArgs();

            OnSelectNextTab(e);

            if (e.Cancel) return (false);

            CoreControl.SelectNextTab();

            return (true);
        }

        protected virtual bool SelectPrevTab()
        {
            CancelEventArgs e = new CancelEventArgs();

            OnSelectPrevTab(e);

            if (e.Cancel) return (false);

            CoreControl.SelectPrevTab();

            return (true);
        }

        protected virtual bool CloseSelectedTab()
        {
            CancelEventArgs e = new CancelEventArgs();

            OnCloseSelectedTab(e);

            if (e.Cancel) return (false);

            CoreControl.CloseSelectedTab();

            return (true);
        }

        #endregion

        #region ProcessCmdKey

        /// <summary>
        /// Ctrl+Tab selects the next tab, Ctrl+Shift+Tab the previous one, and Ctrl+F4 closes the
        /// selected tab. A command cancelled by its hook counts as unhandled, so the key goes to
        /// base.ProcessCmdKey; a handled key returns true. The switch compares the whole key
        /// combination, so Ctrl+Shift+Tab matches only the second case.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            bool handled = false;

            switch (keyData)
            {
                case Keys.Control | Keys.Tab:
                    {
                        handled = SelectNextTab();

                        break;
                    }
                case Keys.Control | Keys.Shift | Keys.Tab:
                    {
                        handled = SelectPrevTab();

                        break;
                    }
                case Keys.Control | Keys.F4:
                    {
                        handled = CloseSelectedTab();

                        break;
                    }
            }

            if (handled == false)
            {
                return (base.ProcessCmdKey(ref msg, keyData));
            }

            return (true);
        }

        #endregion

        #region WndProc

        /// <summary>
        /// For WM_MOUSEACTIVATE, the core reacts first, then the message is answered with
        /// MA_ACTIVATE, so the window activates and the click is still delivered. base.WndProc is
        /// not called for this message. Every other message goes to the base class.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_MOUSEACTIVATE:
                    {
                        CoreControl.PerformMouseActivating();

                        m.Result = new IntPtr(MA_ACTIVATE);

                        break;
                    }
                default:
                    {
                        base.WndProc(ref m);

                        break;
                    }
            }
        }

        #endregion

        #region Dispose / Finalize

        /// <summary>
        /// Disposes the components container, which owns _icons, before the base class's disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region StyleDictionary

        /// <summary>
        /// Open dictionary type, so subclasses that override Styles can build their own map.
        /// </summary>
        protected class StyleDictionary : System.Collections.Generic.Dictionary<NTabControlStyle, NWControlStyle>
        {
        }

        /// <summary>
        /// Default map with one entry for each of the ten style values listed; each key gets its
        /// own template object.
        /// </summary>
        private class NTabControlStyleDictionary : StyleDictionary
        {
            public NTabControlStyleDictionary()
            {
                this.Add(NTabControlStyle.NormalTopTab, new StyleTop());
                this.Add(NTabControlStyle.NormalBottomTab, new StyleBottom());
                this.Add(NTabControlStyle.NormalLeftTab, new StyleLeft());
                this.Add(NTabControlStyle.NormalRightTab, new StyleRight());
                this.Add(NTabControlStyle.NormalMinimizableTopTab, new StyleMinimizableTop());
                this.Add(NTabControlStyle.NormalMinimizableBottomTab, new StyleMinimizableBottom());
                this.Add(NTabControlStyle.MinimizedTopTab, new StyleMinimizedTop());
                this.Add(NTabControlStyle.MinimizedBottomTab, new StyleMinimizedBottom());
                this.Add(NTabControlStyle.MinimizedLeftTab, new StyleMinimizedLeft());
                this.Add(NTabControlStyle.MinimizedRightTab, new StyleMinimizedRight());
            }
        }

        #endregion

        #region StyleTop

        /// <summary>
        /// Empty subclasses of the windowless style classes, giving each style a type nested in
        /// this control.
        /// </summary>
        public class StyleTop : NWTabControlStyleTop
        {
        }

        #endregion

        #region StyleBottom

        public class StyleBottom : NWTabControlStyleBottom
        {
        }

        #endregion

        #region StyleLeft

        public class StyleLeft : NWTabControlStyleLeft
        {
        }

        #endregion

        #region StyleRight

        public class StyleRight : NWTabControlStyleRight
        {
        }

        #endregion

        #region StyleMinimizableTop

        /// <summary>
        /// Template set for a minimizable strip: the host template plus the NTabControlCore
        /// control, panel and tab templates, all for the top edge. Each key is a type the host
        /// builds, and each value is the factory it uses for that type.
        /// </summary>
        public class StyleMinimizableTop : NWControlStyle
        {
            public StyleMinimizableTop()
            {
                Add(typeof(NWControlHost), new NWControlHostTemplateFactory(NTabControlCore.NWTabControlHostTemplate.CreateInstance));

                Add(typeof(NTabControlCore), new NWControlTemplateFactory(NTabControlCore.NWTabControlTemplateTop.CreateInstance));
                Add(typeof(NTabControlCore.NWTabPanel), new NWControlTemplateFactory(NTabControlCore.NWTabPanelTemplateTop.CreateInstance));
                Add(typeof(NWTabControl.NWTab), new NWControlTemplateFactory(NWTabControl.NWTabTemplateTop.CreateInstance));
            }
        }

        #endregion

        #region StyleMinimizableBottom

        /// <summary>
        /// Same structure as StyleMinimizableTop, with bottom-edge control, panel and tab
        /// templates.
        /// </summary>
        public class StyleMinimizableBottom : NWControlStyle
        {
            public StyleMinimizableBottom()
            {
                Add(typeof(NWControlHost), new NWControlHostTemplateFactory(NTabControlCore.NWTabControlHostTemplate.CreateInstance));

                Add(typeof(NTabControlCore), new NWControlTemplateFactory(NTabControlCore.NWTabControlTemplateBottom.CreateInstance));
                Add(typeof(NTabControlCore.NWTabPanel), new NWControlTemplateFactory(NTabControlCore.NWTabPanelTemplateBottom.CreateInstance));
                Add(typeof(NWTabControl.NWTab), new NWControlTemplateFactory(NWTabControl.NWTabTemplateBottom.CreateInstance));
            }
        }

        #endregion

        #region StyleMinimizableLeft

        /// <summary>
        /// Same structure again, with left-edge control, panel and tab templates.
        /// </summary>
        public class StyleMinimizableLeft : NWControlStyle
        {
            public StyleMinimizableLeft()
            {
                Add(typeof(NWControlHost), new NWControlHostTemplateFactory(NTabControlCore.NWTabControlHostTemplate.CreateInstance));

                Add(typeof(NTabControlCore), new NWControlTemplateFactory(NTabControlCore.NWTabControlTemplateLeft.CreateInstance));
                Add(typeof(NTabControlCore.NWTabPanel), new NWControlTemplateFactory(NTabControlCore.NWTabPanelTemplateLeft.CreateInstance));
                Add(typeof(NWTabControl.NWTab), new NWControlTemplateFactory(NWTabControl.NWTabTemplateLeft.CreateInstance));
            }
        }

        #endregion

        #region StyleMinimizedTop

        /// <summary>
        /// Minimized top strip: the horizontal minimized control and panel templates, combined with
        /// the bottom-edge tab template.
        /// </summary>
        public class StyleMinimizedTop : NWControlStyle
        {
            public StyleMinimizedTop()
            {
                Add(typeof(NWControlHost), new NWControlHostTemplateFactory(NTabControlCore.NWTabControlHostTemplate.CreateInstance));

                Add(typeof(NTabControlCore), new NWControlTemplateFactory(NTabControlCore.NWTabControlTemplateHorizontalMinimized.CreateInstance));
                Add(typeof(NTabControlCore.NWTabPanel), new NWControlTemplateFactory(NTabControlCore.NWTabPanelTemplateHorizontalMinimized.CreateInstance));
                Add(typeof(NWTabControl.NWTab), new NWControlTemplateFactory(NWTabControl.NWTabTemplateBottom.CreateInstance));
            }
        }

        #endregion

        #region StyleMinimizedBottom

        /// <summary>
        /// Same as StyleMinimizedTop, except that the tabs use the top-edge template.
        /// </summary>
        public class StyleMinimizedBottom : NWControlStyle
        {
            public StyleMinimizedBottom()
            {
                Add(typeof(NWControlHost), new NWControlHostTemplateFactory(NTabControlCore.NWTabControlHostTemplate.CreateInstance));

                Add(typeof(NTabControlCore), new NWControlTemplateFactory(NTabControlCore.NWTabControlTemplateHorizontalMinimized.CreateInstance));
                Add(typeof(NTabControlCore.NWTabPanel), new NWControlTemplateFactory(NTabControlCore.NWTabPanelTemplateHorizontalMinimized.CreateInstance));
                Add(typeof(NWTabControl.NWTab), new NWControlTemplateFactory(NWTabControl.NWTabTemplateTop.CreateInstance));
            }
        }

        #endregion

        #region StyleMinimizedLeft

        /// <summary>
        /// Minimized left strip: the vertical minimized control and panel templates, with the
        /// right-edge tab template.
        /// </summary>
        public class StyleMinimizedLeft : NWControlStyle
        {
            public StyleMinimizedLeft()
            {
                Add(typeof(NWControlHost), new NWControlHostTemplateFactory(NTabControlCore.NWTabControlHostTemplate.CreateInstance));

                Add(typeof(NTabControlCore), new NWControlTemplateFactory(NTabControlCore.NWTabControlTemplateVerticalMinimized.CreateInstance));
                Add(typeof(NTabControlCore.NWTabPanel), new NWControlTemplateFactory(NTabControlCore.NWTabPanelTemplateVerticalMinimized.CreateInstance));
                Add(typeof(NWTabControl.NWTab), new NWControlTemplateFactory(NWTabControl.NWTabTemplateRight.CreateInstance));
            }
        }

        #endregion

        #region StyleMinimizedRight

        /// <summary>
        /// Same as StyleMinimizedLeft, except that the tabs use the left-edge template.
        /// </summary>
        public class StyleMinimizedRight : NWControlStyle
        {
            public StyleMinimizedRight()
            {
                Add(typeof(NWControlHost), new NWControlHostTemplateFactory(NTabControlCore.NWTabControlHostTemplate.CreateInstance));

                Add(typeof(NTabControlCore), new NWControlTemplateFactory(NTabControlCore.NWTabControlTemplateVerticalMinimized.CreateInstance));
                Add(typeof(NTabControlCore.NWTabPanel), new NWControlTemplateFactory(NTabControlCore.NWTabPanelTemplateVerticalMinimized.CreateInstance));
                Add(typeof(NWTabControl.NWTab), new NWControlTemplateFactory(NWTabControl.NWTabTemplateLeft.CreateInstance));
            }
        }

        #endregion
    }
}
