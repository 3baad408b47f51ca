#region File Description
//-------------------------------------------------------------------------------------------------
// NWTabControl.Core.cs
//
// タブコントロール
//-------------------------------------------------------------------------------------------------
#endregion

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace BraraTia.SoundFoundation.Windows.Forms.Windowless
{
    public partial class NWTabControl : NWControlRoot
    {
        public partial class NWTabScrollButtonDrawerVisualStyle : NWControlDrawer
        {
            public void DrawScrollLeftButton(Graphics g, NWControlDrawInfo drawInfo)
            {
                // VisualStyleRenderer.IsSupported is checked on every call rather than cached, so
                // each paint follows the current theme setting: the themed path draws a
                // ScrollBar.ArrowButton element and the classic path draws through
                // ControlPaint.DrawScrollButton.
                if (VisualStyleRenderer.IsSupported)
                {
                    DrawLeftButtonVS(g, drawInfo);
                }
                else
                {
                    DrawLeftButtonNV(g, drawInfo);
                }
            }

            /// <summary>
            /// Draws the down arrow with the same themed-or-classic choice as the left button.
            /// Every arrow drawer here applies one state precedence: disabled first, then pressed
            /// (Selected), then Hot, then normal.
            /// </summary>
            public void DrawScrollDownButton(Graphics g, NWControlDrawInfo drawInfo)
            {
                if (VisualStyleRenderer.IsSupported)
                {
                    DrawDownButtonVS(g, drawInfo);
                }
                else
                {
                    DrawDownButtonNV(g, drawInfo);
                }
            }

            /// <summary>
            /// Draws the up arrow, choosing between DrawUpButtonVS and DrawUpButtonNV in the same
            /// way as the left and down buttons.
            /// </summary>
            public void DrawScrollUpButton(Graphics g, NWControlDrawInfo drawInfo)
            {
                if (VisualStyleRenderer.IsSupported)
                {
                    DrawUpButtonVS(g, drawInfo);
                }
                else
                {
                    DrawUpButtonNV(g, drawInfo);
                }
            }

            /// <summary>
            /// Themed right arrow. The nesting makes a disabled control draw RightDisabled even
            /// when Selected or Hot is also set, and lets Selected outrank Hot. For example,
            /// Enabled=true, Selected=true and Hot=true yields RightPressed.
            /// </summary>
            private void DrawRightButtonVS(Graphics g, NWControlDrawInfo drawInfo)
            {
                // Starting from null is harmless because each of the four branches assigns a
                // renderer before DrawBackground runs.
                VisualStyleRenderer renderer = null;

                if (drawInfo.Control.Enabled == false)
                {
                    renderer = new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.RightDisabled);
                }
                else
                {
                    if (drawInfo.Control.Selected == true)
                    {
                        renderer = new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.RightPressed);
                    }
                    else
                    {
                        if (drawInfo.Control.Hot == true)
                        {
                            renderer = new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.RightHot);
                        }
                        else
                        {
                            renderer = new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.RightNormal);
                        }
                    }
                }

                // The chosen theme part is painted over the whole AbsoluteBounds rectangle of the
                // control on g.
                renderer.DrawBackground(g, drawInfo.Control.AbsoluteBounds);
            }

            /// <summary>
            /// Themed left arrow with the same precedence as the right arrow. For example,
            /// Enabled=false with Hot=true still draws LeftDisabled.
            /// </summary>
            private void DrawLeftButtonVS(Graphics g, NWControlDrawInfo drawInfo)
            {
                VisualStyleRenderer renderer = null;

                if (drawInfo.Control.Enabled == false)
                {
                    renderer = new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.LeftDisabled);
                }
                else
                {
                    if (drawInfo.Control.Selected == true)
                    {
                        renderer = new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.LeftPressed);
                    }
                    else
                    {
                        if (drawInfo.Control.Hot == true)
                        {
                            renderer = new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.LeftHot);
                        }
                        else
                        {
                            renderer = new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.LeftNormal);
                        }
                    }
                }

                renderer.DrawBackground(g, drawInfo.Control.AbsoluteBounds);
            }

            /// <summary>
            /// Themed up arrow: the disabled check wins over pressed, and pressed wins over hot,
            /// before UpNormal is used as the idle state.
            /// </summary>
            private void DrawUpButtonVS(Graphics g, NWControlDrawInfo drawInfo)
            {
                VisualStyleRenderer renderer = null;

                if (drawInfo.Control.Enabled == false)
                {
                    renderer = new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.UpDisabled);
                }
                else
                {
                    if (drawInfo.Control.Selected == true)
                    {
                        renderer = new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.UpPressed);
                    }
                    else
                    {
                        if (drawInfo.Control.Hot == true)
                        {
                            renderer = new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.UpHot);
                        }
                        else
                        {
                            renderer = new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.UpNormal);
                        }
                    }
                }

                renderer.DrawBackground(g, drawInfo.Control.AbsoluteBounds);
            }

            /// <summary>
            /// Themed down arrow built like the other three; only the DownDisabled, DownPressed,
            /// DownHot and DownNormal elements differ.
            /// </summary>
            private void DrawDownButtonVS(Graphics g, NWControlDrawInfo drawInfo)
            {
                VisualStyleRenderer renderer = null;

                if (drawInfo.Control.Enabled == false)
                {
                    renderer = new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.DownDisabled);
                }
                else
                {
                    if (drawInfo.Control.Selected == true)
                    {
                        renderer = new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.DownPressed);
                    }
                    else
                    {
                        if (drawInfo.Control.Hot == true)
                        {
                            renderer = new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.DownHot);
                        }
                        else
                        {
                            renderer = new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.DownNormal);
                        }
                    }
                }

                renderer.DrawBackground(g, drawInfo.Control.AbsoluteBounds);
            }

            /// <summary>
            /// Classic right arrow. Early returns take the place of nesting but keep the same order
            /// of checks. Hot maps to ButtonState.Normal, a raised button, and idle maps to
            /// ButtonState.Flat, so without visual styles the button only looks raised while Hot is
            /// set.
            /// </summary>
            private void DrawRightButtonNV(Graphics g, NWControlDrawInfo drawInfo)
            {
                if (drawInfo.Control.Enabled == false)
                {
                    ControlPaint.DrawScrollButton(g, drawInfo.Control.AbsoluteBounds,
                        System.Windows.Forms.ScrollButton.Right, ButtonState.Inactive);
                    // Each return stops after one draw. Without it, a control that is both
                    // disabled and Selected would have a Pushed button painted over the Inactive
                    // one.
                    return;
                }

                if (drawInfo.Control.Selected == true)
                {
                    ControlPaint.DrawScrollButton(g, drawInfo.Control.AbsoluteBounds,
                        System.Windows.Forms.ScrollButton.Right, ButtonState.Pushed);
                    return;
                }

                if (drawInfo.Control.Hot == true)
                {
                    ControlPaint.DrawScrollButton(g, drawInfo.Control.AbsoluteBounds,
                        System.Windows.Forms.ScrollButton.Right, ButtonState.Normal);
                    return;
                }

                ControlPaint.DrawScrollButton(g, drawInfo.Control.AbsoluteBounds,
                    System.Windows.Forms.ScrollButton.Right, ButtonState.Flat);
            }

            /// <summary>
            /// Classic left arrow: disabled gives Inactive, Selected gives Pushed, Hot gives
            /// Normal, and otherwise Flat.
            /// </summary>
            private void DrawLeftButtonNV(Graphics g, NWControlDrawInfo drawInfo)
            {
                if (drawInfo.Control.Enabled == false)
                {
                    ControlPaint.DrawScrollButton(g, drawInfo.Control.AbsoluteBounds,
                        System.Windows.Forms.ScrollButton.Left, ButtonState.Inactive);
                    return;
                }

                if (drawInfo.Control.Selected == true)
                {
                    ControlPaint.DrawScrollButton(g, drawInfo.Control.AbsoluteBounds,
                        System.Windows.Forms.ScrollButton.Left, ButtonState.Pushed);
                    return;
                }

                if (drawInfo.Control.Hot == true)
                {
                    ControlPaint.DrawScrollButton(g, drawInfo.Control.AbsoluteBounds,
                        System.Windows.Forms.ScrollButton.Left, ButtonState.Normal);
                    return;
                }

                ControlPaint.DrawScrollButton(g, drawInfo.Control.AbsoluteBounds,
                    System.Windows.Forms.ScrollButton.Left, ButtonState.Flat);
            }

            /// <summary>
            /// Classic up arrow with the same four-step mapping from control state to ButtonState
            /// as the other classic drawers.
            /// </summary>
            private void DrawUpButtonNV(Graphics g, NWControlDrawInfo drawInfo)
            {
                if (drawInfo.Control.Enabled == false)
                {
                    ControlPaint.DrawScrollButton(g, drawInfo.Control.AbsoluteBounds,
                        System.Windows.Forms.ScrollButton.Up, ButtonState.Inactive);
                    return;
                }

                if (drawInfo.Control.Selected == true)
                {
                    ControlPaint.DrawScrollButton(g, drawInfo.Control.AbsoluteBounds,
                        System.Windows.Forms.ScrollButton.Up, ButtonState.Pushed);
                    return;
                }

                if (drawInfo.Control.Hot == true)
                {
                    ControlPaint.DrawScrollButton(g, drawInfo.Control.AbsoluteBounds,
                        System.Windows.Forms.ScrollButton.Up, ButtonState.Normal);
                    return;
                }

                ControlPaint.DrawScrollButton(g, drawInfo.Control.AbsoluteBounds,
                    System.Windows.Forms.ScrollButton.Up, ButtonState.Flat);
            }

            /// <summary>
            /// Classic down arrow. The order of the checks decides the result: for Selected=true
            /// and Hot=true it draws Pushed, because the Selected test comes first.
            /// </summary>
            private void DrawDownButtonNV(Graphics g, NWControlDrawInfo drawInfo)
            {
                if (drawInfo.Control.Enabled == false)
                {
                    ControlPaint.DrawScrollButton(g, drawInfo.Control.AbsoluteBounds,
                        System.Windows.Forms.ScrollButton.Down, ButtonState.Inactive);
                    return;
                }

                if (drawInfo.Control.Selected == true)
                {
                    ControlPaint.DrawScrollButton(g, drawInfo.Control.AbsoluteBounds,
                        System.Windows.Forms.ScrollButton.Down, ButtonState.Pushed);
                    return;
                }

                if (drawInfo.Control.Hot == true)
                {
                    ControlPaint.DrawScrollButton(g, drawInfo.Control.AbsoluteBounds,
                        System.Windows.Forms.ScrollButton.Down, ButtonState.Normal);
                    return;
                }

                ControlPaint.DrawScrollButton(g, drawInfo.Control.AbsoluteBounds,
                    System.Windows.Forms.ScrollButton.Down, ButtonState.Flat);
            }
        }

        /// <summary>
        /// Draws a combo-box style drop-down arrow. It uses the same disabled, pressed, hot, normal
        /// precedence as the scroll arrows, and can be drawn either themed or classic.
        /// </summary>
        public class NWDropDownButtonDrawerVisualStyle : NWControlDrawer
        {
            /// <summary>
            /// Overrides the base drawer's OnDraw. An invisible control returns before either path
            /// runs, so nothing at all is painted for it.
            /// </summary>
            protected override void OnDraw(Graphics g, NWControlDrawInfo drawInfo)
            {
                if (drawInfo.Control.Visible == false)
                {
                    return;
                }

                // As with the scroll arrows, the theme support check is made on each draw.
                if (VisualStyleRenderer.IsSupported)
                {
                    DrawDropDownButtonVS(g, drawInfo);
                }
                else
                {
                    DrawDropDownButtonNV(g, drawInfo);
                }
            }

            /// <summary>
            /// Themed drop-down button using the ComboBox.DropDownButton parts. For example,
            /// Enabled=true, Selected=false and Hot=true gives the Hot part.
            /// </summary>
            private void DrawDropDownButtonVS(Graphics g, NWControlDrawInfo drawInfo)
            {
                // Every branch below assigns a renderer, so the null is never used for drawing.
                VisualStyleRenderer renderer = null;

                if (drawInfo.Control.Enabled == false)
                {
                    renderer = new VisualStyleRenderer(VisualStyleElement.ComboBox.DropDownButton.Disabled);
                }
                else
                {
                    if (drawInfo.Control.Selected == true)
                    {
                        renderer = new VisualStyleRenderer(VisualStyleElement.ComboBox.DropDownButton.Pressed);
                    }
                    else
                    {
                        if (drawInfo.Control.Hot == true)
                        {
                            renderer = new VisualStyleRenderer(VisualStyleElement.ComboBox.DropDownButton.Hot);
                        }
                        else
                        {
                            renderer = new VisualStyleRenderer(VisualStyleElement.ComboBox.DropDownButton.Normal);
                        }
                    }
                }

                // The drop-down part is painted over the full AbsoluteBounds of the control.
                renderer.DrawBackground(g, drawInfo.Control.AbsoluteBounds);
            }

            /// <summary>
            /// Classic drop-down button through ControlPaint.DrawComboButton. As in the scroll
            /// drawers, Hot draws ButtonState.Normal and the idle state draws ButtonState.Flat.
            /// </summary>
            private void DrawDropDownButtonNV(Graphics g, NWControlDrawInfo drawInfo)
            {
                if (drawInfo.Control.Enabled == false)
                {
                    // Disabled returns at once, so Selected or Hot on a disabled control cannot
                    // draw over the Inactive look.
                    ControlPaint.DrawComboButton(g, drawInfo.Control.AbsoluteBounds, ButtonState.Inactive);
                    return;
                }

                if (drawInfo.Control.Selected == true)
                {
                    ControlPaint.DrawComboButton(g, drawInfo.Control.AbsoluteBounds, ButtonState.Pushed);
                    return;
                }

                if (drawInfo.Control.Hot == true)
                {
                    ControlPaint.DrawComboButton(g, drawInfo.Control.AbsoluteBounds, ButtonState.Normal);
                    return;
                }

                ControlPaint.DrawComboButton(g, drawInfo.Control.AbsoluteBounds, ButtonState.Flat);
            }
        }

        public partial class Core
        {
            /// <summary>
            /// Host handed to each page as it is inserted into _tabPages, through Attach in
            /// OnTabPagesItemInserted.
            /// </summary>
            private NWControlHost _host;
            /// <summary>
            /// Created once in the constructor and never reassigned here. TabPages returns this
            /// same instance.
            /// </summary>
            private NWTabControl.TabCollection _tabPages;
            /// <summary>
            /// Held only for callers through the ImageList property; nothing in this code reads it.
            /// </summary>
            private ImageList _imageList;
            /// <summary>
            /// Copied as the trigger into the Inserted event args. Whatever value it holds when an
            /// insert arrives is what handlers see, so it has to be set before the collection is
            /// changed.
            /// </summary>
            private NWTabControl.ActionTrigger _currentAction;
            /// <summary>
            /// Selection reported by SelectedTab whenever the raise-event lock count is zero.
            /// </summary>
            private NWTabControl.Tab _selectedTab;
            /// <summary>
            /// Selection reported by SelectedTab in place of _selectedTab while
            /// _raiseEventLockCount is positive.
            /// </summary>
            private NWTabControl.Tab _lockedSelectedTab;
            private bool _flag;
            /// <summary>
            /// Any value above zero counts as locked: both RaiseEventLocked and the SelectedTab
            /// getter test 0 &lt; _raiseEventLockCount.
            /// </summary>
            private int _raiseEventLockCount;

            /// <summary>
            /// Backing delegates for the events declared below. Each is invoked only by its
            /// matching On* method.
            /// </summary>
            private NWTabControlEventHandler _itemInserted;
            private NWTabControlEventHandler _itemRemoved;
            private NWTabControlSwapEventHandler _itemSwapped;
            private NWTabControlCancelEventHandler _itemClosing;
            private NWTabControlEventHandler _itemClosed;
            private NWTabControlCancelEventHandler _itemSelecting;
            private NWTabControlEventHandler _itemSelected;
            private NWTabControlCancelEventHandler _itemDeselecting;
            private NWTabControlEventHandler _itemDeselected;
            private System.EventHandler _selectedIndexChanged;
            private NWTabControlEventHandler _selectedTabChanging;
            private System.EventHandler _selectedTabChanged;

            /// <summary>
            /// The constructor subscribes to the collection before anything can be added. Because
            /// of that, every tab inserted through TabPages, the first one included, passes through
            /// OnTabPagesItemInserted.
            /// </summary>
            public Core(NWControlHost host)
            {
                this._host = host;

                this._tabPages = new NWTabControl.TabCollection();
                // Inserts are handled in this code: each one attaches the page to the host and may
                // set the initial selection.
                this._tabPages.ItemInserted += this.OnTabPagesItemInserted;
                this._tabPages.ItemRemoving += this.CoreCancelProcess;
                this._tabPages.ItemRemoved += this.CoreCompleteProcess;
                this._tabPages.ItemSwapped += this.CoreSwapProcess;
            }

            /// <summary>
            /// The setter only stores the reference. In this code the host reaches a page only when
            /// that page is inserted, in OnTabPagesItemInserted.
            /// </summary>
            public NWControlHost Host
            {
                get
                {
                    return this._host;
                }
                set
                {
                    this._host = value;
                }
            }

            /// <summary>
            /// Read-only property, but it returns the live collection: callers add and remove tabs
            /// through it, and those changes reach the handlers wired in the constructor.
            /// </summary>
            public NWTabControl.TabCollection TabPages
            {
                get
                {
                    return this._tabPages;
                }
            }

            /// <summary>
            /// Plain stored value; setting it triggers no redraw or other work here.
            /// </summary>
            public ImageList ImageList
            {
                get
                {
                    return this._imageList;
                }
                set
                {
                    this._imageList = value;
                }
            }

            /// <summary>
            /// Worked out on each read by searching the collection, so it is never stale after
            /// inserts or swaps. For example, with tabs A, B and C and B selected, it returns 1,
            /// and with no selection it returns -1.
            /// </summary>
            public int SelectedIndex
            {
                get
                {
                    if (this.SelectedTab == null)
                    {
                        return -1;
                    }

                    // Reads the SelectedTab property, not the field, so while the lock count is
                    // positive this gives the index of _lockedSelectedTab.
                    return this._tabPages.IndexOf(this.SelectedTab);
                }
            }

            public NWTabControl.Tab SelectedTab
            {
                get
                {
                    // While locked, readers see the snapshot in _lockedSelectedTab rather than
                    // _selectedTab, even though _selectedTab may be changing underneath.
                    if (0 < this._raiseEventLockCount)
                    {
                        return this._lockedSelectedTab;
                    }

                    return this._selectedTab;
                }

                set
                {
                    // Assignment is routed through _SelectedTab, and _selectedTab is not written
                    // directly here.
                    this._SelectedTab(value, true);
                }
            }

            /// <summary>
            /// Plain stored value. Its only use in this code is as the trigger passed with the
            /// Inserted event.
            /// </summary>
            public NWTabControl.ActionTrigger CurrentAction
            {
                get
                {
                    return this._currentAction;
                }
                set
                {
                    this._currentAction = value;
                }
            }

            /// <summary>
            /// True exactly when the lock count is above zero; the ternary gives the same result as
            /// the comparison alone.
            /// </summary>
            protected internal bool RaiseEventLocked
            {
                get
                {
                    return (0 < this._raiseEventLockCount) ? true : false;
                }
            }

            public event NWTabControlEventHandler ItemInserted
            {
                // MethodImplOptions.Synchronized on an instance accessor locks the Core instance.
                // Adding and removing handlers for any of these events is therefore serialized on
                // that one lock. The On* methods that raise the events take no such lock.
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                add
                {
                    this._itemInserted += value;
                }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                remove
                {
                    this._itemInserted -= value;
                }
            }

            /// <summary>
            /// Same synchronized add and remove pattern as ItemInserted, backed by _itemRemoved.
            /// </summary>
            public event NWTabControlEventHandler ItemRemoved
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                add
                {
                    this._itemRemoved += value;
                }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                remove
                {
                    this._itemRemoved -= value;
                }
            }

            /// <summary>
            /// Uses the swap handler type, so its subscribers receive NWTabControlSwapEventArgs
            /// rather than the plain tab args.
            /// </summary>
            public event NWTabControlSwapEventHandler ItemSwapped
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                add
                {
                    this._itemSwapped += value;
                }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                remove
                {
                    this._itemSwapped -= value;
                }
            }

            /// <summary>
            /// Uses the cancel handler type. Any decision a handler records in the args is read by
            /// whoever raised the event, not by the accessor.
            /// </summary>
            public event NWTabControlCancelEventHandler ItemClosing
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                add
                {
                    this._itemClosing += value;
                }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                remove
                {
                    this._itemClosing -= value;
                }
            }

            public event NWTabControlEventHandler ItemClosed
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                add
                {
                    this._itemClosed += value;
                }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                remove
                {
                    this._itemClosed -= value;
                }
            }

            /// <summary>
            /// Cancel-type event, like ItemClosing and ItemDeselecting.
            /// </summary>
            public event NWTabControlCancelEventHandler ItemSelecting
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                add
                {
                    this._itemSelecting += value;
                }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                remove
                {
                    this._itemSelecting -= value;
                }
            }

            public event NWTabControlEventHandler ItemSelected
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                add
                {
                    this._itemSelected += value;
                }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                remove
                {
                    this._itemSelected -= value;
                }
            }

            public event NWTabControlCancelEventHandler ItemDeselecting
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                add
                {
                    this._itemDeselecting += value;
                }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                remove
                {
                    this._itemDeselecting -= value;
                }
            }

            public event NWTabControlEventHandler ItemDeselected
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                add
                {
                    this._itemDeselected += value;
                }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                remove
                {
                    this._itemDeselected -= value;
                }
            }

            public event System.EventHandler SelectedIndexChanged
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                add
                {
                    this._selectedIndexChanged += value;
                }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                remove
                {
                    this._selectedIndexChanged -= value;
                }
            }

            /// <summary>
            /// Takes NWTabControlEventArgs, not the cancel variant that Selecting and Deselecting
            /// use.
            /// </summary>
            public event NWTabControlEventHandler SelectedTabChanging
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                add
                {
                    this._selectedTabChanging += value;
                }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                remove
                {
                    this._selectedTabChanging -= value;
                }
            }

            public event System.EventHandler SelectedTabChanged
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                add
                {
                    this._selectedTabChanged += value;
                }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                remove
                {
                    this._selectedTabChanged -= value;
                }
            }

            /// <summary>
            /// Each raiser is virtual so that a derived core can add work or suppress the event. It
            /// passes this Core as the sender and does nothing when there are no subscribers.
            /// </summary>
            protected virtual void OnInserted(NWTabControlEventArgs e)
            {
                if (_itemInserted != null)
                {
                    _itemInserted(this, e);
                }
            }

            /// <summary>
            /// Raises ItemRemoved with the args given by the caller, unchanged.
            /// </summary>
            protected virtual void OnRemoved(NWTabControlEventArgs e)
            {
                if (_itemRemoved != null)
                {
                    _itemRemoved(this, e);
                }
            }

            /// <summary>
            /// Raises ItemSwapped, forwarding the swap args as they are.
            /// </summary>
            protected virtual void OnSwapped(NWTabControlSwapEventArgs e)
            {
                if (_itemSwapped != null)
                {
                    _itemSwapped(this, e);
                }
            }

            /// <summary>
            /// Handlers may record a cancellation in e. This method does not look at it afterwards;
            /// the caller has to read e once this returns.
            /// </summary>
            protected virtual void OnClosing(NWTabControlCancelEventArgs e)
            {
                if (_itemClosing != null)
                {
                    _itemClosing(this, e);
                }
            }

            /// <summary>
            /// Raises ItemClosed with the args given by the caller.
            /// </summary>
            protected virtual void OnClosed(NWTabControlEventArgs e)
            {
                if (_itemClosed != null)
                {
                    _itemClosed(this, e);
                }
            }

            /// <summary>
            /// As with OnClosing, any veto stays in e for the caller to check.
            /// </summary>
            protected virtual void OnSelecting(NWTabControlCancelEventArgs e)
            {
                if (_itemSelecting != null)
                {
                    _itemSelecting(this, e);
                }
            }

            /// <summary>
            /// Raises ItemSelected with the args given by the caller.
            /// </summary>
            protected virtual void OnSelected(NWTabControlEventArgs e)
            {
                if (_itemSelected != null)
                {
                    _itemSelected(this, e);
                }
            }

            /// <summary>
            /// Cancel-type raise: the result is left in e for the caller to inspect.
            /// </summary>
            protected virtual void OnDeselecting(NWTabControlCancelEventArgs e)
            {
                if (_itemDeselecting != null)
                {
                    _itemDeselecting(this, e);
                }
            }

            /// <summary>
            /// Raises ItemDeselected with the args given by the caller.
            /// </summary>
            protected virtual void OnDeselected(NWTabControlEventArgs e)
            {
                if (_itemDeselected != null)
                {
                    _itemDeselected(this, e);
                }
            }

            /// <summary>
            /// Raises SelectedIndexChanged with a plain System.EventArgs, so handlers get no tab
            /// information and must read SelectedIndex or SelectedTab themselves.
            /// </summary>
            protected virtual void OnSelectedIndexChanged(System.EventArgs e)
            {
                if (_selectedIndexChanged != null)
                {
                    _selectedIndexChanged(this, e);
                }
            }

            /// <summary>
            /// Raises SelectedTabChanging with tab args that have no cancel variant.
            /// </summary>
            protected virtual void OnSelectedTabChanging(NWTabControlEventArgs e)
            {
                if (_selectedTabChanging != null)
                {
                    _selectedTabChanging(this, e);
                }
            }

            /// <summary>
            /// Raises SelectedTabChanged with plain EventArgs, like SelectedIndexChanged.
            /// </summary>
            protected virtual void OnSelectedTabChanged(System.EventArgs e)
            {
                if (_selectedTabChanged != null)
                {
                    _selectedTabChanged(this, e);
                }
            }

            /// <summary>
            /// Runs for every insertion into TabPages, in a fixed order: attach the page, suspend,
            /// pick a selection if none exists, raise Inserted, then resume.
            /// </summary>
            private void OnTabPagesItemInserted(object sender, NWTabControl.CoreEventArgs e)
            {
                // Attaching comes first, so the page already has the host when selection logic and
                // Inserted handlers run.
                e.Tab.Page.Attach(this.Host);

                // SuspendRaiseEvent and ResumeRaiseEvent(true) bracket both the selection step and
                // the Inserted notification.
                this.SuspendRaiseEvent();

                // Only when nothing is selected, for example on the first insert into an empty
                // control, is SelectAlternativeTab asked for a tab; an existing selection is left
                // as it is. SelectedIndex goes through the SelectedTab getter, which returns
                // _lockedSelectedTab whenever the lock count is positive at this point.
                if (-1 == this.SelectedIndex)
                {
                    // The cast makes the null bind to the Tab-typed SelectAlternativeTab parameter.
                    // The -1 is passed with it as the index that goes with no tab.
                    this.SelectAlternativeTab((NWTabControl.Tab)(null), -1);
                }

                // The args carry the inserted tab, its index as reported by the collection event,
                // Action.Inserted and the current trigger. If the lock count is positive here,
                // handlers that read SelectedTab get _lockedSelectedTab.
                this.OnInserted(new NWTabControlEventArgs(e.Tab, e.TabIndex, NWTabControl.Action.Inserted, this._currentAction));

                // Resumes after Inserted has been raised, so that notification comes before
                // anything ResumeRaiseEvent itself causes.
                this.ResumeRaiseEvent(true);
            }
        }
    }
}
