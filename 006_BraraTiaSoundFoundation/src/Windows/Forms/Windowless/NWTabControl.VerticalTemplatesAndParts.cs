/*
 * Nested types of the partial NWTabControl that lay out and draw a tab strip running down the left
 * or right edge, plus minimized variants that show only the strip. The left, right and minimized
 * control templates inset the control's client area by the owner's padding and split it into a tab
 * panel, sized from the tab item height and the panel template's padding, and a page panel that
 * takes the rest or gets empty bounds. The vertical panel template stacks NWTab children top to
 * bottom and, during non-client layout, reserves room for scroll and drop-down buttons when the
 * tabs overflow. NWTab mirrors a Tab model by subscribing to its events on initialization and
 * detaching them on uninitialization, and it writes selection and removal back to the root's
 * model. The drawers cache GDI brushes, pens and fonts and rebuild them whenever the draw
 * components are updated.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using BraraTia.SoundFoundation.Windows.Forms.Windowless;
using System.Collections.Generic;

namespace BraraTia.SoundFoundation.Windows.Forms.Windowless
{
    public partial class NWTabControl : NWControlRoot
    {
        #region inner classes

        /// <summary>
        /// A control template class for NWTabControlLeft.
        /// </summary>
        public class NWTabControlTemplateLeft : NWTabControlTemplate
        {
            #region constructor

            public NWTabControlTemplateLeft(NWControl control) : base(control) { }

            #endregion constructor

            /// <summary>
            /// Factory that returns a new left template bound to the given control, with the same
            /// shape as the other template factories here.
            /// </summary>
            public static INWControlTemplate CreateInstance(NWControl control)
            {
                return new NWTabControlTemplateLeft(control);
            }

            /// <summary>
            /// Places the tab strip at the left edge of the padded client area and the page panel
            /// to its right, one pixel apart. Example: a client area of 0,0,400x300 with zero owner
            /// padding and ItemSize.Height 20 gives a strip width of 20 + 2 + 2 = 24 (X 0 to 24),
            /// then the page at X 25 with width 400 - 25 = 375.
            /// </summary>
            protected override void PerformLayoutInternal(object layoutData)
            {
                // Returns quietly when the layout data is not TabLayoutData or the control is not
                // an NWTabControl, so both panels keep their previous bounds.
                var layout = layoutData as TabLayoutData;
                if (layout == null) return;

                var control = this.Control as NWTabControl;
                if (control == null) return;

                // Insets the client rectangle by the owner's padding; Horizontal and Vertical are
                // the sums of the opposite sides, which is why width and height lose both.
                var clientRect = control.ClientRectangle;
                clientRect.X += control.Owner.Padding.Left;
                clientRect.Y += control.Owner.Padding.Top;
                clientRect.Width -= control.Owner.Padding.Horizontal;
                clientRect.Height -= control.Owner.Padding.Vertical;

                var panelRect = Rectangle.Empty;
                panelRect.X = clientRect.Left;
                panelRect.Y = clientRect.Top;
                // The strip width comes from the item height plus the vertical panel template's
                // left and right padding, 4 in total; no item width is used.
                panelRect.Width = layout.ItemSize.Height + NWTabPanelTemplateVertical.Padding.Horizontal; // paddings are equal
                panelRect.Height = clientRect.Height;

                var pageRect = Rectangle.Empty;
                // The +1 leaves a one-pixel column between the strip and the pages, and because
                // the page width runs to the client's right edge, the page absorbs that gap.
                pageRect.X = panelRect.Right + 1;
                pageRect.Y = clientRect.Top;
                pageRect.Width = clientRect.Right - pageRect.Left;
                pageRect.Height = clientRect.Height;

                this.TabPanel.Bounds = panelRect;
                this.TabPagePanel.Bounds = pageRect;
            }
        }


        /// <summary>
        /// A control template class for NWTabControlRight.
        /// </summary>
        public class NWTabControlTemplateRight : NWTabControlTemplate
        {
            #region constructor

            public NWTabControlTemplateRight(NWControl control) : base(control) { }

            #endregion constructor

            public static INWControlTemplate CreateInstance(NWControl control)
            {
                return new NWTabControlTemplateRight(control);
            }

            /// <summary>
            /// Mirror of the left layout: the page panel is placed first at the left, and the strip
            /// follows it. Example: client width 400 and item height 20 give a page width of 400 -
            /// 20 - 4 = 376, then a strip at X 377 that is 24 wide.
            /// </summary>
            protected override void PerformLayoutInternal(object layoutData)
            {
                var layout = layoutData as TabLayoutData;
                if (layout == null) return;

                var control = this.Control as NWTabControl;
                if (control == null) return;

                var clientRect = control.ClientRectangle;
                clientRect.X += control.Owner.Padding.Left;
                clientRect.Y += control.Owner.Padding.Top;
                clientRect.Width -= control.Owner.Padding.Horizontal;
                clientRect.Height -= control.Owner.Padding.Vertical;

                var pageRect = Rectangle.Empty;
                pageRect.X = clientRect.Left;
                pageRect.Y = clientRect.Top;
                // The page gets what is left after the strip width, which is computed exactly as
                // it is for panelRect below.
                pageRect.Width = clientRect.Width - layout.ItemSize.Height - NWTabPanelTemplateVertical.Padding.Horizontal; // paddings are equal
                pageRect.Height = clientRect.Height;

                var panelRect = Rectangle.Empty;
                panelRect.X = pageRect.Right + 1;
                panelRect.Y = clientRect.Top;
                panelRect.Width = layout.ItemSize.Height + NWTabPanelTemplateVertical.Padding.Horizontal; // paddings are equal
                panelRect.Height = clientRect.Height;

                this.TabPanel.Bounds = panelRect;
                this.TabPagePanel.Bounds = pageRect;
            }
        }


        /// <summary>
        /// A panel template class for NWTabControl(Left|Right).
        /// </summary>
        public class NWTabPanelTemplateVertical : NWControlTemplate, INWTabPanelTemplate
        {
            #region constructor

            /// <summary>
            /// Protected, so only this class or a derived one can construct the vertical panel
            /// template.
            /// </summary>
            protected NWTabPanelTemplateVertical(NWControl control, INWControlDrawer drawer) : base(control, drawer) { }

            #endregion constructor

            #region proterties

            /// <summary>
            /// The tab control at the root of this panel's tree, or null if the root is another
            /// type; LayoutDropDownButton reads ShowDropDownButton through it.
            /// </summary>
            protected NWTabControl RootControl { get { return base.Control.Root as NWTabControl; } }

            /// <summary>
            /// Hides the base Control property with a view typed as NWTabPanel; it is null if the
            /// bound control is not an NWTabPanel.
            /// </summary>
            protected NWTabPanel Control
            {
                get
                {
                    return base.Control as NWTabPanel;
                }
            }

            #endregion proterties

            #region public methods

            /// <summary>
            /// After base initialization, adds the up, down and drop-down buttons as non-client
            /// controls. PerformNcLayout later sizes them through the panel's ScrollUpButton,
            /// ScrollDownButton and DropDownButton properties.
            /// </summary>
            public override void InitializeComponent()
            {
                base.InitializeComponent();

                this.Control.NcControls.Add(new ScrollUpButton(Host));
                this.Control.NcControls.Add(new ScrollDownButton(Host));
                this.Control.NcControls.Add(new DropDownButton(Host));
            }

            /// <summary>
            /// Builds the NWTab view for one Tab model on this panel's host.
            /// </summary>
            public NWControl CreateTabInstance(Tab tab)
            {
                return new NWTab(this.Host, tab);
            }

            /// <summary>
            /// Stacks the tabs downward from Padding.Top, each at its measured size and indented by
            /// Padding.Left. Every child must be an NWTab, because the foreach casts each one.
            /// Example: three tabs that measure 80x20 land at Y 2, 22 and 42, all at X 2.
            /// </summary>
            protected override void PerformLayoutInternal(object layoutData)
            {
                var layout = layoutData as TabLayoutData;
                // Unlike the control templates above, which return quietly, this throws when the
                // layout data is missing or of another type.
                if (layout == null) throw new Exception("layout data is null.");

                int top = Padding.Top;
                foreach (NWTab child in this.Control.Controls)
                {
                    Size size = child.Template.Measure(layoutData);
                    child.Bounds = new Rectangle(
                        Padding.Left,
                        top,
                        size.Width,
                        size.Height);
                    top += size.Height;
                }
            }

            /// <summary>
            /// Shared padding of 2 on the left, top and right and 0 at the bottom. The tab control
            /// templates use its Horizontal sum of 4 to size the strip, and the scroll buttons are
            /// inset by it.
            /// </summary>
            public static readonly Padding Padding = new Padding(ControlSpacing, ControlSpacing, ControlSpacing, 0);
            protected const int ControlSpacing = 2;
            /// <summary>
            /// Height of each scroll button. Together with ControlSpacing, it sets how much client
            /// height each scroll button takes.
            /// </summary>
            protected const int ScrollButtonHeight = 14;
            /// <summary>
            /// Side length of the square drop-down button, which is also part of the fixed height
            /// reserved at the bottom of the client area.
            /// </summary>
            protected const int DropDownButtonSize = 14;

            /// <summary>
            /// Shrinks clientRect for the non-client buttons and then places them. Example with
            /// several tabs, newBounds height 200 and the last tab ending below 200: clientRect
            /// becomes Y 16 with height 200 - 32 = 168, the drop-down reservation of 2 * 2 + 14 =
            /// 18 cuts it to 150, and the down button lands at Y max(16 + 150 + 2, 16) = 168.
            /// </summary>
            public override void PerformNcLayout(System.Drawing.Rectangle newBounds, ref System.Drawing.Rectangle clientRect)
            {
                // With zero or one tab, clientRect is left untouched and the scroll and drop-down
                // buttons are hidden with empty bounds.
                if (this.Control.Controls.Count > 1)
                {
                    // Read with an as-cast, so the last child is expected to be an NWTab for the
                    // Bottom comparison below.
                    NWTab lastTab = this.Control.Controls[Control.Controls.Count - 1] as NWTab;

                    // Scroll space is reserved only when the last tab's bottom lies past the new
                    // bounds; if the tabs fit, clientRect keeps its incoming Y.
                    if (newBounds.Bottom < lastTab.Bottom)
                    {
                        // Reserves one button height plus spacing at the top and the same amount
                        // at the bottom. Y is set outright rather than offset from its incoming
                        // value.
                        clientRect.Y = ScrollButtonHeight + ControlSpacing;
                        clientRect.Height = newBounds.Height - (ScrollButtonHeight + ControlSpacing) * 2;
                    }
                }
                else
                {
                    this.Control.ScrollUpButton.Bounds = Rectangle.Empty;
                    this.Control.ScrollDownButton.Bounds = Rectangle.Empty;
                    this.Control.DropDownButton.Bounds = Rectangle.Empty;

                    return;
                }

                // height

                clientRect.Height -= ControlSpacing * 2 + DropDownButtonSize;

                // The height cut just above runs whether or not scrolling is needed, so 18 pixels
                // always stay reserved at the bottom, even when LayoutDropDownButton then hides
                // the button. The scroll buttons are laid out against the reduced client
                // rectangle, and the drop-down button against the full new bounds.
                this.LayoutScrollButtons(clientRect);
                this.LayoutDropDownButton(newBounds);
            }

            /// <summary>
            /// Puts the up button at the top padding and the down button just below the client
            /// area, both as wide as clientRect minus the 4 pixels of horizontal padding.
            /// </summary>
            private void LayoutScrollButtons(Rectangle clientRect)
            {
                // A client top of 0 is treated as meaning no scroll space was reserved, so both
                // scroll buttons get empty bounds.
                if (clientRect.Top == 0)
                {
                    this.Control.ScrollUpButton.Bounds = Rectangle.Empty;
                    this.Control.ScrollDownButton.Bounds = Rectangle.Empty;

                    return;
                }

                var upButton = Rectangle.Empty;
                upButton.X = Padding.Left;
                upButton.Y = Padding.Top;
                upButton.Width = clientRect.Width - Padding.Horizontal;
                upButton.Height = ScrollButtonHeight;
                this.Control.ScrollUpButton.Bounds = upButton;

                var downButton = Rectangle.Empty;
                downButton.X = Padding.Left;
                // Math.Max keeps the down button from rising above the up button's bottom when the
                // client area is very short or has a negative height.
                downButton.Y = Math.Max(clientRect.Bottom + ControlSpacing, upButton.Bottom);
                downButton.Width = clientRect.Width - Padding.Horizontal;
                downButton.Height = ScrollButtonHeight;
                this.Control.ScrollDownButton.Bounds = downButton;
            }

            /// <summary>
            /// Centres a 14x14 button horizontally near the bottom, in the panel's local
            /// coordinates. Example: bounds of 30x200 give X (30 - 14) / 2 = 8 and Y 200 - 14 - 2 =
            /// 184.
            /// </summary>
            private void LayoutDropDownButton(Rectangle newBounds)
            {
                // Hidden when the root turns it off or when there is at most one tab. RootControl
                // is used without a null check, so the panel must sit under an NWTabControl.
                if (!RootControl.ShowDropDownButton || this.Control.Controls.Count <= 1)
                {
                    this.Control.DropDownButton.Bounds = Rectangle.Empty;

                    return;
                }

                var rect = Rectangle.Empty;
                rect.X = (newBounds.Width - DropDownButtonSize) / 2;
                rect.Y = newBounds.Height - DropDownButtonSize - ControlSpacing;
                rect.Width = DropDownButtonSize;
                rect.Height = DropDownButtonSize;
                this.Control.DropDownButton.Bounds = rect;
            }

            #endregion public methods
        }


        /// <summary>
        /// A control template class for NWTab.
        /// </summary>
        public class NWTab : NWControl
        {
            /// <summary>
            /// Name under which CloseButton looks for the close button among this tab's children;
            /// CloseButton returns null if the control it finds is not an NWTabButton.
            /// </summary>
            public const string CloseButtonName = "CloseButton";

            /// <summary>
            /// Raised by CloseButton_Click before the tab is removed from the model.
            /// </summary>
            public event EventHandler CloseButtonClick = null;

            private Tab tab = null;


            public NWTab(NWControlHost host, Tab model) : base(host) { tab = model; }


            public Tab Model { get { return tab; } }

            public Image Image { get { return tab.Image; } }

            public NWTabButton CloseButton
            {
                get
                {
                    return this.Controls[CloseButtonName] as NWTabButton;
                }
            }

            private NWTabControl Root { get { return base.Root as NWTabControl; } }

            /// <summary>
            /// Subscribes after base initialization, so the close button child must already exist
            /// at that point. OnUninitialize removes these same five handlers.
            /// </summary>
            protected override void OnInitialized(EventArgs e)
            {
                base.OnInitialized(e);

                this.CloseButton.Click += CloseButton_Click;

                this.tab.PageChanged += tab_PageChanged;
                this.tab.SelectedChanged += tab_SelectedChanged;
                this.tab.Page.ImageChanged += tab_Image_ImageChanged;
                this.tab.Page.TextChanged += tab_Image_TextChanged;
            }

            protected override void OnUninitialize(EventArgs e)
            {
                base.OnUninitialize(e);

                this.CloseButton.Click -= CloseButton_Click;

                this.tab.PageChanged -= tab_PageChanged;
                this.tab.SelectedChanged -= tab_SelectedChanged;
                this.tab.Page.ImageChanged -= tab_Image_ImageChanged;
                this.tab.Page.TextChanged -= tab_Image_TextChanged;
            }

            /// <summary>
            /// A left click makes this tab the model's selected tab and then selects its page; a
            /// middle click removes this tab's model from the tab pages. Other buttons get only the
            /// base behaviour.
            /// </summary>
            protected override void OnMouseDown(MouseEventArgs e)
            {
                base.OnMouseDown(e);

                switch (e.Button)
                {
                    case MouseButtons.Left:
                        this.Root.Model.SelectedTab = this.tab;
                        this.tab.Page.Select();
                        break;

                    case MouseButtons.Middle:
                        // Middle-click removal goes straight to the model and does not raise
                        // CloseButtonClick, unlike the close button path.
                        this.Root.Model.TabPages.Remove(this.Model);
                        break;
                }
            }

            #region event handlers

            /// <summary>
            /// Listeners run before the removal, so they still find the tab in the model.
            /// </summary>
            void CloseButton_Click(object sender, EventArgs e)
            {
                if (this.CloseButtonClick != null) this.CloseButtonClick(this, new EventArgs());

                this.Root.Model.TabPages.Remove(this.tab);
            }

            /// <summary>
            /// A page swap, an image change or a text change can alter the tab's measured size, so
            /// each of these handlers asks the parent panel to lay out again.
            /// </summary>
            void tab_PageChanged(object sender, EventArgs e)
            {
                this.Parent.PerformLayout();
            }

            /// <summary>
            /// Copies the model's selection into this control's Selected flag. NWTabButton.Visible
            /// checks that flag on its parent, so tab buttons show only on the selected tab.
            /// </summary>
            void tab_SelectedChanged(object sender, EventArgs e)
            {
                this.Selected = this.tab.Selected;
            }

            void tab_Image_ImageChanged(object sender, EventArgs e)
            {
                this.Parent.PerformLayout();
            }

            void tab_Image_TextChanged(object sender, EventArgs e)
            {
                this.Parent.PerformLayout();
            }

            #endregion event handlers


            /// <summary>
            /// Each read returns a new NWTabTemplateTop bound to this tab.
            /// </summary>
            protected override INWControlTemplate DefaultTemplate
            {
                get
                {
                    return new NWTabTemplateTop(this);
                }
            }
        }


        /// <summary>
        /// A control class for the page panel of the NWTabControl.
        /// </summary>
        public class NWTabPagePanel : NWControl
        {
            /// <summary>
            /// Passed to the base constructor as this panel's name.
            /// </summary>
            public const string ControlName = "TabPagePanel";

            #region constructors

            public NWTabPagePanel(NWControlHost host) : base(host, ControlName) { }

            #endregion
        }


        public class NWTabControlTemplateVerticalMinimized : NWTabControlTemplate
        {
            #region constructor

            public NWTabControlTemplateVerticalMinimized(NWControl control) : base(control) { }

            #endregion constructor

            public static INWControlTemplate CreateInstance(NWControl control)
            {
                return new NWTabControlTemplateVerticalMinimized(control);
            }

            /// <summary>
            /// Uses the same strip as the left template, but the page panel gets empty bounds and
            /// the control's minimum width is set to the strip width. Example: an item height of 20
            /// gives a minimum size of 24x0.
            /// </summary>
            protected override void PerformLayoutInternal(object layoutData)
            {
                var layout = layoutData as TabLayoutData;
                if (layout == null) return;

                var control = this.Control as NWTabControl;
                if (control == null) return;

                var clientRect = control.ClientRectangle;
                clientRect.X += control.Owner.Padding.Left;
                clientRect.Y += control.Owner.Padding.Top;
                clientRect.Width -= control.Owner.Padding.Horizontal;
                clientRect.Height -= control.Owner.Padding.Vertical;

                var panelRect = Rectangle.Empty;
                panelRect.X = clientRect.Left;
                panelRect.Y = clientRect.Top;
                panelRect.Width = layout.ItemSize.Height + NWTabPanelTemplateVertical.Padding.Horizontal; // paddings are equal
                panelRect.Height = clientRect.Height;

                this.TabPanel.Bounds = panelRect;
                this.TabPagePanel.Bounds = Rectangle.Empty;
                this.Control.MinimumSize = new Size(panelRect.Width, 0);
            }
        }


        public partial class NWTabControlTemplateHorizontalMinimized : NWTabControlTemplate
        {
            /// <summary>
            /// Horizontal counterpart: the strip spans the full padded width at the top, its height
            /// is the item height plus the horizontal panel template's vertical padding, and the
            /// minimum height is set to that value.
            /// </summary>
            protected override void PerformLayoutInternal(object layoutData)
            {
                var layout = layoutData as TabLayoutData;
                if (layout == null) return;

                var control = this.Control as NWTabControl;
                if (control == null) return;

                var clientRect = control.ClientRectangle;
                clientRect.X += control.Owner.Padding.Left;
                clientRect.Y += control.Owner.Padding.Top;
                clientRect.Width -= control.Owner.Padding.Horizontal;
                clientRect.Height -= control.Owner.Padding.Vertical;

                var panelRect = Rectangle.Empty;
                panelRect.X = clientRect.Left;
                panelRect.Y = clientRect.Top;
                panelRect.Width = clientRect.Width;
                panelRect.Height = layout.ItemSize.Height + NWTabPanelTemplateHorizontal.Padding.Vertical; // paddings are equal

                this.TabPanel.Bounds = panelRect;
                this.TabPagePanel.Bounds = Rectangle.Empty;
                this.Control.MinimumSize = new Size(0, panelRect.Height);
            }
        }


        /// <summary>
        /// A base control template class for a tab button in a tab panel.
        /// </summary>
        public class NWTabButton : NWButton
        {
            public NWTabButton(NWControlHost host) : base(host) { }

            public NWTabButton(NWControlHost host, string name) : base(host, name) { }

            /// <summary>
            /// A tab button reports visible only while it has a parent and that parent is selected;
            /// otherwise the base value is never consulted. Only the getter is overridden, so
            /// setting still goes to the base.
            /// </summary>
            public override bool Visible
            {
                get
                {
                    if (this.Parent == null)
                        return false;
                    else if (!this.Parent.Selected)
                        return false;
                    else
                        return base.Visible;
                }
            }

            protected override INWControlTemplate DefaultTemplate
            {
                get
                {
                    return new NWTabButtonTemplate(this);
                }
            }
        }


        /// <summary>
        /// A base control class for a scroll button in a tab panel.
        /// </summary>
        public class ScrollButton : NWNCButton
        {

            #region constructor

            public ScrollButton(NWControlHost host, string name) : base(host, name) { }

            #endregion constructor

            /// <summary>
            /// All four scroll button kinds share this template, and each read creates a new
            /// instance.
            /// </summary>
            protected override INWControlTemplate DefaultTemplate
            {
                get
                {
                    return new NWTabScrollButtonTemplate(this);
                }
            }
        }


        /// <summary>
        /// A control class for a scroll-right button in a tab panel.
        /// </summary>
        public class ScrollRightButton : ScrollButton
        {
            /// <summary>
            /// Uses the same name as ScrollDownButton.ControlName.
            /// </summary>
            public const string ControlName = "ScrollDownButton";

            #region constructor

            public ScrollRightButton(NWControlHost host) : base(host, ControlName) { }

            #endregion constructor
        }


        /// <summary>
        /// A control class for a scroll-left button in a tab panel.
        /// </summary>
        public class ScrollLeftButton : ScrollButton
        {
            /// <summary>
            /// Uses the same name as ScrollUpButton.ControlName.
            /// </summary>
            public const string ControlName = "ScrollUpButton";

            #region constructor

            public ScrollLeftButton(NWControlHost host) : base(host, ControlName) { }

            #endregion constructor
        }


        /// <summary>
        /// A control class for a scroll-down button in a tab panel.
        /// </summary>
        public class ScrollDownButton : ScrollButton
        {
            public const string ControlName = "ScrollDownButton";

            #region constructor

            public ScrollDownButton(NWControlHost host) : base(host, ControlName) { }

            #endregion constructor

        }


        /// <summary>
        /// A control class for a scroll-up button in a tab panel.
        /// </summary>
        public class ScrollUpButton : ScrollButton
        {
            public const string ControlName = "ScrollUpButton";

            #region constructor

            public ScrollUpButton(NWControlHost host) : base(host, ControlName) { }

            #endregion constructor
        }


        /// <summary>
        /// A control drawer class for NWTabPanelTemplate
        /// </summary>
        public class NWTabPanelDrawer : NWControlDrawer
        {
            #region properties

            /// <summary>
            /// Gives subclasses that override DrawEdge access to the border pen, which is null
            /// until the GDI resources are first created.
            /// </summary>
            protected Pen EdgePen { get { return pen; } }

            #endregion properties

            #region fields

            private Brush borderBrush = null;
            private Pen pen = null;

            #endregion fields

            #region override methods

            /// <summary>
            /// Skips any other draw info type and invisible controls before drawing.
            /// </summary>
            protected override void OnDraw(Graphics g, NWControlDrawInfo drawInfo)
            {
                if (drawInfo is NWTabPanelDrawInfo == false) return;
                if (drawInfo.Control.Visible == false) return;

                this.DrawControl(
                    g,
                    drawInfo as NWTabPanelDrawInfo);
            }

            /// <summary>
            /// Rebuilds the brush and pen on every draw-component update, disposing the old ones
            /// first.
            /// </summary>
            protected override void OnUpdateDrawComponent(NWControl control)
            {
                base.OnUpdateDrawComponent(control);

                this.ReleaseGdiResources();
                this.CreateGdiResources();
            }

            #endregion override methods

            #region protected methods

            /// <summary>
            /// Hook for subclasses; on its own the panel gets only its fill.
            /// </summary>
            protected virtual void DrawEdge(Graphics g, Rectangle borderRect)
            {
                // Do nothing.
            }

            /// <summary>
            /// Disposes without clearing the fields. Both callers here call CreateGdiResources
            /// straight afterwards, which replaces the fields.
            /// </summary>
            private void ReleaseGdiResources()
            {
                if (this.borderBrush != null) this.borderBrush.Dispose();
                if (this.pen != null) this.pen.Dispose();
            }

            /// <summary>
            /// The fill colour is the theme border colour blended toward white twice, with factors
            /// 64 and then 96. The pen uses the plain theme border colour.
            /// </summary>
            private void CreateGdiResources()
            {
                // area

                this.borderBrush = new SolidBrush(NWColor.Blend(
                    NWColor.Blend(
                        NWColor.ThemeBorder,
                        Color.White,
                        64),
                    Color.White,
                    96));

                // border

                this.pen = new Pen(NWColor.ThemeBorder);
            }

            #endregion protected methods

            #region private methods

            /// <summary>
            /// Draws nothing when the panel has no tabs. If no update has created the resources
            /// yet, they are created here. The border rectangle is filled before the edge hook
            /// runs, so any edge is drawn on top of the fill.
            /// </summary>
            private void DrawControl(Graphics g, NWTabPanelDrawInfo drawInfo)
            {
                if (drawInfo.Control.Controls.Count == 0) return;

                if (this.pen == null || this.borderBrush == null)
                {
                    this.ReleaseGdiResources();
                    this.CreateGdiResources();
                }

                g.FillRectangle(this.borderBrush, drawInfo.BorderRect);
                this.DrawEdge(g, drawInfo.BorderRect);
            }

            #endregion private methods
        }


        /// <summary>
        /// A control drawer class for NWTabTemplate.
        /// </summary>
        public abstract partial class NWTabDrawer : NWControlDrawer
        {
            protected const int CornerDefaultSize = 4;
            private GraphicsPath graphicsPath = null;
            private Brush unselectedBrush = null;
            private Brush selectedBrush = null;
            private Brush textBrush = null;
            private Font textFont = null;

            #region override methods

            /// <summary>
            /// Skips non-tab draw info and invisible controls, then hands off to DrawTab.
            /// </summary>
            protected override void OnDraw(Graphics g, NWControlDrawInfo drawInfo)
            {
                if (drawInfo is NWTabDrawInfo == false) return;
                if (drawInfo.Control.Visible == false) return;

                this.DrawTab(
                    g,
                    drawInfo as NWTabDrawInfo);
            }

            /// <summary>
            /// Returns early on null; otherwise disposes the four cached brushes and font and
            /// builds new ones. CreateBrush and CreateSelectedBrush receive the control's absolute
            /// bounds together with a base colour.
            /// </summary>
            protected override void OnUpdateDrawComponent(NWControl control)
            {
                if (control == null) return;

                if (this.unselectedBrush != null) this.unselectedBrush.Dispose();
                if (this.selectedBrush != null) this.selectedBrush.Dispose();
                if (this.textBrush != null) this.textBrush.Dispose();
                if (this.textFont != null) this.textFont.Dispose();

                var rect = control.AbsoluteBounds;

                // area

                this.unselectedBrush = this.CreateBrush(rect, SystemColors.Control);
                // The selected fill starts from the theme border colour blended toward white by
                // 96, and the derived drawer turns it into a brush.
                this.selectedBrush = this.CreateSelectedBrush(
                    rect,
                    NWColor.Blend(
                        NWColor.ThemeBorder,
                        Color.White,
                        96));
                // The text colour follows the host owner's ForeColor, and the font is a bold copy
                // of the owner's font; both are captured at update time.
                this.textBrush = new SolidBrush(control.Host.Owner.ForeColor);
                this.textFont = new Font(
                    control.Host.Owner.Font,
                    FontStyle.Bold);
            }

            #endregion override methods

            #region protected methods

            /// <summary>
            /// Derived drawers supply the outline shape of a tab.
            /// </summary>
            protected abstract GraphicsPath CreateBackgroundPath(NWTabDrawInfo drawInfo);

            /// <summary>
            /// Derived drawers build the selected-tab fill for the given bounds and base colour.
            /// </summary>
            protected abstract Brush CreateSelectedBrush(Rectangle rect, Color color);

            #endregion protected methods
        }


        #endregion inner classes
    }
}
