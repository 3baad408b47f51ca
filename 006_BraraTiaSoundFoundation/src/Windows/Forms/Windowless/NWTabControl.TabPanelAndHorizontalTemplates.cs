/*
 * Presents a model's tab pages as a horizontal, scrollable strip of windowless NWTab controls,
 * with scroll and drop-down buttons, inside a tab control whose strip sits above or below the page
 * area. NWTabPanel creates one NWTab per model Tab, records each pair in _tabToNWTabMap, and keeps
 * the child order equal to the model order so that an index means the same thing in both. It
 * scrolls by tab index: _scrollOriginIndex names the child placed at the left edge, and ScrollTo
 * moves ScrollPosition to that child's location. Model insert, remove and swap events rebuild the
 * children and trigger layout. NWTabPanelTemplateHorizontal places the tabs and sizes the
 * non-client buttons, narrowing the client rectangle when the last tab overflows, and the top and
 * bottom templates split the control into strip and page panels.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace BraraTia.SoundFoundation.Windows.Forms.Windowless
{
    partial class NWTabControl
    {
        public partial class NWTabPanel : NWControl
        {
            /// <summary>
            /// True only when the scroll-down button is visible, the origin is not the last child,
            /// and the last tab still reaches past the visible width or height. With no children
            /// the origin is -1, which equals Count - 1, so this returns false before indexing.
            /// Example: width 100, last Right 250, ScrollPosition.X 120 gives 130 &gt; 100, so
            /// true.
            /// </summary>
            bool EnabledScrollDown
            {
                get
                {
                    if (!ScrollDownButton.Visible)
                        return false;

                    // When _scrollOriginIndex is already the last index, there is nothing further to scroll to.
                    if (_scrollOriginIndex == (Controls.Count - 1))
                        return false;

                    NWTab lastItem = Controls[Controls.Count - 1] as NWTab;

                    if (ClientRectangle.Width < lastItem.Right - ScrollPosition.X)
                        return true;

                    return ClientRectangle.Height < lastItem.Bottom - ScrollPosition.Y;
                }
            }

            /// <summary>
            /// Builds children in model order at consecutive indices, so child index i matches
            /// TabPages[i], which EnsureVisible and ScrollTo rely on.
            /// </summary>
            protected override void OnInitialize()
            {
                base.OnInitialize();

                int index = 0;
                foreach (Tab tab in Root.Model.TabPages)
                {
                    InitializeComponent(tab, index);
                    index++;
                }
            }

            /// <summary>
            /// Button clicks are detached in OnUninitialize, while model events stay attached until
            /// OnUninitialized.
            /// </summary>
            protected override void OnInitialized(EventArgs e)
            {
                base.OnInitialized(e);

                ScrollUpButton.Click += OnScrollUpButtonClick;
                ScrollDownButton.Click += OnScrollDownButtonClick;
                DropDownButton.Click += OnDropDownButtonClick;

                Root.Model.ItemInserted += OnModelItemInserted;
                Root.Model.ItemRemoved += OnModelItemRemoved;
                Root.Model.ItemSwapped += OnModelItemSwapped;
            }

            protected override void OnUninitialize(EventArgs e)
            {
                base.OnUninitialize(e);

                ScrollUpButton.Click -= OnScrollUpButtonClick;
                ScrollDownButton.Click -= OnScrollDownButtonClick;
                DropDownButton.Click -= OnDropDownButtonClick;
            }

            protected override void OnUninitialized(EventArgs e)
            {
                base.OnUninitialized(e);

                Root.Model.ItemInserted -= OnModelItemInserted;
                Root.Model.ItemRemoved -= OnModelItemRemoved;
                Root.Model.ItemSwapped -= OnModelItemSwapped;
            }

            /// <summary>
            /// The new child goes in at the model's index, so the order stays in step. Its template
            /// is initialized here, and the parent is laid out because the strip and button bounds
            /// depend on the tab count.
            /// </summary>
            void OnModelItemInserted(object sender, NWTabControlEventArgs e)
            {
                NWTab tabComponent = InitializeComponent(e.Tab, e.TabIndex);
                tabComponent.InitializeComponent();
                Parent.PerformLayout();
            }

            /// <summary>
            /// After the parent layout, SelectScrollOrigin pulls the origin back if removal left
            /// empty space after the last tab.
            /// </summary>
            void OnModelItemRemoved(object sender, NWTabControlEventArgs e)
            {
                NWTab tabComponent = _tabToNWTabMap[e.Tab];
                // The control is removed before the map entry and before uninitializing. Removal
                // triggers OnControlRemoved, which rebuilds _orderedControls.
                Controls.Remove(tabComponent);
                _tabToNWTabMap.Remove(e.Tab);
                tabComponent.UninitializeComponent();

                Parent.PerformLayout();

                SelectScrollOrigin();
            }

            void OnModelItemSwapped(object sender, NWTabControlSwapEventArgs e)
            {
                NWTab tabComponent1 = _tabToNWTabMap[e.Tab];
                NWTab tabComponent2 = _tabToNWTabMap[e.Tab2];

                // Only the control order changes, since _tabToNWTabMap is keyed by Tab. The layout pass then
                // reassigns positions from that order.
                Controls.Swap(Controls.IndexOf(tabComponent1), Controls.IndexOf(tabComponent2));

                PerformLayout();
            }

            /// <summary>
            /// Once the non-client bounds are set, the scroll state is refreshed against the new
            /// sizes.
            /// </summary>
            protected override void OnNcLayout(NWControlNcLayoutEventArgs e)
            {
                base.OnNcLayout(e);

                UpdateControls();
            }

            /// <summary>
            /// Steps one tab left; the guard keeps a disabled or hidden button from scrolling.
            /// </summary>
            void OnScrollUpButtonClick(object sender, EventArgs e)
            {
                if (!EnabledScrollUp)
                    return;

                ScrollTo(_scrollOriginIndex - 1);
            }

            /// <summary>
            /// Steps one tab right when EnabledScrollDown allows it.
            /// </summary>
            void OnScrollDownButtonClick(object sender, EventArgs e)
            {
                if (!EnabledScrollDown)
                    return;

                ScrollTo(_scrollOriginIndex + 1);
            }

            /// <summary>
            /// Builds a new menu on each click, with one item per tab in Core.TabPages. Each item
            /// keeps its Tab in Tag for OnItemMenuClick. With no tabs, the existing Menu is left as
            /// it was.
            /// </summary>
            void OnDropDownButtonClick(object sender, EventArgs e)
            {
                if (Core.TabPages.Count == 0)
                    return;

                ContextMenuStrip contextStrip = new ContextMenuStrip();
                foreach (Tab tab in Core.TabPages)
                {
                    ToolStripMenuItem item = new ToolStripMenuItem(
                        tab.Text, tab.Image, OnItemMenuClick);
                    item.Tag = tab;
                    contextStrip.Items.Add(item);
                }
                DropDownButton.Menu = contextStrip;
            }

            /// <summary>
            /// Selects the Tab stored in the clicked item's Tag, then scrolls the strip so the tab
            /// shows.
            /// </summary>
            void OnItemMenuClick(object sender, EventArgs e)
            {
                ToolStripMenuItem item = sender as ToolStripMenuItem;
                Tab targetTab = item.Tag as Tab;

                Core.SelectedTab = targetTab;
                EnsureVisible(targetTab);
            }

            /// <summary>
            /// Each child insert or remove rebuilds _orderedControls, so the array matches
            /// Controls.
            /// </summary>
            protected override void OnControlInserted(NWControlEventArgs e)
            {
                base.OnControlInserted(e);

                UpdateClientControls();
            }

            protected override void OnControlRemoved(NWControlEventArgs e)
            {
                base.OnControlRemoved(e);

                UpdateClientControls();
            }

            /// <summary>
            /// Looks up the child for a model Tab through _tabToNWTabMap.
            /// </summary>
            public void EnsureVisible(Tab tab)
            {
                EnsureVisible(_tabToNWTabMap[tab]);
            }

            /// <summary>
            /// r is the scroll rectangle moved into the same coordinates as the tab bounds. A tab
            /// already inside r needs no scrolling.
            /// </summary>
            public void EnsureVisible(NWTab tab)
            {
                if (IsScrollLocked)
                    return;

                Rectangle r = ScrollRectangle;
                r.Offset(-ClientRectangle.Left, -ClientRectangle.Top);

                if (r.Left <= tab.Left && tab.Right <= r.Right)
                    return;

                // A tab wider than the view, or starting left of it, becomes the scroll origin
                // itself. Its index is taken from the model, which matches the child order.
                if (tab.Width > r.Width || tab.Left < r.Left)
                {
                    ScrollTo(((Collection<Tab>)(Root.Model.TabPages)).IndexOf(tab.Model));
                    return;
                }

                // The tab lies past the right edge. Take the first control after _scrollOriginIndex whose left
                // edge is less than one view width from the tab's right edge. With a width of 100,
                // tab.Right 250, _scrollOriginIndex 0 and lefts 0, 60, 120, 180, this stops at index 3.
                int index = _scrollOriginIndex + 1;
                for (; index < Controls.Count; ++index)
                {
                    if (tab.Right - Controls[index].Left < r.Width)
                        break;
                }

                ScrollTo(index);
            }

            /// <summary>
            /// Finds the lowest start index from which the last tab still fits. If _scrollOriginIndex is past it,
            /// scrolls back so no empty space is left after the last tab.
            /// </summary>
            void SelectScrollOrigin()
            {
                // With no children, scrolling resets to the top-left. _scrollOriginIndex is not
                // changed here.
                if (Controls.Count == 0)
                {
                    ScrollPosition = Point.Empty;
                    return;
                }

                Rectangle r = ScrollRectangle;
                r.Offset(-ClientRectangle.Left, -ClientRectangle.Top);

                int last = Controls.Count - 1;
                NWTab tab = Controls[last] as NWTab;

                // A last tab at least as wide as the view keeps last at its own index.
                if (tab.Width < r.Width)
                {
                    while (last > 0)
                    {
                        if (tab.Right - Controls[last - 1].Left > r.Width)
                            break;

                        --last;
                    }
                }

                if (_scrollOriginIndex > last)
                {
                    ScrollTo(last);
                }
            }

            /// <summary>
            /// 指定位置のタブを基準にクライアントコントロールをスクロールします。
            /// </summary>
            void ScrollTo(int index)
            {
                // Asking for the current index returns before the button states are refreshed.
                // While scrolling is locked, the origin stays unchanged.
                if (index == _scrollOriginIndex)
                    return;

                if (IsScrollLocked)
                    return;

                // _scrollOriginIndex is stored before the -1 check, so -1 is recorded while ScrollPosition is left
                // unchanged.
                _scrollOriginIndex = index;

                if (-1 == _scrollOriginIndex)
                    return;

                // The target position is the origin child's own top-left corner.
                Point p = new Point(Controls[_scrollOriginIndex].Left, Controls[_scrollOriginIndex].Top);

                // Coordinates of 2 or less snap to 0. The horizontal template puts the first tab
                // at Padding (2, 2), so scrolling to index 0 also shows the leading padding.
                if (2 >= p.X)
                    p.X = 0;

                if (2 >= p.Y)
                    p.Y = 0;

                ScrollPosition = p;
                UpdateScrollButtonsState();
            }

            /// <summary>
            /// If either direction can still scroll, only the button states are refreshed.
            /// Otherwise all tabs fit, and the origin is reset through the ScrollOriginIndex
            /// property to 0, or to -1 when there are no children.
            /// </summary>
            void UpdateControls()
            {
                if (EnabledScrollUp || EnabledScrollDown)
                {
                    UpdateScrollButtonsState();
                    return;
                }

                int index = Controls.Count > 0 ? 0 : -1;
                ScrollOriginIndex = index;
            }

            void UpdateScrollButtonsState()
            {
                ScrollUpButton.Enabled = EnabledScrollUp;
                ScrollDownButton.Enabled = EnabledScrollDown;
            }

            /// <summary>
            /// A null tab returns null without inserting. The child is inserted before the map
            /// entry is added, so OnControlInserted runs while the map does not yet hold it. A Tab
            /// already marked selected makes its new child selected.
            /// </summary>
            NWTab InitializeComponent(Tab tab, int index)
            {
                if (null == tab)
                    return null;

                NWTab tabComponent = Template.CreateTabInstance(tab) as NWTab;
                if (tab.Selected)
                    tabComponent.Selected = true;

                Controls.Insert(index, tabComponent);
                _tabToNWTabMap.Add(tab, tabComponent);

                return tabComponent;
            }

            void UpdateClientControls()
            {
                // Slot 0 of _orderedControls is left null; the controls occupy slots 1 to Count.
                _orderedControls = new NWControl[Controls.Count + 1];
                Controls.CopyTo(_orderedControls, 1);
            }
        }

        /// <summary>
        /// Host template whose root control is an NWTabControl. CreateInstance is its static
        /// factory.
        /// </summary>
        public class NWTabControlHostTemplate : NWControlHostTemplate
        {
            public NWTabControlHostTemplate(NWControlHost host) : base(host)
            {
            }

            public static INWComponentTemplate CreateInstance(NWControlHost host)
            {
                return new NWTabControlHostTemplate(host);
            }

            protected override NWControlRoot CreateRootControl(NWControlHost host)
            {
                return new NWTabControl(host);
            }
        }

        /// <summary>
        /// Horizontal layout for the tab strip. It places tabs left to right and reserves
        /// non-client space for the scroll and drop-down buttons.
        /// </summary>
        public class NWTabPanelTemplateHorizontal : NWControlTemplate, INWTabPanelTemplate
        {
            /// <summary>
            /// Left 2, top 2, right 0, bottom 2. The top and bottom templates add Padding.Vertical
            /// (4) to the item height to get the strip height.
            /// </summary>
            public static readonly Padding Padding = new Padding(2, 2, 0, 2);
            protected const int ControlSpacing = 2;
            protected const int ScrollButtonWidth = 14;
            protected const int DropDownButtonSize = 14;

            protected NWTabPanelTemplateHorizontal(NWControl control, INWControlDrawer drawer) : base(control, drawer)
            {
            }

            /// <summary>パネルの属するタブコントロールを取得します。</summary>
            protected NWTabControl RootControl
            {
                get { return Control.Root as NWTabControl; }
            }

            /// <summary>パネルの対象コントロールを取得します。</summary>
            protected new NWTabPanel Control
            {
                get { return base.Control as NWTabPanel; }
            }

            /// <summary>
            /// Adds the scroll-left, scroll-right and drop-down buttons to the panel's non-client
            /// controls, in that order.
            /// </summary>
            public override void InitializeComponent()
            {
                base.InitializeComponent();

                //スクロール左ボタンの追加。
                Control.NcControls.Add(new ScrollLeftButton(Host));
                //スクロール右ボタンの追加。
                Control.NcControls.Add(new ScrollRightButton(Host));
                //ドロップダウンボタンの追加。
                Control.NcControls.Add(new DropDownButton(Host));
            }

            public NWControl CreateTabInstance(Tab tab)
            {
                return new NWTab(Host, tab);
            }

            /// <summary>
            /// Places the tabs side by side from Padding.Left, with no gap between them, each at
            /// its measured size. Example: widths 60 and 80 give X 2 and 62, and the next offset is
            /// 142. Layout data that is not TabLayoutData throws.
            /// </summary>
            protected override void PerformLayoutInternal(object layoutData)
            {
                TabLayoutData tabLayoutData = layoutData as TabLayoutData;
                if (null == tabLayoutData)
                    throw new Exception("layout data is null.");

                int offsetX = Padding.Left;

                foreach (NWTab control in Control.Controls)
                {
                    Size size = control.Template.Measure(layoutData);

                    control.Bounds = new Rectangle(offsetX, Padding.Top, size.Width, size.Height);
                    offsetX += size.Width;
                }
            }

            public override void PerformNcLayout(Rectangle newBounds, ref Rectangle clientRect)
            {
                //コントロールが所属しているタブ数が2以上ならば処理。
                // With zero or one tab the scroll and drop-down buttons are hidden with empty
                // bounds.
                if (1 >= Control.Controls.Count)
                {
                    Control.ScrollUpButton.Bounds = Rectangle.Empty;
                    Control.ScrollDownButton.Bounds = Rectangle.Empty;
                    Control.DropDownButton.Bounds = Rectangle.Empty;
                    return;
                }

                //所属しているコントロールの内の最後のコントロール。
                NWTab control = Control.Controls[Control.Controls.Count - 1] as NWTab;
                // Example: width 200 gives offsetX 200-18=182 and maxWidth 14. If the last tab
                // overflows, clientRect becomes X 16, width 182-32=150. The scroll buttons then
                // land at 2..16 and 168..182, and the drop-down button at 184..198.
                int offsetX = newBounds.Width - (ControlSpacing + ScrollButtonWidth + ControlSpacing);

                int maxWidth;

                if (offsetX > 0)
                {
                    maxWidth = Math.Min(ScrollButtonWidth, offsetX);
                }
                else
                {
                    // With a width of 18 or less there is no room for buttons. On overflow,
                    // clientRect.Width is then set to offsetX, which is zero or negative.
                    maxWidth = 0;
                }

                if (newBounds.Right < control.Right)
                {
                    if (0 < maxWidth)
                    {
                        clientRect.X = maxWidth + ControlSpacing;
                        clientRect.Width = offsetX - (maxWidth + ControlSpacing) * 2;
                    }
                    else
                    {
                        clientRect.Width = offsetX;
                    }
                }

                //スクロールボタンの初期化。
                InitializeNcButton(clientRect);

                //ドロップダウンボタンの初期化。
                InitializeNcButtonBottom(newBounds);
            }

            /// <summary>
            /// A client Left of 0 means no scroll space was reserved, so both scroll buttons get
            /// empty bounds. Both buttons are as tall as the client rectangle minus
            /// Padding.Vertical.
            /// </summary>
            void InitializeNcButton(Rectangle baseRect)
            {
                if (baseRect.Left == 0)
                {
                    Control.ScrollUpButton.Bounds = Rectangle.Empty;
                    Control.ScrollDownButton.Bounds = Rectangle.Empty;

                    return;
                }

                //スクロール左ボタンの初期化。
                Rectangle r = Rectangle.Empty;
                r.X = Padding.Left;
                r.Y = Padding.Top;
                r.Width = ScrollButtonWidth;
                r.Height = baseRect.Height - Padding.Vertical;

                Control.ScrollUpButton.Bounds = r;

                //スクロール右ボタンの初期化。
                Rectangle r2 = Rectangle.Empty;
                // The right button never starts left of the left button's right edge, even when
                // the client width shrinks to nothing.
                r2.X = Math.Max(baseRect.Right + ControlSpacing, r.Right);
                r2.Y = Padding.Top;
                r2.Width = ScrollButtonWidth;
                r2.Height = baseRect.Height - Padding.Vertical;

                Control.ScrollDownButton.Bounds = r2;
            }

            /// <summary>
            /// Hidden when ShowDropDownButton is off or there is at most one tab. Otherwise it sits
            /// at the right edge, centred vertically: a height of 24 gives Y (24-14)/2 = 5.
            /// </summary>
            void InitializeNcButtonBottom(Rectangle baseRect)
            {
                if (!RootControl.ShowDropDownButton || 1 >= Control.Controls.Count)
                {
                    Control.DropDownButton.Bounds = Rectangle.Empty;
                    return;
                }

                Rectangle r = Rectangle.Empty;
                r.X = baseRect.Width - ScrollButtonWidth - ControlSpacing;
                r.Y = (baseRect.Height - DropDownButtonSize) / 2;
                r.Width = DropDownButtonSize;
                r.Height = DropDownButtonSize;

                Control.DropDownButton.Bounds = r;
            }
        }

        /// <summary>
        /// Template that puts the tab strip above the page panel. Wrong layout data or a
        /// non-NWTabControl makes it return without changing bounds.
        /// </summary>
        public class NWTabControlTemplateTop : NWTabControlTemplate
        {
            public NWTabControlTemplateTop(NWControl control) : base(control)
            {
            }

            public static INWControlTemplate CreateInstance(NWControl control)
            {
                return new NWTabControlTemplateTop(control);
            }

            protected override void PerformLayoutInternal(object layoutData)
            {
                TabLayoutData tabLayoutData = layoutData as TabLayoutData;
                if (null == tabLayoutData)
                    return;

                NWTabControl tabControl = Control as NWTabControl;
                if (null == tabControl)
                    return;

                // The owner's padding is taken off first, so both panels fit inside it. Example:
                // with r (0,0,300,200) and ItemSize.Height 20, the strip is (0,0,300,24) and the
                // page starts at Y 25 with height 175.
                Rectangle r = tabControl.ClientRectangle;

                //親コントロール上にあるパネルのサイズに合わせる。
                r.X += (tabControl.Owner.Padding.Left);
                r.Y += (tabControl.Owner.Padding.Top);
                r.Width -= (tabControl.Owner.Padding.Horizontal);
                r.Height -= (tabControl.Owner.Padding.Vertical);

                Rectangle tabRect = Rectangle.Empty;
                tabRect.X = r.Left;
                tabRect.Y = r.Top;
                tabRect.Width = r.Width;
                tabRect.Height = tabLayoutData.ItemSize.Height + NWTabPanelTemplateHorizontal.Padding.Vertical;

                Rectangle pageRect = Rectangle.Empty;
                pageRect.X = r.Left;
                pageRect.Y = tabRect.Bottom + 1;
                pageRect.Width = r.Width;
                pageRect.Height = r.Bottom - pageRect.Top;

                TabPanel.Bounds = tabRect;
                TabPagePanel.Bounds = pageRect;
            }
        }

        /// <summary>
        /// Template that puts the page panel above the tab strip. It uses the same padding and
        /// strip height as the top template.
        /// </summary>
        public class NWTabControlTemplateBottom : NWTabControlTemplate
        {
            public NWTabControlTemplateBottom(NWControl control) : base(control)
            {
            }

            public static INWControlTemplate CreateInstance(NWControl control)
            {
                return new NWTabControlTemplateBottom(control);
            }

            protected override void PerformLayoutInternal(object layoutData)
            {
                TabLayoutData tabLayoutData = layoutData as TabLayoutData;
                if (null == tabLayoutData)
                    return;

                NWTabControl tabControl = Control as NWTabControl;
                if (null == tabControl)
                    return;

                // Example: with r (0,0,300,200) and ItemSize.Height 20, the page height is
                // 200-20-4=176. The strip starts at Y 177 and is 24 high.
                Rectangle r = tabControl.ClientRectangle;

                //親コントロール上にあるパネルのサイズに合わせる。
                r.X += (tabControl.Owner.Padding.Left);
                r.Y += (tabControl.Owner.Padding.Top);
                r.Width -= (tabControl.Owner.Padding.Horizontal);
                r.Height -= (tabControl.Owner.Padding.Vertical);

                Rectangle pageRect = Rectangle.Empty;
                pageRect.X = r.Left;
                pageRect.Y = r.Top;
                pageRect.Width = r.Width;
                pageRect.Height = r.Height - tabLayoutData.ItemSize.Height - NWTabPanelTemplateHorizontal.Padding.Vertical;

                Rectangle tabRect = Rectangle.Empty;
                tabRect.X = r.Left;
                tabRect.Y = pageRect.Bottom + 1;
                tabRect.Width = r.Width;
                tabRect.Height = tabLayoutData.ItemSize.Height + NWTabPanelTemplateHorizontal.Padding.Vertical;

                TabPanel.Bounds = tabRect;
                TabPagePanel.Bounds = pageRect;
            }
        }

        public partial class NWTabControlTemplateHorizontalMinimized : NWTabControlTemplate
        {
            public NWTabControlTemplateHorizontalMinimized(NWControl control) : base(control)
            {
            }

            /// <summary>
            /// Static factory that returns a new instance bound to the given control.
            /// </summary>
            public static INWControlTemplate CreateInstance(NWControl control)
            {
                return new NWTabControlTemplateHorizontalMinimized(control);
            }
        }
    }
}
