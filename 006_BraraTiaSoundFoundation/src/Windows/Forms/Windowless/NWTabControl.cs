/*
 * A windowless tab control built from two named children: a tab strip ("TabPanel") and a page area
 * ("TabPagePanel"). Tabs and the selection live in a Core model. Layout and the model's
 * SelectedTabChanging handler both size the selected tab's page to the page area's absolute
 * bounds. Pressing the left button on a tab and moving past the system drag size starts a
 * drag-drop carrying the tab's model, with tab-strip scrolling suspended during the drag.
 * Drag-over then reorders pages live through the model, while SuspendLayout/ResumeLayout also
 * pause and resume the model's events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace BraraTia.SoundFoundation.Windows.Forms.Windowless
{
    public partial class NWTabControl : NWControlRoot
    {
        /// <summary>
        /// Tabs and selection for this control; the Model setter points it at this control's host
        /// and subscribes to its SelectedTabChanging.
        /// </summary>
        private NWTabControl.Core _model;
        /// <summary>
        /// One tooltip attached to the Owner window, not to each tab, so it holds the text of
        /// whichever tab the mouse is over.
        /// </summary>
        private ToolTip _toolTip;
        /// <summary>
        /// Within this code its only effect is that a change invalidates the tab strip so it
        /// repaints.
        /// </summary>
        private bool _selectionExpression;
        private bool _showToolTips;
        /// <summary>
        /// Control that last got a synthesized mouse enter from SetActiveControl and will get the
        /// matching leave.
        /// </summary>
        private NWControl _activeControl;
        /// <summary>
        /// Tab pressed with the left button; non-null means a drag may start on the next mouse
        /// move. It is cleared on mouse up, on mouse leave and after a drag ends.
        /// </summary>
        private NWTabControl.NWTab _draggedTab;
        private NWTabControlDragEventHandler _dragged;

        private bool _showDropDownButton = true;
        private bool _showTabCloseButton = true;
        /// <summary>
        /// Where the left button went down; centre of the rectangle a move must leave before a drag
        /// starts.
        /// </summary>
        private Point _downPos = Point.Empty;

        /// <summary>
        /// Returns null when the base layout data is some other type. The setter rejects null,
        /// ignores the same instance and relayouts on change.
        /// </summary>
        public new NWTabControl.TabLayoutData LayoutData
        {
            get
            {
                return base.LayoutData as NWTabControl.TabLayoutData;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                if ((object)value == (object)base.LayoutData)
                    return;
                base.LayoutData = value;
                this.PerformLayout();
            }
        }

        /// <summary>
        /// Setting a new model gives it this control's host and hooks its SelectedTabChanging
        /// before relayout.
        /// </summary>
        public NWTabControl.Core Model
        {
            get
            {
                return this._model;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                if ((object)value == (object)this._model)
                    return;
                this._model = value;
                this._model.Host = this.Host;
                this._model.SelectedTabChanging += new NWTabControlEventHandler(this.OnModelSelectedTabChanging);
                this.PerformLayout();
            }
        }

        public NWControl ActiveControl
        {
            get
            {
                return this._activeControl;
            }
        }

        public bool SelectionExpression
        {
            get
            {
                return this._selectionExpression;
            }
            set
            {
                if (value == this._selectionExpression)
                    return;
                this._selectionExpression = value;
                NWTabControl.NWTabPanel nwTabPanel = this.TabPanel;
                if (nwTabPanel == null)
                    return;
                nwTabPanel.Invalidate();
            }
        }

        public bool ShowDropDownButton
        {
            get
            {
                return this._showDropDownButton;
            }
            set
            {
                if (value == this._showDropDownButton)
                    return;
                this._showDropDownButton = value;
                this.PerformLayout();
            }
        }

        public bool ShowTabCloseButton
        {
            get
            {
                return this._showTabCloseButton;
            }
            set
            {
                if (value == this._showTabCloseButton)
                    return;
                this._showTabCloseButton = value;
                this.PerformLayout();
            }
        }

        /// <summary>
        /// Read only in OnMouseMove, so a change needs no relayout or repaint.
        /// </summary>
        public bool ShowToolTips
        {
            get
            {
                return this._showToolTips;
            }
            set
            {
                this._showToolTips = value;
            }
        }

        protected override INWControlTemplate DefaultTemplate
        {
            get
            {
                return (INWControlTemplate)new NWTabControl.NWTabControlTemplateTop(this);
            }
        }

        protected override Type TemplateType
        {
            get
            {
                return typeof(NWTabControl.NWTabControlTemplate);
            }
        }

        /// <summary>
        /// False between SuspendLayout and ResumeLayout.
        /// </summary>
        private bool _canRaiseTabEvents = true;
        protected internal bool CanRaiseTabEvents
        {
            get
            {
                return this._canRaiseTabEvents;
            }
            set
            {
                this._canRaiseTabEvents = value;
            }
        }

        /// <summary>
        /// Picks the axis (X or Y) that drag-over uses to compare the pointer with tab edges; it
        /// reads TabPanel, so that child must exist.
        /// </summary>
        protected virtual bool IsHorizontal
        {
            get
            {
                return this.TabPanel.Template is NWTabControl.NWTabPanelTemplateHorizontal;
            }
        }

        /// <summary>
        /// Found by name among the children; null when that child is missing or is not an
        /// NWTabPanel.
        /// </summary>
        public NWTabControl.NWTabPanel TabPanel
        {
            get
            {
                return this.Controls["TabPanel"] as NWTabControl.NWTabPanel;
            }
        }

        public NWTabControl.NWTabPagePanel TabPagePanel
        {
            get
            {
                return this.Controls["TabPagePanel"] as NWTabControl.NWTabPagePanel;
            }
        }

        public NWTabControl(NWControlHost host)
            : this(host, string.Empty)
        {
        }

        /// <summary>
        /// The default layout data is written straight to base.LayoutData, so no layout is run
        /// during construction.
        /// </summary>
        public NWTabControl(NWControlHost host, string name)
            : base(host, name)
        {
            this._model = new NWTabControl.Core(host);
            this._model.SelectedTabChanging += new NWTabControlEventHandler(this.OnModelSelectedTabChanging);
            base.LayoutData = new NWTabControl.TabLayoutData();
            this._toolTip = new ToolTip();
            // AutomaticDelay is in milliseconds and sets the tooltip's other delays from this one
            // value.
            this._toolTip.AutomaticDelay = 500;
        }

        /// <summary>
        /// Goes through the Model and LayoutData setters, so the model is subscribed and a layout
        /// is attempted as soon as both are set.
        /// </summary>
        public NWTabControl(NWControlHost host, string name, NWTabControl.Core model, NWTabControl.TabLayoutData layoutData) : base(host, name)
        {
            if (model == null)
                throw new ArgumentNullException("model");
            if (layoutData == null)
                throw new ArgumentNullException("layoutData");
            this.Model = model;
            this.LayoutData = layoutData;
            this._toolTip = new ToolTip();
            this._toolTip.AutomaticDelay = 500;
        }

        /// <summary>
        /// Add and remove lock on the instance, so handlers can be attached from more than one
        /// thread.
        /// </summary>
        public event NWTabControlDragEventHandler Dragged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this._dragged += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this._dragged -= value;
            }
        }

        /// <summary>
        /// Once initialized, scrolls the strip so an already selected tab is shown.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            if (this.Model.SelectedTab != null)
                this.EnsureVisible(this.Model.SelectedTab);
        }

        protected virtual void OnDragged(NWTabControlDragEventArgs e)
        {
            if (this._dragged == null)
                return;
            this._dragged((object)this, e);
        }

        /// <summary>
        /// Gives the incoming page its final bounds before the selection switches. Nothing happens
        /// when the page area is missing, has empty bounds, or no tab is given.
        /// </summary>
        private void OnModelSelectedTabChanging(object sender, NWTabControlEventArgs e)
        {
            if (this.TabPagePanel == null)
                return;
            Rectangle rectangle = this.TabPagePanel.AbsoluteBounds;
            if (rectangle.IsEmpty || e.Tab == null)
                return;
            e.Tab.Page.Bounds = this.TabPagePanel.AbsoluteBounds;
        }

        /// <summary>
        /// A visible selected page is resized to the page area. A hidden one is shown. When the
        /// page area has empty bounds, the selected page is hidden, so a collapsed page area shows
        /// no page until a later layout finds non-empty bounds.
        /// </summary>
        protected override void OnLayout(NWControlLayoutEventArgs e)
        {
            base.OnLayout(e);
            Rectangle rectangle = this.TabPagePanel.AbsoluteBounds;
            if (!rectangle.IsEmpty && this.Model.SelectedTab != null)
            {
                if (this.Model.SelectedTab.Page.Visible)
                {
                    this.Model.SelectedTab.Page.Bounds = this.TabPagePanel.AbsoluteBounds;
                    return;
                }
                this.Model.SelectedTab.Page.Show();
            }
            else
            {
                if (this.Model.SelectedTab == null)
                    return;
                this.Model.SelectedTab.Page.Hide();
            }
        }

        protected override void OnMouseLeave()
        {
            base.OnMouseLeave();
            this._draggedTab = (NWTabControl.NWTab)null;
        }

        /// <summary>
        /// With no pending drag, a move only updates the tooltip, and only while the left button is
        /// up and ShowToolTips is on.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (this._draggedTab == null)
            {
                if ((e.Button & MouseButtons.Left) != MouseButtons.None || !ShowToolTips)
                    return;
                NWTabControl.NWTab nwTab = this.MouseActive as NWTabControl.NWTab;
                // A button inside a tab (its close button, for instance) is hit instead of the
                // tab, so its parent tab supplies the tooltip.
                if (this.MouseActive is NWTabControl.NWTabButton)
                    nwTab = this.MouseActive.Parent as NWTabControl.NWTab;
                if (nwTab != null)
                    this.SetToolTip(nwTab);
                return;
            }

            // Drag threshold box centred on the press point. With a 4x4 drag size and a press at
            // (100,20), the box starts at (98,18); a move to (101,21) stays inside, a move to
            // (102,20) starts the drag.
            Rectangle rectangle = Rectangle.Empty;
            Size dragSize = SystemInformation.DragSize;
            rectangle.Width = dragSize.Width;
            Size size = SystemInformation.DragSize;
            rectangle.Height = size.Height;
            rectangle.X = this._downPos.X - rectangle.Width / 2;
            rectangle.Y = this._downPos.Y - rectangle.Height / 2;
            if (rectangle.Contains(e.Location))
                return;
            // The drag carries the tab's model, not the visual tab. Afterwards scrolling resumes
            // with selection, the selected tab is brought into view and the pending drag is
            // cleared.
            this.DoDragSelect();
            this.Owner.DoDragDrop((object)this._draggedTab.Model, DragDropEffects.Move);
            this.UndoDragSelect();
            this.EnsureVisible(this.Model.SelectedTab);
            this._draggedTab = (NWTabControl.NWTab)null;
        }

        /// <summary>
        /// Records a drag candidate only for a left press on the tab itself; a press on a button
        /// inside a tab leaves MouseActive as that button and is ignored here.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left || !(this.MouseActive is NWTabControl.NWTab))
                return;
            this._downPos = e.Location;
            this._draggedTab = this.MouseActive as NWTabControl.NWTab;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            this._draggedTab = (NWTabControl.NWTab)null;
            base.OnMouseUp(e);
        }

        public void SelectNextTab()
        {
            this.Model.SelectNextTab();
        }

        public void SelectPrevTab()
        {
            this.Model.SelectPrevTab();
        }

        public void CloseSelectedTab()
        {
            this.Model.CloseSelectedTab();
        }

        /// <summary>
        /// Sends leave to the old control before enter to the new one. The same control is a no-op,
        /// and null just ends the current one.
        /// </summary>
        public void SetActiveControl(NWControl control)
        {
            if ((object)this.ActiveControl == (object)control)
                return;
            if (this.ActiveControl != null)
                this.ActiveControl.PerformMouseLeave();
            if (control != null)
                control.PerformMouseEnter();
            this._activeControl = control;
        }
        /// <summary>
        /// Writes the text only when it differs from what the Owner already shows, so repeated
        /// mouse moves over one tab don't keep re-setting the tooltip. A null tab clears the text.
        /// </summary>
        private void SetToolTip(NWTabControl.NWTab tab)
        {
            if (tab != null)
            {
                if (this._toolTip.GetToolTip(this.Owner) != tab.Model.ToolTipText)
                {
                    this._toolTip.SetToolTip(this.Owner, tab.Model.ToolTipText);
                    return;
                }
            }
            else if (this._toolTip.GetToolTip(this.Owner) != string.Empty)
                this._toolTip.SetToolTip(this.Owner, string.Empty);
        }

        /// <summary>
        /// Also pauses the model's events and turns off CanRaiseTabEvents; ResumeLayout undoes
        /// these in reverse order before resuming base layout.
        /// </summary>
        public override void SuspendLayout()
        {
            base.SuspendLayout();
            this.Model.SuspendRaiseEvent();
            this.CanRaiseTabEvents = false;
        }

        protected override void ResumeLayout(bool performLayout, bool forced)
        {
            this.CanRaiseTabEvents = true;
            this.Model.ResumeRaiseEvent(true);
            base.ResumeLayout(performLayout, forced);
        }

        /// <summary>
        /// Skips layout until both layout data and model exist, for instance during the base
        /// constructor or when LayoutData is not a TabLayoutData.
        /// </summary>
        protected override void PerformLayoutInternal(bool forced)
        {
            if (LayoutData == null || Model == null)
                return;
            base.PerformLayoutInternal(forced);
        }

        /// <summary>
        /// A source that doesn't allow Move is refused at once; otherwise Dragged handlers set the
        /// effect.
        /// </summary>
        public void PerformDragEnter(DragEventArgs drgevent)
        {
            if ((drgevent.AllowedEffect & DragDropEffects.Move) == DragDropEffects.None)
            {
                drgevent.Effect = DragDropEffects.None;
            }
            else
            {
                NWTabControlDragEventArgs controlDragEventArgs = new NWTabControlDragEventArgs(drgevent);
                this.OnDragged(controlDragEventArgs);
                drgevent.Effect = controlDragEventArgs.Effect;
            }
        }

        public void PerformDragLeave()
        {
        }

        /// <summary>
        /// Dragged handlers set the effect and name the dragged Tab; the pages are then reordered
        /// live as the pointer moves.
        /// </summary>
        public void PerformDragOver(DragEventArgs drgevent)
        {
            NWTabControlDragEventArgs controlDragEventArgs = new NWTabControlDragEventArgs(drgevent);
            this.OnDragged(controlDragEventArgs);
            drgevent.Effect = controlDragEventArgs.Effect;
            NWTabControl.Tab tab = controlDragEventArgs.Tab;
            if (tab == null)
                return;
            // -1 means the tab is not one of this control's pages, and the drop is refused. The
            // index is also used to find the visual tab in TabPanel.Controls, so both lists share
            // one order.
            int sourceIndex = ((Collection<NWTabControl.Tab>)this.Model.TabPages).IndexOf(tab);
            // Drag coordinates arrive in screen space and are converted to the Owner's client
            // space for hit-testing.
            Point client = this.Owner.PointToClient(new Point(drgevent.X, drgevent.Y));
            if (sourceIndex == -1)
            {
                drgevent.Effect = DragDropEffects.None;
                return;
            }

            NWTabControl.NWTab sourceTab = this.TabPanel.Controls[sourceIndex] as NWTabControl.NWTab;
            NWHitResult hitResult = this.HitTest<NWTabControl.NWTab>(client);
            NWTabControl.NWTab targetTab = hitResult.Control as NWTabControl.NWTab;
            if (targetTab == null)
            {
                drgevent.Effect = DragDropEffects.None;
                return;
            }

            drgevent.Effect = DragDropEffects.Move;
            // Over its own slot the tab stays where it is, but the effect remains Move.
            if (sourceIndex == hitResult.Index)
                return;

            int targetIndex = hitResult.Index;
            Rectangle absoluteBounds = targetTab.AbsoluteBounds;
            // Moving forward: the tab passes the target only once the pointer is within the
            // dragged tab's length (less 4) of the target's far edge. Horizontal example: target
            // Right 300, dragged width 80 gives 224. A pointer at 200 lowers the index by one; a
            // pointer at 250 moves onto the target. With tabs edge to edge, this keeps the pointer
            // over the moved tab afterwards, so it doesn't swap straight back.
            if (sourceIndex < hitResult.Index)
            {
                if (this.IsHorizontal)
                {
                    if (absoluteBounds.Right - sourceTab.Width + 4 > client.X)
                        --targetIndex;
                }
                else
                {
                    if (absoluteBounds.Bottom - sourceTab.Height + 4 > client.Y)
                        --targetIndex;
                }
                // Stepping back may land on the source slot (nothing to do) or below zero.
                if (targetIndex < 0 || targetIndex == sourceIndex)
                    return;
            }
            else
            {
                // Moving backward, mirrored: target Left 100, dragged width 80 gives 176. A
                // pointer at 150 moves onto the target, while one at 190 raises the index by one.
                if (this.IsHorizontal)
                {
                    if (absoluteBounds.Left + sourceTab.Width - 4 < client.X)
                        ++targetIndex;
                }
                else
                {
                    if (absoluteBounds.Top + sourceTab.Height - 4 < client.Y)
                        ++targetIndex;
                }
                // Stepping forward may run past the last page or land on the source slot.
                if (targetIndex >= this.Model.TabPages.Count || targetIndex == sourceIndex)
                    return;
            }

            this.Model.TabPages.MovePage(sourceIndex, targetIndex);
        }

        public void PerformDragDrop(DragEventArgs drgevent)
        {
        }

        public void EnsureVisible(NWTabControl.Tab tab)
        {
            this.TabPanel.EnsureVisible(tab);
        }

        /// <summary>
        /// Stops tab-strip scrolling for the length of a drag; UndoDragSelect resumes it.
        /// </summary>
        private void DoDragSelect()
        {
            this.TabPanel.SuspendScroll();
        }

        private void UndoDragSelect()
        {
            this.UndoDragSelect(true);
        }

        private void UndoDragSelect(bool select)
        {
            this.TabPanel.ResumeScroll(select);
        }

        /// <summary>
        /// Non-client button that opens a ContextMenuStrip below and to the left of its
        /// bottom-right corner, and keeps its state while that menu is open.
        /// </summary>
        public class DropDownButton : NWNCButton
        {
            public const string ControlName = "DropDownButton";
            private ContextMenuStrip _menu;
            private bool _keepDown;

            public ContextMenuStrip Menu
            {
                get
                {
                    return this._menu;
                }
                set
                {
                    // The old menu is hidden before replacement; the new one's VisibleChanged
                    // resets the button when it closes.
                    if ((object)value == (object)this._menu)
                        return;
                    if (this._menu != null)
                        this._menu.Hide();
                    this._menu = value;
                    if (value == null)
                        return;
                    value.VisibleChanged += new EventHandler(this.OnDropDownMenuVisibleChanged);
                }
            }

            protected override INWControlTemplate DefaultTemplate
            {
                get
                {
                    return (INWControlTemplate)new NWTabControl.NWDropDownButtonTemplate(this);
                }
            }

            public DropDownButton(NWControlHost host)
                : base(host, "DropDownButton")
            {
            }

            /// <summary>
            /// Calls base.SetState because this class's override ignores state changes while the
            /// menu is visible.
            /// </summary>
            private void OnDropDownMenuVisibleChanged(object sender, EventArgs e)
            {
                if (this._menu != null && this._menu.Visible)
                    return;
                base.SetState(NWControlState.Normal);
            }

            /// <summary>
            /// Records whether the menu was already open when the press began. A click that closes
            /// an open menu then resets the button instead of reopening the menu.
            /// </summary>
            protected override void OnMouseActivating(EventArgs e)
            {
                base.OnMouseActivating(e);
                if (this._menu == null)
                    this._keepDown = false;
                else
                    this._keepDown = this._menu.Visible;
            }

            protected override void OnClicked(EventArgs e)
            {
                base.OnClicked(e);
                if (this._menu == null)
                    return;
                if (this._keepDown)
                {
                    base.SetState(NWControlState.Normal);
                    return;
                }
                Rectangle absoluteBounds = this.AbsoluteBounds;
                Point point = new Point(absoluteBounds.Right, absoluteBounds.Bottom);
                // Shows at the button's bottom-right corner in Owner coordinates, dropping below
                // and to the left.
                this._menu.Show(this.Host.Owner, point, ToolStripDropDownDirection.BelowLeft);
                this._keepDown = true;
            }

            /// <summary>
            /// While the menu is visible, hover and press changes are ignored, so the button keeps
            /// its current look.
            /// </summary>
            protected override void SetState(NWControlState state)
            {
                if (this._menu != null && this._menu.Visible)
                    return;
                base.SetState(state);
            }
        }

        public partial class NWTabPanel : NWControl
        {
            public const string ControlName = "TabPanel";
            /// <summary>
            /// -1 until a scroll sets it; the setter goes through ScrollTo rather than storing the
            /// value.
            /// </summary>
            private int _scrollOriginIndex = -1;
            /// <summary>
            /// Maps model tabs to their visual tabs; OrderedControls uses it to find the selected
            /// tab's visual.
            /// </summary>
            private Dictionary<NWTabControl.Tab, NWTabControl.NWTab> _tabToNWTabMap = new Dictionary<NWTabControl.Tab, NWTabControl.NWTab>();
            private NWControl[] _orderedControls = new NWControl[0];

            /// <summary>
            /// The scroll buttons and drop-down button are non-client children, found by name in
            /// NcControls.
            /// </summary>
            public NWTabControl.ScrollButton ScrollUpButton
            {
                get
                {
                    return this.NcControls["ScrollUpButton"] as NWTabControl.ScrollButton;
                }
            }

            public NWTabControl.ScrollButton ScrollDownButton
            {
                get
                {
                    return this.NcControls["ScrollDownButton"] as NWTabControl.ScrollButton;
                }
            }

            public NWTabControl.DropDownButton DropDownButton
            {
                get
                {
                    return this.NcControls["DropDownButton"] as NWTabControl.DropDownButton;
                }
            }

            public int ScrollOriginIndex
            {
                get
                {
                    return this._scrollOriginIndex;
                }
                set
                {
                    this.ScrollTo(value);
                }
            }

            public new NWTabControl.INWTabPanelTemplate Template
            {
                get
                {
                    return base.Template as NWTabControl.INWTabPanelTemplate;
                }
            }

            protected override INWControlTemplate DefaultTemplate
            {
                get
                {
                    return (INWControlTemplate)new NWTabControl.NWTabPanelTemplateTop(this);
                }
            }

            protected override Type TemplateType
            {
                get
                {
                    return typeof(NWTabControl.INWTabPanelTemplate);
                }
            }

            /// <summary>
            /// When a tab is selected and there are tabs, slot 0 of the cached array is overwritten
            /// with the selected tab's visual, putting it first in the ordering. Otherwise the base
            /// order is used.
            /// </summary>
            protected override IList<NWControl> OrderedControls
            {
                get
                {
                    if (this.Core.SelectedTab == null || this.Controls.Count == 0)
                        return base.OrderedControls;
                    this._orderedControls[0] = (NWControl)this._tabToNWTabMap[this.Core.SelectedTab];
                    return (IList<NWControl>)this._orderedControls;
                }
            }

            /// <summary>
            /// Reached through Root, so the panel must sit inside an NWTabControl.
            /// </summary>
            private NWTabControl.Core Core
            {
                get
                {
                    return this.Root.Model;
                }
            }

            private NWTabControl Root
            {
                get
                {
                    return base.Root as NWTabControl;
                }
            }

            /// <summary>
            /// False while the up button is hidden. Otherwise true when the first tab starts before
            /// the scroll position on either axis, meaning the strip is scrolled past it. It reads
            /// Controls[0], so at least one tab must exist.
            /// </summary>
            private bool EnabledScrollUp
            {
                get
                {
                    if (!this.ScrollUpButton.Visible)
                        return false;
                    if (this.Controls[0].Left < this.ScrollPosition.X)
                        return true;
                    return this.Controls[0].Top < this.ScrollPosition.Y;
                }
            }

            public NWTabPanel(NWControlHost host)
                : base(host, "TabPanel")
            {
            }
        }
    }
}
