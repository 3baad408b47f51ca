/*
 * Builds a docking-window tab control on top of NTabControl by supplying its own style dictionary.
 * That dictionary maps each tab style to factories for the host, core and tab-panel templates
 * defined in the nested classes. When the windowless root initializes, the control hooks a
 * double-click handler onto every tab and onto tabs inserted later, and unhooks them when the root
 * uninitializes; a left double-click becomes a TabDoubleClick event carrying the page and its
 * index. The nested templates lay out the tab strip: scroll buttons when the last tab runs past
 * the client area, minimize and restore buttons in the non-client area when the root is
 * minimizable, and no strip at all for a single page. Keyboard moves to the next or previous tab
 * and closing the selected tab are cancelled, and restore clicks are re-raised as the Restored
 * event.
 */
namespace BraraTia.SoundFoundation.Windows.Forms
{
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;

    using BraraTia.SoundFoundation.Windows.Forms.Windowless;

    using NWTabControl = BraraTia.SoundFoundation.Windows.Forms.Windowless.NWTabControl;
    using NTabControlCore = BraraTia.SoundFoundation.Windows.Forms.Windowless.NWTabControl;
    using NWTabControlModel = BraraTia.SoundFoundation.Windows.Forms.Windowless.NWTabControl.Core;
    using NWTab = BraraTia.SoundFoundation.Windows.Forms.Windowless.NWTabControl.NWTab;
    using NWTabPagePanel = BraraTia.SoundFoundation.Windows.Forms.Windowless.NWTabControl.NWTabPagePanel;
    using NWTabLayoutData = BraraTia.SoundFoundation.Windows.Forms.Windowless.NWTabControl.TabLayoutData;
    using NWTabPanelDrawInfo = BraraTia.SoundFoundation.Windows.Forms.Windowless.NWTabControl.NWTabPanelDrawInfo;
    
    /// <summary>
    /// ドッキングフォームコンテナのタブコントロールです。
    /// </summary>
    public class DockingFormContainerTabControl : NTabControl
    {
        #region メンバ変数

        /// <summary>
        /// 閉じるボタンイメージインデックス。
        /// </summary>
        protected const int CloseImageIndex = 5;

        #region 
        /// <summary>
        /// スタイルディクショナリ。
        /// </summary>
        private NTabControl.StyleDictionary _styles = new DockingTabStyleDictionary();
        #endregion
        
        /// <summary>
        /// コンテナ。
        /// </summary>
        private IContainer _components = null;

        /// <summary>
        /// 復元ボタンがクリックされたときのイベントハンドラ。
        /// </summary>
        private EventHandler _restoreButtonClick;

        /// <summary>
        /// 閉じるボタンがクリックされたときのイベントハンドラ。
        /// </summary>
        private EventHandler _closeButtonClick;

        /// <summary>
        /// タブがダブルクリックされたときのイベントハンドラ。
        /// </summary>
        private NTabControlEventHandler _tabDoubleClick;
        
        #endregion

        #region コンストラクタ

        /// <summary>
        /// クラスの新しいインスタンスを初期化します。
        /// </summary>
        public DockingFormContainerTabControl()
            : base()
        {
            // These two handlers are the only places where tab double-click wiring is attached and
            // detached, so both must be subscribed for TabDoubleClick to fire at all and for the
            // tab handlers to be released again.
            CoreControlHost.RootInitialized += new EventHandler(CoreControlHost_RootInitialized);
            CoreControlHost.RootUninitialize += new EventHandler(CoreControlHost_RootUninitialize);

            // コンポーネントの初期化
            this.InitializeComponent();

            // Makes the control a drop target through the standard Control.AllowDrop setting.
            this.AllowDrop = true;

            // 閉じるボタンの非表示化
            this.ShowTabCloseButton = false;
        }
        #endregion

        #region データメンバ

        /// <summary>
        /// 最小化されているかどうかを取得します。
        /// </summary>
        public bool Minimized
        {
            get
            {
                // Every style whose enum value lies between MinimizedTopTab and MinimizedRightTab
                // inclusive counts as minimized, so this check relies on the minimized styles
                // being contiguous in NTabControlStyle; a new style placed between them would also
                // report true.
                return ((NTabControlStyle.MinimizedTopTab <= this.TabControlStyle) &&
                        (this.TabControlStyle <= NTabControlStyle.MinimizedRightTab));
            }
        }

        /// <summary>
        /// 標準のスタイルを取得します。
        /// </summary>
        protected override NTabControlStyle DefaultTabControlStyle
        {
            // With no explicit style the control uses the bottom-tab minimizable style, which the
            // style dictionary maps to DockingTabStyleBottom and so to
            // DockingTabPanelTemplateBottom for the strip.
            get { return NTabControlStyle.NormalMinimizableBottomTab; }
        }

        /// <summary>
        /// スタイルディクショナリを取得します。
        /// </summary>
        protected override NTabControl.StyleDictionary Styles
        {
            // Overriding Styles replaces the inherited dictionary with the per-instance
            // DockingTabStyleDictionary created at field initialization, so only the six styles
            // registered in its constructor have docking templates here.
            get { return _styles; }
        }

        #endregion

        #region イベント

        /// <summary>
        /// 復元ボタンがクリックされたときに発生するイベントを取得または設定します。
        /// </summary>
        public event EventHandler Restored
        {
            // MethodImplOptions.Synchronized makes add and remove lock on this instance, so
            // concurrent subscriptions do not lose delegates while they are combined into the
            // backing field.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { this._restoreButtonClick += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { this._restoreButtonClick -= value; }
        }

        /// <summary>
        /// 閉じるボタンがクリックされたときに発生するイベントを取得または設定します。
        /// </summary>
        public event EventHandler CloseButtonClick
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { this._closeButtonClick += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { this._closeButtonClick -= value; }
        }

        /// <summary>
        /// タブがダブルクリックされた時に発生するイベントを取得または設定します。
        /// </summary>
        public event NTabControlEventHandler TabDoubleClick
        {
            // Handlers stored here receive, through OnTabDoubleClick, the NTabControlEventArgs
            // built in NWTab_DoubleClick.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { this._tabDoubleClick += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { this._tabDoubleClick -= value; }
        }
        
        #endregion

        #region メソッド
        /// <summary>
        /// ルートコントロールが初期化されたときに発生します。
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="e">イベントデータを格納している System.EventArgs</param>
        private void CoreControlHost_RootInitialized(object sender, EventArgs e)
        {
            // Tabs that already exist when the root initializes get the handler here; tabs added
            // later are caught by ControlInserted below. The typed foreach casts each child to
            // NWTab, so a child of another type would throw InvalidCastException.
            foreach (NWTab tab in this.CoreControl.TabPanel.Controls)
            {
                tab.MouseDoubleClick += new MouseEventHandler(this.NWTab_DoubleClick);
            }
            // Subscribing to insertion and removal keeps the handler set matched to the current
            // tabs, giving one subscription per tab as long as initialize and uninitialize calls
            // alternate.
            this.CoreControl.TabPanel.ControlInserted += new NWControlEventHandler(TabPanel_ControlInserted);
            this.CoreControl.TabPanel.ControlRemoved += new NWControlEventHandler(TabPanel_ControlRemoved);
        }

        /// <summary>
        /// ルートコントロールが開放するときに発生します。
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="e">イベントデータを格納している System.EventArgs</param>
        private void CoreControlHost_RootUninitialize(object sender, EventArgs e)
        {
            // Mirrors RootInitialized. Removing with a new delegate instance works because
            // delegates compare equal when they share target and method, so the handler attached
            // earlier is the one taken off.
            foreach (NWTab tab in this.CoreControl.TabPanel.Controls)
            {
                tab.MouseDoubleClick -= new MouseEventHandler(this.NWTab_DoubleClick);
            }
            // Detaching the panel events as well stops later insertions from hooking tabs onto a
            // root that is being released.
            this.CoreControl.TabPanel.ControlInserted -= new NWControlEventHandler(TabPanel_ControlInserted);
            this.CoreControl.TabPanel.ControlRemoved -= new NWControlEventHandler(TabPanel_ControlRemoved);
        }

        /// <summary>
        /// タブパネルに子コントロールが挿入された後に発生します。
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="e">イベント引数</param>
        private void TabPanel_ControlInserted(object sender, NWControlEventArgs e)
        {
            // A newly inserted child receives the same handler the initial tabs got; no NWTab cast
            // happens here, so any inserted child is hooked whatever its type.
            e.Control.MouseDoubleClick += new MouseEventHandler(this.NWTab_DoubleClick);
        }

        /// <summary>
        /// タブパネルから子コントロールが除去された後に発生します。
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="e">イベント引数</param>
        private void TabPanel_ControlRemoved(object sender, NWControlEventArgs e)
        {
            // Unhooking on removal means a tab taken out of the panel no longer raises
            // TabDoubleClick and no longer keeps this control referenced through its event.
            e.Control.MouseDoubleClick -= new MouseEventHandler(this.NWTab_DoubleClick);
        }

        /// <summary>
        /// タブ上でマウスがダブルクリックされたときに発生します。
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="e">イベントデータを格納しているクラス</param>
        private void NWTab_DoubleClick(object sender, MouseEventArgs e)
        {
            // Only left-button double-clicks count; right or middle double-clicks return before
            // any event data is built.
            if (MouseButtons.Left != e.Button)
            {
                return;
            }

            // The sender is expected to be an NWTab; the as-cast yields null otherwise, and the
            // next line would then throw NullReferenceException on tab.Model.
            NWTab tab = sender as NWTab;

            // Event data comes from the tab's model: its page cast to INTabPage (null if the page
            // does not implement it), whatever TabPages.IndexOf reports for that model in the
            // core, and the Selected action.
            this.OnTabDoubleClick(new NTabControlEventArgs(tab.Model.Page as INTabPage, this.CoreControl.Model.TabPages.IndexOf(tab.Model), NTabControlAction.Selected));
        }

        /// <summary>
        /// 復元ボタンがクリックされたときに発生します。
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="e">イベントデータを格納している System.EventArgs</param>
        protected override void OnRestoreButtonClick(object sender, EventArgs e)
        {
            // The incoming sender and arguments are discarded: Restored is raised with this
            // control as sender and a fresh EventArgs, so subscribers see the tab control rather
            // than the button that was clicked.
            if (_restoreButtonClick != null)
            {
                this._restoreButtonClick(this, new EventArgs());
            }
        }

        /// <summary>
        /// 閉じるボタンがクリックされたときに発生するイベントを発生させます。
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="e">イベントデータを格納している System.EventArgs</param>
        private void OnCloseButtonClick(object sender, EventArgs e)
        {
            // Same pattern as the restore path: CloseButtonClick is raised with this control as
            // sender and new EventArgs, and only when at least one handler is attached.
            if (_closeButtonClick != null)
            {
                this._closeButtonClick(this, new EventArgs());
            }
        }

        /// <summary>
        /// タブがダブルクリックされた時に発生します。
        /// </summary>
        /// <param name="e">System.Windows.Forms.NTabControl.TabControlEventArgs</param>
        protected virtual void OnTabDoubleClick(NTabControlEventArgs e)
        {
            // The null check skips raising when nobody has subscribed; derived classes can
            // override this method to act before, or instead of, the subscribers.
            if (this._tabDoubleClick != null)
            {
                this._tabDoubleClick(this, e);
            }
        }

        /// <summary>
        /// フォーカスを次のタブへ移動時に発生します。
        /// </summary>
        /// <param name="e">System.EventArgs</param>
        protected override void OnSelectNextTab(CancelEventArgs e)
        {
            // Setting Cancel marks the move to the next tab as refused, so a docking container
            // turns down this keyboard navigation.
            e.Cancel = true;
            return;
        }

        /// <summary>
        /// フォーカスを前のタブへ移動時に発生します。
        /// </summary>
        /// <param name="e">System.EventArgs</param>
        protected override void OnSelectPrevTab(CancelEventArgs e)
        {
            // Likewise refuses the move to the previous tab.
            e.Cancel = true;
            return;
        }

        /// <summary>
        /// フォーカスしているタブを閉じるときに発生します。
        /// </summary>
        /// <param name="e">System.EventArgs</param>
        protected override void OnCloseSelectedTab(CancelEventArgs e)
        {
            // Refuses closing the focused tab through this path; the return after setting Cancel
            // adds nothing further.
            e.Cancel = true;
            return;
        }

        /// <summary>
        /// 使用中のリソースを破棄します。
        /// </summary>
        /// <param name="disposing">
        /// マネージ リソースを破棄する場合は true
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Standard dispose pattern: owned components are released only on an explicit Dispose
            // call, not from a finalizer, and base.Dispose runs afterwards in both cases.
            if (disposing)
            {
                if (_components != null)
                {
                    _components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion
        #region 

        /// <summary>
        /// Windowsフォーム デザイナ で必要です。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DockingFormContainerTabControl));
            this.SuspendLayout();
            // 
            // _icons
            // 
            this._icons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_icons.ImageStream")));
            this._icons.Images.SetKeyName(0, "DropDown.bmp");
            this._icons.Images.SetKeyName(1, "collapseUp.bmp");
            this._icons.Images.SetKeyName(2, "collapseDown.bmp");
            this._icons.Images.SetKeyName(3, "collapseLeft.bmp");
            this._icons.Images.SetKeyName(4, "collapseRight.bmp");
            this._icons.Images.SetKeyName(5, "close.bmp");
            // 
            // DockingFormContainerTabControl
            // 
            this.ItemMaxWidth = 200;
            this.ResumeLayout(false);

        }
        #endregion

        #region 定義

        /// <summary>
        /// ドッキングウィンドウのタブの処理を表現するクラス を定義します。
        /// </summary>
        public class DockingTabControlCore : NTabControlCore
        {
            #region コンストラクタ

            /// <summary>
            /// ホストコントロールを指定して DockingTabControlCore の新しいインスタンスを初期化します。
            /// </summary>
            /// <param name="host">ウィンドウレスコントロールホスト。</param>
            public DockingTabControlCore(NWControlHost host)
                : base(host)
            {
            }

            /// <summary>
            /// ホストコントロール、タブコントロール、タブレイアウトデータを指定して DockingTabControlCore の新しいインスタンスを初期化します。
            /// </summary>
            /// <param name="host">ウィンドウレスコントロールホスト。</param>
            /// <param name="model">タブコントロールのモデル。</param>
            /// <param name="layoutData">タブのレイアウトデータ。</param>
            public DockingTabControlCore(NWControlHost host, NWTabControlModel model, NWTabLayoutData layoutData)
                : base(host, model, layoutData)
            {
            }

            #endregion

            #region プロパティ

            /// <summary>
            /// タブパネルを取得します。
            /// </summary>
            public new DockingTabPanel TabPanel
            {
                // Hides the base property with a typed view. The as-cast returns null if the base
                // panel is some other panel type; the control templates in this file each add a
                // DockingTabPanel as their first child.
                get { return base.TabPanel as DockingTabPanel; }
            }

            /// <summary>
            /// 標準のテンプレートを取得します。
            /// </summary>
            protected override INWControlTemplate DefaultTemplate
            {
                // Each read creates a new DockingTabControlTemplate, the bottom-tab control
                // template, for this core.
                get { return new DockingTabControlTemplate(this); }
            }

            #endregion

            #region 定義

            /// <summary>
            /// ドッキングウィンドウのタブパネルの処理を表すクラスを定義します。
            /// </summary>
            public class DockingTabPanel : NTabControlCore.NWTabPanel
            {
                #region コンストラクタ

                /// <summary>
                /// コントロール ホストを指定して、DockingTabPanel クラスの 新しいインスタンスを初期化します。
                /// </summary>
                /// <param name="host">コントロールのセットを保持するホスト コントロール。</param>
                public DockingTabPanel(NWControlHost host)
                    : base(host)
                {
                }

                #endregion

                #region プロパティ

                /// <summary>
                /// 標準のテンプレートを取得します。
                /// </summary>
                protected override INWControlTemplate DefaultTemplate
                {
                    // The default panel template is the bottom strip, matching
                    // DefaultTabControlStyle on the outer control.
                    get { return DockingTabPanelTemplateBottom.CreateInstance(this); }
                }

                #endregion

                #region メソッド

                /// <summary>
                /// 初期化時に発生するイベントを発生させます。
                /// </summary>
                /// <param name="e">イベントデータを格納したEventArgs</param>
                protected override void OnInitialized(EventArgs e)
                {
                    // Calls the base first and then loads the minimize and restore images, so the
                    // button images are set during initialization rather than waiting for a
                    // resource update.
                    base.OnInitialized(e);
                    this.UpdateButtonImages();
                }

                /// <summary>
                /// リソースを更新するイベントを発生させます。
                /// </summary>
                /// <param name="control">リソースを取得するコントロール</param>
                /// <param name="key">キー</param>
                protected override void OnUpdateResource(NWControl control, string key)
                {
                    // Every resource update re-reads both button images; the key argument is not
                    // inspected, so any update reloads both.
                    base.OnUpdateResource(control, key);
                    this.UpdateButtonImages();
                }

                /// <summary>
                /// ボタンイメージを更新します。
                /// </summary>
                private void UpdateButtonImages()
                {
                    // The keys MinimizeButton and RestoreButton are looked up through GetResource;
                    // the as-cast assigns null whenever GetResource returns something other than
                    // an Image.
                    this.MinimizeButton.Image = this.GetResource("MinimizeButton") as Image;
                    this.RestoreButton.Image = this.GetResource("RestoreButton") as Image;
                }

                #endregion
            }
            #endregion

            #region ホスト

            /// <summary>
            /// DockingTabControlCore クラスに固有のテンプレートを定義します。
            /// </summary>
            public class DockingTabControlHostTemplate : NWTabControlHostTemplate
            {
                #region コンストラクタ

                /// <summary>
                /// ウィンドウレスコントロールホストを指定して、DockingTabControlHostTemplate クラスの新しいインスタンスを初期化します。
                /// </summary>
                /// <param name="host">ウィンドウレスコントロールホスト</param>
                public DockingTabControlHostTemplate(NWControlHost host)
                    : base(host)
                {
                }

                /// <summary>
                /// 指定したコントロールホスト用に新しい DockingTabControlHostTemplate インスタンスを作成します。
                /// </summary>
                /// <param name="host">ウィンドウレスコントロールホスト</param>
                /// <returns>DockingTabControlHostTemplate のインスタンス</returns>
                public static INWComponentTemplate CreateInstance(NWControlHost host)
                {
                    // Factory registered for the NWControlHost key by every style class below, so
                    // each docking style builds its root through CreateRootControl here.
                    return new DockingTabControlHostTemplate(host);
                }

                #endregion

                #region メソッド

                /// <summary>
                /// ルートコントロールを作成します。派生クラスは、このメソッドをオーバーライドして、
                /// 独自のルートコントロールを作成します。
                /// </summary>
                /// <param name="host">ウィンドウレスコントロールホスト。</param>
                /// <returns>ウィンドウレスコントロールルート。</returns>
                protected override NWControlRoot CreateRootControl(NWControlHost host)
                {
                    // The root created for a docking host is a DockingTabControlCore; the panel
                    // templates below cast Root to NTabControlCore to read Minimizable, which
                    // holds because DockingTabControlCore derives from it.
                    return new DockingTabControlCore(host);
                }

                #endregion
            }

            /// <summary>
            /// DockingTabControlクラスに固有のテンプレートを定義します。
            /// </summary>
            public class DockingTabControlTemplate : NWTabControlTemplateBottom
            {
                #region コンストラクタ

                /// <summary>
                /// 使用するコントロールを指定して、DockingTabControlTemplate クラスの 新しいインスタンスを初期化します。
                /// </summary>
                /// <param name="control">テンプレートを使用するコントロール。</param>
                public DockingTabControlTemplate(NWControl control)
                    : base(control)
                {
                }

                /// <summary>
                /// 指定したコントロール用に新しい DockingTabControlTemplate インスタンスを作成します。
                /// </summary>
                /// <param name="control">テンプレートを使用するコントロール。</param>
                /// <returns>DockingTabControlTemplate のインスタンス。</returns>
                public static INWControlTemplate CreateInstance(NWControl control)
                {
                    // Factory registered for DockingTabControlCore by DockingTabStyleTop,
                    // DockingTabStyleBottom and DockingTabStyleLeft.
                    return new DockingTabControlTemplate(control);
                }

                #endregion

                #region メソッド

                /// <summary>
                /// コントロールツリーを初期化または再初期化します。
                /// </summary>
                public override void InitializeComponent()
                {
                    this.Control.Controls.Add(new DockingTabPanel(this.Host));
                    this.Control.Controls.Add(new NWTabPagePanel(this.Host));
                }

                /// <summary>
                /// 現在の領域内の子コントロールの位置とサイズを決定し、そのコントロールの再描画を要求する必要性を示す戻り値を返します。
                /// </summary>
                /// <param name="layoutData">レイアウトデータ</param>
                protected override void PerformLayoutInternal(object layoutData)
                {
                    // Base layout runs first; the override only adjusts its result afterwards.
                    base.PerformLayoutInternal(layoutData);

                    // The control is cast to NWTabControl, and any other control type keeps the
                    // base layout unchanged.
                    NWTabControl tabControl = this.Control as NWTabControl;
                    if (tabControl == null)
                    {
                        return;
                    }

                    // With exactly one page, the tab strip gets empty bounds and the page panel
                    // takes the full client rectangle, so a lone docked form shows no tab. With
                    // zero pages or two or more, the base layout stands. Example: a 300 by 200
                    // client area with one page leaves TabPanel at zero size and gives
                    // TabPagePanel the whole 300 by 200.
                    if (tabControl.Model.TabPages.Count == 1)
                    {
                        this.TabPanel.Bounds = Rectangle.Empty;
                        this.TabPagePanel.Bounds = this.Control.ClientRectangle;
                    }
                }

                #endregion
            }
            #endregion

            #region 横

            /// <summary>
            /// DockingTabControlCoreクラスに固有のテンプレートを定義します。
            /// </summary>
            public class DockingTabPanelTemplateHorizontal : NWTabPanelTemplateHorizontal
            {
                #region 定数

                /// <summary>
                /// スクロールボタンの幅を取得します。
                /// </summary>
                private const int ScrollButtonWidth = 14;

                /// <summary>
                /// ボタンの幅を取得します。
                /// </summary>
                private const int ButtonWidth  = 14;

                #endregion

                #region コンストラクタ

                /// <summary>
                /// DockingTabPanelTemplateHorizontal
                /// の新しいインスタンスを初期化します。
                /// </summary>
                /// <param name="control">テンプレートを使用するコントロール。</param>
                /// <param name="drawer">描画を行うクラス。</param>
                protected DockingTabPanelTemplateHorizontal(NWControl control, INWControlDrawer drawer)
                    : base(control, drawer)
                {
                }

                #endregion

                #region データメンバ

                /// <summary>
                /// テンプレートを使用するコントロールを取得します。
                /// </summary>
                protected DockingTabPanel Control
                {
                    // Typed access to the panel. It returns null if the template is applied to
                    // something other than a DockingTabPanel, and the layout methods below
                    // dereference it without a check.
                    get { return base.Control as DockingTabPanel; }
                }

                #endregion

                #region メソッド

                /// <summary>
                /// コントロールツリーを初期化します。
                /// </summary>
                public override void InitializeComponent()
                {
                    base.InitializeComponent();
                    this.Control.NcControls.Add(new MinimizeButton(this.Host));
                    this.Control.NcControls.Add(new RestoreButton(this.Host));
                }

                /// <summary>
                /// コントロールの外観を更新するイベントを持つ NWControl を発生させ、
                /// 非クライアント領域の位置とサイズを決定します。
                /// </summary>
                /// <param name="newBounds">コントロールの新しい位置とサイズ。</param>
                /// <param name="clientRect">クライアント領域の新しい位置とサイズ。</param>
                public override void PerformNcLayout(Rectangle newBounds, ref Rectangle clientRect)
                {
                    // Overflow test, guarded so an empty panel is never indexed. If the last tab's
                    // right edge lies beyond the client width, room for two scroll buttons is
                    // reserved, one on each side. Example: width 200 from X 0 and last tab Right
                    // 260 give X 14 and Width 200 − 28 = 172.
                    if (0 < this.Control.Controls.Count)
                    {                               
                        // The last child is assumed to be an NWTab; the as-cast gives null for any
                        // other type, and the comparison below would then throw.
                        NWTab lastTab = this.Control.Controls[this.Control.Controls.Count - 1] as NWTab;
                        if (clientRect.Width < lastTab.Right)
                        {
                            clientRect.X += ScrollButtonWidth;
                            clientRect.Width -= ScrollButtonWidth + ScrollButtonWidth;
                        }
                    }

                    // When the root allows minimizing, another 28 pixels (ButtonWidth plus
                    // ScrollButtonWidth) come off the right for the minimize/restore slot;
                    // continuing the example, 172 becomes 144.
                    if ((this.Control.Root as NTabControlCore).Minimizable)
                    {
                        clientRect.Width -= ButtonWidth + ScrollButtonWidth;
                    }

                    // The adjusted client rectangle drives scroll button placement, while the
                    // minimize/restore slot is placed from the unadjusted newBounds.
                    this.PerformScrollButtonLayout(clientRect);

                    this.PerformNcControlLayout(newBounds);
                }

                /// <summary>
                /// スクロールボタンの位置とサイズを決定します。
                /// </summary>
                /// <param name="clientRect">クライアント領域の位置とサイズ。</param>
                private void PerformScrollButtonLayout(Rectangle clientRect)
                {
                    // クライアント領域が表示するタブより少ない場合、空白にする
                    if (clientRect.Left == 0)
                    {
                        // A Left of 0 is read as no overflow. The reservation above shifts X by
                        // 14, so with an incoming X of 0 only an overflowing strip reaches the
                        // positioning code; otherwise both scroll buttons get empty bounds.
                        this.Control.ScrollUpButton.Bounds = Rectangle.Empty;
                        this.Control.ScrollDownButton.Bounds = Rectangle.Empty;
                        return;
                    }
                    // 上スクロールボタンの範囲
                    Rectangle btnUpRect = Rectangle.Empty;
                    // The up button is pinned to the left edge at X 0, inset vertically by
                    // Padding.Top and shortened by Padding.Vertical so it stays inside the strip's
                    // padding.
                    btnUpRect.X = 0;
                    btnUpRect.Y = DockingTabPanelTemplateHorizontal.Padding.Top;
                    btnUpRect.Width = ScrollButtonWidth;
                    btnUpRect.Height = clientRect.Height - DockingTabPanelTemplateHorizontal.Padding.Vertical;
                    this.Control.ScrollUpButton.Bounds = btnUpRect;

                    // 下スクロールボタンの範囲
                    Rectangle btnDownRect = Rectangle.Empty;
                    // The down button sits 2 pixels past the right edge of the reduced client
                    // area, but never left of the up button's right edge. Example: X 14 and Width
                    // 144 give Right 158, so the down button starts at max(160, 14) = 160.
                    btnDownRect.X = Math.Max(clientRect.Right + 2, btnUpRect.Right);
                    btnDownRect.Y = DockingTabPanelTemplateHorizontal.Padding.Top;
                    btnDownRect.Width = ScrollButtonWidth;
                    btnDownRect.Height = clientRect.Height  - DockingTabPanelTemplateHorizontal.Padding.Vertical;
                    this.Control.ScrollDownButton.Bounds = btnDownRect;
                }

                /// <summary>
                /// 最小化ボタンと復元ボタンの位置とサイズを決定します。
                /// </summary>
                /// <param name="clientRect">クライアント領域の位置とサイズ。</param>
                private void PerformNcControlLayout(Rectangle clientRect)
                {
                    // 最小化ボタンと復元ボタンを不可視にする場合は、空白にする
                    if (!(this.Control.Root as NTabControlCore).Minimizable)
                    {
                        // Without Minimizable both buttons collapse to empty bounds, matching the
                        // width PerformNcLayout did not reserve.
                        this.Control.MinimizeButton.Bounds = Rectangle.Empty;
                        this.Control.RestoreButton.Bounds = Rectangle.Empty;
                        return;
                    }
                    // ボタンが描画範囲
                    Rectangle ncRect = Rectangle.Empty;
                    // The slot is a 14-pixel square, 2 pixels in from the right edge of newBounds
                    // and centered vertically. Example: bounds 200 wide and 24 high give X 200 −
                    // 14 − 2 = 184 and Y (24 − 14) / 2 = 5.
                    ncRect.X = clientRect.Width - ButtonWidth - 2;
                    ncRect.Y = (clientRect.Height - ButtonWidth) / 2;
                    ncRect.Width = ButtonWidth;
                    ncRect.Height = ButtonWidth;

                    // Minimize and restore are given one shared rectangle, so the two occupy the
                    // same slot.
                    this.Control.MinimizeButton.Bounds = ncRect;
                    this.Control.RestoreButton.Bounds = ncRect;
                }

                #endregion
            }

            /// <summary>
            /// タブパネルのテンプレートを定義します。
            /// </summary>
            public class DockingTabPanelTemplateTop : DockingTabPanelTemplateHorizontal
            {
                #region コンストラクタ

                /// <summary>
                /// 使用するコントロールを指定して、DockingTabPanelTemplateTop クラスの 新しいインスタンスを初期化します。
                /// </summary>
                /// <param name="control">テンプレートを使用するコントロール。</param>
                protected DockingTabPanelTemplateTop(NWControl control)
                    : base(control, new NWTabControl.NWTabPanelDrawerTop())
                {
                }

                /// <summary>
                /// 指定したコントロール用に新しい DockingTabPanelTemplateTop インスタンスを作成します。
                /// </summary>
                /// <param name="control">テンプレートを使用するコントロール。</param>
                /// <returns>DockingTabPanelTemplateTop のインスタンス。</returns>
                public static INWControlTemplate CreateInstance(NWControl control)
                {
                    // Factory registered for DockingTabPanel by DockingTabStyleTop.
                    return new DockingTabPanelTemplateTop(control);
                }
                #endregion

                #region メソッド

                /// <summary>
                /// 描画範囲を計算します。
                /// </summary>
                /// <returns>生成された NWControlPaintInfo。</returns>
                protected override NWControlDrawInfo CreateControlDrawInfo()
                {
                    // The border strip is the bottom Padding.Bottom pixels of the panel in
                    // absolute coordinates. Example: bounds (10, 20, 200, 24) with a
                    // Padding.Bottom of 3 give Y 44 − 3 = 41, so the strip is (10, 41, 200, 3).
                    Rectangle borderRect = this.Control.AbsoluteBounds;
                    borderRect.Y = borderRect.Bottom - DockingTabPanelTemplateHorizontal.Padding.Bottom;
                    borderRect.Height = DockingTabPanelTemplateHorizontal.Padding.Bottom;

                    return new NWTabPanelDrawInfo(this.Control) { BorderRect = borderRect };
                }
                #endregion
            }

            /// <summary>
            /// タブパネルのテンプレートを定義します。
            /// </summary>
            public class DockingTabPanelTemplateBottom : DockingTabPanelTemplateHorizontal
            {
                #region コンストラクタ

                /// <summary>
                /// 使用するコントロールを指定して、DockingTabPanelTemplateBottom クラスの 新しいインスタンスを初期化します。
                /// </summary>
                /// <param name="control">テンプレートを使用するコントロール。</param>
                protected DockingTabPanelTemplateBottom(NWControl control)
                    : base(control, new NWTabControl.NWTabPanelDrawerBottom())
                {
                }

                /// <summary>
                /// 指定したコントロール用に新しい DockingTabPanelTemplateBottom インスタンスを作成します。
                /// </summary>
                /// <param name="control">テンプレートを使用するコントロール。</param>
                /// <returns>DockingTabPanelTemplateBottom のインスタンス。</returns>
                public static INWControlTemplate CreateInstance(NWControl control)
                {
                    // Registered for DockingTabPanel by DockingTabStyleBottom, and also used as
                    // DockingTabPanel's default template.
                    return new DockingTabPanelTemplateBottom(control);
                }
                #endregion

                #region メソッド

                /// <summary>
                /// 描画範囲を計算します。
                /// </summary>
                /// <returns>生成された NWControlPaintInfo。</returns>
                protected override NWControlDrawInfo CreateControlDrawInfo()
                {
                    // Mirror of the top template: the border strip is the panel's top Padding.Top
                    // pixels, with position and width kept. Example: bounds (10, 20, 200, 24) with
                    // a Padding.Top of 3 give (10, 20, 200, 3).
                    Rectangle borderRect = this.Control.AbsoluteBounds;
                    borderRect.Height = DockingTabPanelTemplateHorizontal.Padding.Top;
                    return new NWTabPanelDrawInfo(this.Control) { BorderRect = borderRect };
                }
                #endregion
            }
            #endregion

            #region 最小化

            /// <summary>
            /// DockingTabControlCoreクラスに固有のテンプレートを定義します。
            /// </summary>
            public class DockingTabControlTemplateHorizontalMinimized : NWTabControlTemplateHorizontalMinimized
            {
                #region コンストラクタ

                /// <summary>
                /// 使用するコントロールを指定して、DockingTabControlTemplateHorizontalMinimized クラスの 新しいインスタンスを初期化します。
                /// </summary>
                /// <param name="control">テンプレートを使用するコントロール。</param>
                public DockingTabControlTemplateHorizontalMinimized(NWControl control)
                    : base(control)
                {
                }

                /// <summary>
                /// 指定したコントロール用に新しい DockingTabControlTemplateHorizontalMinimized インスタンスを作成します。
                /// </summary>
                /// <param name="control">テンプレートを使用するコントロール。</param>
                /// <returns>DockingTabControlTemplateHorizontalMinimized のインスタンス。</returns>
                public static INWControlTemplate CreateInstance(NWControl control)
                {
                    // Factory registered for the core by both the minimized top style and the
                    // minimized bottom style.
                    return new DockingTabControlTemplateHorizontalMinimized(control);
                }

                #endregion

                #region メソッド

                /// <summary>
                /// コントロールツリーを初期化または再初期化します。
                /// </summary>
                public override void InitializeComponent()
                {
                    this.Control.Controls.Add(new DockingTabPanel(this.Host));
                    this.Control.Controls.Add(new NWTabPagePanel(this.Host));
                }

                /// <summary>
                /// 現在の領域内の子コントロールの位置とサイズを決定し、そのコントロールの再描画を要求する必要性を示す戻り値を返します。
                /// </summary>
                /// <param name="layoutData">レイアウトデータ</param>
                protected override void PerformLayoutInternal(object layoutData)
                {
                    // Adds nothing to the base layout; unlike DockingTabControlTemplate, a single
                    // page does not hide the strip here.
                    base.PerformLayoutInternal(layoutData);
                }

                #endregion
            }

            /// <summary>
            /// DockingTabControlCoreクラスに固有のテンプレートを定義します。
            /// </summary>
            public class DockingTabPanelTemplateHorizontalMinimized : DockingTabPanelTemplateHorizontal
            {
                #region コンストラクタ

                /// <summary>
                /// 使用するコントロールを指定して、DockingTabPanelTemplateHorizontalMinimized クラスの 新しいインスタンスを初期化します。
                /// </summary>
                /// <param name="control">テンプレートを使用するコントロール。</param>
                protected DockingTabPanelTemplateHorizontalMinimized(NWControl control)
                    : base(control, new NWControlDrawer())
                {
                }

                /// <summary>
                /// 指定したコントロール用に新しい DockingTabPanelTemplateHorizontalMinimized インスタンスを作成します。
                /// </summary>
                /// <param name="control">テンプレートを使用するコントロール。</param>
                /// <returns>DockingTabPanelTemplateHorizontalMinimized のインスタンス。</returns>
                public static INWControlTemplate CreateInstance(NWControl control)
                {
                    // Registered for DockingTabPanel by both horizontal minimized styles. It keeps
                    // the horizontal scroll and minimize/restore layout but draws with a plain
                    // NWControlDrawer instead of a tab-strip drawer.
                    return new DockingTabPanelTemplateHorizontalMinimized(control);
                }

                #endregion
            }
            #endregion

            #region 縦

            /// <summary>
            /// DockingTabControlCoreクラスに固有のテンプレートを定義します。
            /// </summary>
            public class DockingTabPanelTemplateVertical : NWTabPanelTemplateVertical
            {
                #region 定数

                /// <summary>
                /// スクロールボタンの高さ
                /// </summary>
                private const int ScrollButtonHeight = 14;

                /// <summary>
                /// ボタンの高さ
                /// </summary>
                private const int ButtonHeight  = 14;

                #endregion

                #region コンストラクタ

                /// <summary>
                /// 使用するコントロールを指定して、DockingTabPanelTemplateVertical クラスの 新しいインスタンスを初期化します。
                /// </summary>
                /// <param name="control">テンプレートを使用するコントロール。</param>
                protected DockingTabPanelTemplateVertical(NWControl control)
                    : base(control, new NWControlDrawer())
                {
                }
                #endregion

                #region データメンバ

                /// <summary>
                /// テンプレートを使用するコントロールを取得します。
                /// </summary>
                protected new DockingTabPanel Control
                {
                    // Hides the base Control with a typed view; null if the panel is not a
                    // DockingTabPanel.
                    get { return base.Control as DockingTabPanel; }
                }
                #endregion

                #region メソッド

                /// <summary>
                /// コントロールツリーを初期化します。
                /// </summary>
                public override void InitializeComponent()
                {
                    base.InitializeComponent();
                    this.Control.NcControls.Add(new MinimizeButton(this.Host));
                    this.Control.NcControls.Add(new RestoreButton(this.Host));
                }

                /// <summary>
                /// コントロールの外観を更新するイベントを持つ NWControl を発生させ、
                /// 非クライアント領域の位置とサイズを決定します。
                /// </summary>
                /// <param name="newBounds">コントロールの新しい位置とサイズ。</param>
                /// <param name="clientRect">クライアント領域の新しい位置とサイズ。</param>
                public override void PerformNcLayout(Rectangle newBounds, ref Rectangle clientRect)
                {
                    // Vertical counterpart of the width check. If the last tab's bottom passes the
                    // client height, 28 pixels are reserved and the area shifts down by 14, so one
                    // scroll button fits above and one below.
                    if (0 < this.Control.Controls.Count)
                    {
                        NWTab lastTab = this.Control.Controls[this.Control.Controls.Count - 1] as NWTab;
                        if (clientRect.Height < lastTab.Bottom)
                        {
                            clientRect.Height -= ScrollButtonHeight + ScrollButtonHeight;
                            clientRect.Y += ScrollButtonHeight;
                        }
                    }

                    // With Minimizable the area moves down another 14 and loses 28 more in height,
                    // leaving room for the minimize/restore button at the top. Example: height 300
                    // from Y 0 with overflow gives Y 14 and height 272, then Y 28 and height 244.
                    if ((this.Control.Root as NTabControlCore).Minimizable)
                    {
                        clientRect.Y += ButtonHeight;
                        clientRect.Height -= ButtonHeight + ButtonHeight;
                    }
                    else
                    {
                        // When the root is not minimizable but there is more than one tab, 14
                        // pixels still come off the bottom; a single tab keeps the full height.
                        if (1 < this.Control.Controls.Count)
                        {
                            clientRect.Height -= ButtonHeight;
                        }
                    }

                    // As in the horizontal template, the scroll buttons follow the adjusted area
                    // and the minimize/restore slot uses newBounds.
                    this.PerformScrollButtonLayout(clientRect);
                    this.PerformNcControlLayout(newBounds);
                }

                /// <summary>
                /// スクロールボタンの位置とサイズを決定します。
                /// </summary>
                /// <param name="clientRect">クライアント領域の位置とサイズ。</param>
                private void PerformScrollButtonLayout(Rectangle clientRect)
                {
                    // クライアント領域が表示するタブより少ないの場合、空白にする
                    if (1 < this.Control.Controls.Count)
                    {
                        // Scroll buttons appear only with two or more tabs whose last tab still
                        // overflows the reduced height; a single tab never gets them, even when it
                        // overflows.
                        NWTab lastTab = this.Control.Controls[this.Control.Controls.Count - 1] as NWTab;
                        if (clientRect.Height < lastTab.Bottom)
                        {
                            // 上スクロールボタン
                            Rectangle btnUpRect = Rectangle.Empty;
                            // The up button spans the client width minus the horizontal padding
                            // and sits 2 pixels above the top of the client area. Example: Top 28
                            // gives Y 28 − 14 − 2 = 12.
                            btnUpRect.X = DockingTabPanelTemplateVertical.Padding.Left;
                            btnUpRect.Y = clientRect.Top - ScrollButtonHeight - 2;
                            btnUpRect.Width = clientRect.Width - DockingTabPanelTemplateVertical.Padding.Horizontal;
                            btnUpRect.Height = ScrollButtonHeight;
                            this.Control.ScrollUpButton.Bounds = btnUpRect;

                            // 下スクロールボタン
                            Rectangle btnDownRect = Rectangle.Empty;
                            btnDownRect.X = DockingTabPanelTemplateVertical.Padding.Left;
                            // The down button starts 2 pixels below the client area, but never
                            // above the up button's bottom. Example: Top 28 and height 244 give
                            // Bottom 272, so Y = max(274, 26) = 274.
                            btnDownRect.Y = Math.Max(clientRect.Bottom + 2, btnUpRect.Bottom);
                            btnDownRect.Width = clientRect.Width - DockingTabPanelTemplateVertical.Padding.Horizontal;
                            btnDownRect.Height = ScrollButtonHeight;

                            this.Control.ScrollDownButton.Bounds = btnDownRect;
                            // Returning here skips the reset below, which would otherwise empty
                            // both buttons.
                            return;
                        }
                    }
                    // Reached with one tab or none, or when nothing overflows: both scroll buttons
                    // get empty bounds.
                    this.Control.ScrollUpButton.Bounds = Rectangle.Empty;
                    this.Control.ScrollDownButton.Bounds = Rectangle.Empty;
                }

                /// <summary>
                /// 最小化ボタンと復元ボタンの位置とサイズを決定します。
                /// </summary>
                /// <param name="clientRect">クライアント領域の位置とサイズ。</param>
                private void PerformNcControlLayout(Rectangle clientRect)
                {
                    // 最小化ボタンと復元ボタンを不可視にする場合は、空白にする
                    if (!(this.Control.Root as NTabControlCore).Minimizable)
                    {
                        // Without Minimizable the top slot holds nothing, so both buttons collapse
                        // to empty bounds.
                        this.Control.MinimizeButton.Bounds = Rectangle.Empty;
                        this.Control.RestoreButton.Bounds = Rectangle.Empty;
                        return;
                    }
                    // ボタンが描画範囲
                    Rectangle ncRect = Rectangle.Empty;
                    // A 14-pixel square centered horizontally and 2 pixels from the top of
                    // newBounds. Example: width 24 gives X (24 − 14) / 2 = 5 and Y 2.
                    ncRect.X = (clientRect.Width - ButtonHeight) / 2;
                    ncRect.Y = 2;
                    ncRect.Width = ButtonHeight;
                    ncRect.Height = ButtonHeight;

                    this.Control.MinimizeButton.Bounds = ncRect;
                    this.Control.RestoreButton.Bounds = ncRect;
                }
                #endregion
            }
            #endregion

            #region 左

            /// <summary>
            /// タブパネルのテンプレートを定義します。
            /// </summary>
            public class DockingTabPanelTemplateLeft : DockingTabPanelTemplateHorizontal
            {
                #region コンストラクタ

                /// <summary>
                /// 使用するコントロールを指定して、DockingTabPanelTemplateLeft クラスの 新しいインスタンスを初期化します。
                /// </summary>
                /// <param name="control">テンプレートを使用するコントロール。</param>
                protected DockingTabPanelTemplateLeft(NWControl control)
                    : base(control, new NWTabControl.NWTabPanelDrawerLeft())
                {
                }

                /// <summary>
                /// 指定したコントロール用に新しい DockingTabPanelTemplateLeft インスタンスを作成します。
                /// </summary>
                /// <param name="control">テンプレートを使用するコントロール。</param>
                /// <returns>DockingTabPanelTemplateLeft のインスタンス。</returns>
                public static INWControlTemplate CreateInstance(NWControl control)
                {
                    // Factory registered for DockingTabPanel by DockingTabStyleLeft.
                    return new DockingTabPanelTemplateLeft(control);
                }
                #endregion

                #region メソッド

                /// <summary>
                /// 描画範囲を計算します。
                /// </summary>
                /// <returns>生成された NWControlPaintInfo。</returns>
                protected override NWControlDrawInfo CreateControlDrawInfo()
                {
                    // The border strip is the rightmost Padding.Right pixels of the panel in
                    // absolute coordinates, using the padding of
                    // DockingTabPanelTemplateHorizontal, which this class derives from. Example:
                    // bounds (0, 0, 24, 300) with a Padding.Right of 3 give (21, 0, 3, 300).
                    Rectangle borderRect = this.Control.AbsoluteBounds;
                    borderRect.X = borderRect.Right - DockingTabPanelTemplateHorizontal.Padding.Right;
                    borderRect.Width = DockingTabPanelTemplateHorizontal.Padding.Right;

                    return new NWTabPanelDrawInfo(this.Control) { BorderRect = borderRect };
                }
                #endregion
            }

            /// <summary>
            /// タブパネルのテンプレートを定義します。
            /// </summary>
            public class DockingTabPanelTemplateRight : DockingTabPanelTemplateHorizontal
            {
                #region コンストラクタ

                /// <summary>
                /// 使用するコントロールを指定して、DockingTabPanelTemplateRight クラスの 新しいインスタンスを初期化します。
                /// </summary>
                /// <param name="control">テンプレートを使用するコントロール。</param>
                protected DockingTabPanelTemplateRight(NWControl control)
                    : base(control, new NWTabControl.NWTabPanelDrawerRight())
                {
                }

                /// <summary>
                /// 指定したコントロール用に新しい DockingTabPanelTemplateRight インスタンスを作成します。
                /// </summary>
                /// <param name="control">テンプレートを使用するコントロール。</param>
                /// <returns>DockingTabPanelTemplateRight のインスタンス。</returns>
                public static INWControlTemplate CreateInstance(NWControl control)
                {
                    // Factory for the right-hand strip; it pairs the horizontal layout with
                    // NWTabPanelDrawerRight.
                    return new DockingTabPanelTemplateRight(control);
                }
                #endregion

                #region メソッド

                /// <summary>
                /// 描画範囲を計算します。
                /// </summary>
                /// <returns>生成された NWControlPaintInfo。</returns>
                protected override NWControlDrawInfo CreateControlDrawInfo()
                {
                    // The border strip is the leftmost Padding.Left pixels: only the width is
                    // replaced, and position and height are kept.
                    Rectangle borderRect = this.Control.AbsoluteBounds;
                    borderRect.Width = DockingTabPanelTemplateHorizontal.Padding.Left;
                    return new NWTabPanelDrawInfo(this.Control) { BorderRect = borderRect };
                }
                #endregion
            }
            #endregion

            #region 最小化

            /// <summary>
            /// DockingTabControlCoreクラスに固有のテンプレートを定義します。
            /// </summary>
            public class DockingTabControlTemplateVerticalMinimized : NWTabControlTemplateVerticalMinimized
            {
                #region コンストラクタ

                /// <summary>
                /// 使用するコントロールを指定して、DockingTabControlTemplateVerticalMinimized クラスの 新しいインスタンスを初期化します。
                /// </summary>
                /// <param name="control">テンプレートを使用するコントロール。</param>
                public DockingTabControlTemplateVerticalMinimized(NWControl control)
                    : base(control)
                {
                }

                /// <summary>
                /// 指定したコントロール用に新しい DockingTabControlTemplateVerticalMinimized インスタンスを作成します。
                /// </summary>
                /// <param name="control">テンプレートを使用するコントロール。</param>
                /// <returns>DockingTabControlTemplateVerticalMinimized のインスタンス。</returns>
                public static new INWControlTemplate CreateInstance(NWControl control)
                {
                    // Factory registered for the core by both vertical minimized styles; new hides
                    // a static CreateInstance of the same signature inherited from
                    // NWTabControlTemplateVerticalMinimized.
                    return new DockingTabControlTemplateVerticalMinimized(control);
                }

                #endregion

                #region メソッド

                /// <summary>
                /// コントロールツリーを初期化または再初期化します。
                /// </summary>
                public override void InitializeComponent()
                {
                    this.Control.Controls.Add(new DockingTabPanel(this.Host));
                    this.Control.Controls.Add(new NWTabPagePanel(this.Host));
                }

                #endregion
            }

            /// <summary>
            /// DockingTabControlCoreクラスに固有のテンプレートを定義します。
            /// </summary>
            public class DockingTabPanelTemplateVerticalMinimized : DockingTabPanelTemplateVertical
            {
                #region コンストラクタ

                /// <summary>
                /// 使用するコントロールを指定して、DockingTabPanelTemplateVerticalMinimized クラスの 新しいインスタンスを初期化します。
                /// </summary>
                /// <param name="control">テンプレートを使用するコントロール。</param>
                public DockingTabPanelTemplateVerticalMinimized(NWControl control)
                    : base(control)
                {
                }

                /// <summary>
                /// 指定したコントロール用に新しい DockingTabPanelTemplateVerticalMinimized インスタンスを作成します。
                /// </summary>
                /// <param name="control">テンプレートを使用するコントロール。</param>
                /// <returns>DockingTabPanelTemplateVerticalMinimized のインスタンス。</returns>
                public static new INWControlTemplate CreateInstance(NWControl control)
                {
                    // Registered for DockingTabPanel by both vertical minimized styles. It reuses
                    // the vertical scroll and minimize/restore layout of
                    // DockingTabPanelTemplateVertical together with its plain NWControlDrawer.
                    return new DockingTabPanelTemplateVerticalMinimized(control);
                }

                #endregion
            }
            #endregion
        }
        #endregion

        #region スタイル
        /// <summary>
        /// ドッキングタブのスタイルテーブルを表すクラスです。
        /// </summary>
        protected class DockingTabStyleDictionary : NTabControl.StyleDictionary
        {
            /// <summary>
            /// DockingTabStyleDictionary クラスの新しいインスタンスを初期化します。
            /// </summary>
            public DockingTabStyleDictionary()
            {
                // Six styles are registered, each with a fresh style object: the two normal
                // minimizable ones, including the default NormalMinimizableBottomTab, and the four
                // minimized ones.
                this.Add(NTabControlStyle.NormalMinimizableTopTab,   new DockingTabStyleTop());
                this.Add(NTabControlStyle.NormalMinimizableBottomTab,new DockingTabStyleBottom());
                this.Add(NTabControlStyle.MinimizedTopTab,           new DockingTabStyleMinimizedTop());
                this.Add(NTabControlStyle.MinimizedBottomTab,        new DockingTabStyleMinimizedBottom());
                this.Add(NTabControlStyle.MinimizedLeftTab,          new DockingTabStyleMinimizedLeft());
                this.Add(NTabControlStyle.MinimizedRightTab,         new DockingTabStyleMinimizedRight());
            }
        }

        /// <summary>
        /// ドッキングタブが上に表示されたときの独自のスタイルを表現します。
        /// </summary>
        public class DockingTabStyleTop : NTabControl.StyleMinimizableTop
        {
            /// <summary>
            /// DockingFormContainerTabControl.DockingTabStyleTop クラスの新しいインスタンスを初期化します。
            /// </summary>
            public DockingTabStyleTop()
            {
                // Each style maps three keys to factories: the host type to the docking host
                // template, the core type to a control template and the panel type to a panel
                // template. Top uses DockingTabPanelTemplateTop for the strip.
                this[ typeof(NWControlHost   ) ] = new NWControlHostTemplateFactory   (DockingTabControlCore.DockingTabControlHostTemplate.CreateInstance            );
                this[ typeof(DockingTabControlCore) ] = new NWControlTemplateFactory      (DockingTabControlCore.DockingTabControlTemplate.CreateInstance            );
                this[ typeof(DockingTabControlCore.DockingTabPanel) ] = new NWControlTemplateFactory(DockingTabControlCore.DockingTabPanelTemplateTop.CreateInstance);
            }
        }

        /// <summary>
        /// ドッキングタブが下に表示されたときの独自のスタイルを表現します。
        /// </summary>
        public class DockingTabStyleBottom : NTabControl.StyleMinimizableBottom
        {
            /// <summary>
            /// DockingFormContainerTabControl.DockingTabStyleBottom クラスの新しいインスタンスを初期化します。
            /// </summary>
            public DockingTabStyleBottom()
            {
                // Same mapping as the top style except for the strip, which uses
                // DockingTabPanelTemplateBottom.
                this[ typeof(NWControlHost   ) ] = new NWControlHostTemplateFactory   (DockingTabControlCore.DockingTabControlHostTemplate.CreateInstance            );
                this[ typeof(DockingTabControlCore) ] = new NWControlTemplateFactory      (DockingTabControlCore.DockingTabControlTemplate.CreateInstance            );
                this[ typeof(DockingTabControlCore.DockingTabPanel) ] = new NWControlTemplateFactory(DockingTabControlCore.DockingTabPanelTemplateBottom.CreateInstance);
            }
        }

        /// <summary>
        /// ドッキングタブが左に表示されたときの独自のスタイルを表現します。
        /// </summary>
        public class DockingTabStyleLeft : NTabControl.StyleMinimizableLeft
        {
            /// <summary>
            /// DockingFormContainerTabControl.DockingTabStyleLeft クラスの新しいインスタンスを初期化します。
            /// </summary>
            public DockingTabStyleLeft()
            {
                // Uses the left panel template, which derives from the horizontal template and
                // changes only the drawer and the border strip.
                this[ typeof(NWControlHost   ) ] = new NWControlHostTemplateFactory   (DockingTabControlCore.DockingTabControlHostTemplate.CreateInstance            );
                this[ typeof(DockingTabControlCore) ] = new NWControlTemplateFactory      (DockingTabControlCore.DockingTabControlTemplate.CreateInstance            );
                this[ typeof(DockingTabControlCore.DockingTabPanel) ] = new NWControlTemplateFactory(DockingTabControlCore.DockingTabPanelTemplateLeft.CreateInstance);
            }
        }

        /// <summary>
        /// ドッキングタブがトップで最小化されたときの独自のスタイルを表現します。
        /// </summary>
        public class DockingTabStyleMinimizedTop : NTabControl.StyleMinimizedTop
        {
            /// <summary>
            /// DockingFormContainerTabControl.DockingTabStyleMinimizedTop クラスの新しいインスタンスを初期化します。
            /// </summary>
            public DockingTabStyleMinimizedTop()
            {
                // Minimized styles swap in the horizontal minimized control template, which keeps
                // the strip even for one page, and the minimized panel template drawn with a plain
                // drawer.
                this[ typeof(NWControlHost   ) ] = new NWControlHostTemplateFactory   (DockingTabControlCore.DockingTabControlHostTemplate.CreateInstance                  );
                this[ typeof(DockingTabControlCore) ] = new NWControlTemplateFactory      (DockingTabControlCore.DockingTabControlTemplateHorizontalMinimized.CreateInstance);
                this[ typeof(DockingTabControlCore.DockingTabPanel) ] = new NWControlTemplateFactory(DockingTabControlCore.DockingTabPanelTemplateHorizontalMinimized.CreateInstance);
            }
        }

        /// <summary>
        /// ドッキングタブがボトムで最小化されたときの独自のスタイルを表現します。
        /// </summary>
        public class DockingTabStyleMinimizedBottom : NTabControl.StyleMinimizedBottom
        {
            /// <summary>
            /// DockingFormContainerTabControl.DockingTabStyleMinimizedBottom クラスの新しいインスタンスを初期化します。
            /// </summary>
            public DockingTabStyleMinimizedBottom()
            {
                // The mapping is identical to the minimized top style; the only difference is the
                // base class, StyleMinimizedBottom.
                this[ typeof(NWControlHost   ) ] = new NWControlHostTemplateFactory   (DockingTabControlCore.DockingTabControlHostTemplate.CreateInstance                  );
                this[ typeof(DockingTabControlCore) ] = new NWControlTemplateFactory      (DockingTabControlCore.DockingTabControlTemplateHorizontalMinimized.CreateInstance);
                this[ typeof(DockingTabControlCore.DockingTabPanel) ] = new NWControlTemplateFactory(DockingTabControlCore.DockingTabPanelTemplateHorizontalMinimized.CreateInstance);
            }
        }

        /// <summary>
        /// ドッキングタブが左にで最小化されたときの独自のスタイルを表現します。
        /// </summary>
        public class DockingTabStyleMinimizedLeft : NTabControl.StyleMinimizedLeft
        {
            /// <summary>
            /// DockingFormContainerTabControl.DockingTabStyleMinimizedLeft クラスの新しいインスタンスを初期化します。
            /// </summary>
            public DockingTabStyleMinimizedLeft()
            {
                // The left and right minimized styles use the vertical templates, so tabs stack
                // top to bottom with scroll buttons above and below them.
                this[ typeof(NWControlHost   ) ] = new NWControlHostTemplateFactory   (DockingTabControlCore.DockingTabControlHostTemplate.CreateInstance                );
                this[ typeof(DockingTabControlCore) ] = new NWControlTemplateFactory      (DockingTabControlCore.DockingTabControlTemplateVerticalMinimized.CreateInstance);
                this[ typeof(DockingTabControlCore.DockingTabPanel) ] = new NWControlTemplateFactory(DockingTabControlCore.DockingTabPanelTemplateVerticalMinimized.CreateInstance);
            }
        }

        /// <summary>
        /// ドッキングタブが右で最小化されたときの独自のスタイルを表現します。
        /// </summary>
        public class DockingTabStyleMinimizedRight : NTabControl.StyleMinimizedRight
        {
            /// <summary>
            /// DockingFormContainerTabControl.DockingTabStyleMinimizedRight クラスの新しいインスタンスを初期化します。
            /// </summary>
            public DockingTabStyleMinimizedRight()
            {
                // Same mapping as the minimized left style, on the StyleMinimizedRight base.
                this[ typeof(NWControlHost   ) ] = new NWControlHostTemplateFactory   (DockingTabControlCore.DockingTabControlHostTemplate.CreateInstance                );
                this[ typeof(DockingTabControlCore) ] = new NWControlTemplateFactory      (DockingTabControlCore.DockingTabControlTemplateVerticalMinimized.CreateInstance);
                this[ typeof(DockingTabControlCore.DockingTabPanel) ] = new NWControlTemplateFactory(DockingTabControlCore.DockingTabPanelTemplateVerticalMinimized.CreateInstance);
            }
        }
        #endregion
    }
}
