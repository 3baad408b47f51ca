/*
 * Draws a horizontal column header and handles mouse input for it; its items come from an
 * IHeaderSource and fall into three bands: left-fixed items drawn from x = 0, right-fixed items
 * packed against the right edge, and free items that scroll between them by Position pixels. Mouse
 * input goes to whichever of three operator objects is held in CurrentOperator. The normal
 * operator handles clicks, sorting, the context menu and hover cursors, and hands off to the drag
 * operator to reorder free items or to the length operator to resize an item at its split grip.
 * Both of those hand control back when the button is released. Hit testing, painting and the
 * public position queries rebuild item rectangles from the current Source order, Position and
 * Width on each call; only the name-to-index map is cached, and it is rebuilt when the source
 * raises Updated or is replaced.
 */
#region Using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

#endregion

namespace BraraTia.SoundFoundation.Windows.Forms
{
    public class HeaderCtrl : OperatableControl
    {
        #region Nested

        /// <summary>
        /// Carries the Name of the item whose resize grip was double-clicked;
        /// MouseLengthMoveOperator.OnDoubleClick creates it and HeaderCtrl passes it to
        /// VSplitDoubleClicked handlers.
        /// </summary>
        public class VSplitDoubleClickEventArgs : EventArgs
        {
            #region Field

            string name_;

            #endregion

            #region Property

            public string Name
            {
                get { return this.name_; }
                set { this.name_ = value; }
            }

            #endregion

            #region Constructor

            public VSplitDoubleClickEventArgs(string name)
            {
                this.Name = name;
            }

            #endregion
        }

        /// <summary>
        /// Default operator, active whenever no drag or resize is in progress. It remembers the
        /// item pressed, so a left release on the same item counts as a click that cycles the sort
        /// order. It switches to MouseMoveOperator once a press inside a free item travels past the
        /// system drag threshold, and to MouseLengthMoveOperator when the press lands on a split
        /// grip. It shows the context menu on right release.
        /// </summary>
        class MouseNormalOperator : OperatableControlOperator
        {
            #region Field

            /// <summary>
            /// Point where the current left press started; reset to (-1, -1) once the press ends or
            /// control passes to another operator.
            /// </summary>
            System.Drawing.Point beginPoint_;
            /// <summary>
            /// Item under the pointer at the last mouse-down, used by OnMouseUp to tell a click
            /// from a press and release over different items.
            /// </summary>
            IHeaderItem dblclickItem_;

            #endregion

            #region Property

            /// <summary>
            /// Item that DrawItem draws in the pressed state. It is set only by a left press that
            /// is not on a grip, and cleared on a move without the left button, on release and on
            /// every return to this operator.
            /// </summary>
            public IHeaderItem Push { get; set; }
            public HeaderCtrl OwnerCtrl { get { return (this.OwnerControl as HeaderCtrl); } }

            #endregion

            #region Constructor

            public MouseNormalOperator(OperatableControl headerCtrl)
                : base(headerCtrl)
            {
            }

            #endregion

            #region Method

            protected internal override bool OnMouseDown(MouseEventArgs e)
            {
                var p = new System.Drawing.Point(e.X, e.Y);

                // The item is recorded even for right-button or out-of-bounds presses, so
                // OnMouseUp compares against whatever was under the pointer at the most recent
                // press.
                this.dblclickItem_ = this.OwnerCtrl.ItemMaybeInsert(p);

                if (this.OwnerCtrl.IsPosInDisplayRegion(p) &&
                    this.dblclickItem_ != null &&
                    e.Button == MouseButtons.Left)
                {
                    // A grip takes priority over press-and-drag: the resize operator receives the
                    // press point and this operator's press state is cleared.
                    if (this.IsVSplit(e.X, e.Y))
                    {
                        this.OwnerCtrl.ToMouseLengthMoveOperator(p);
                        this.beginPoint_ = new System.Drawing.Point(-1, -1);
                        this.Push = null;
                    }
                    else
                    {
                        this.Initialize(p);
                        this.Push = this.dblclickItem_;
                    }
                }

                // Repaints on every press so the pressed look of Push shows at once.
                this.OwnerCtrl.Invalidate();

                return true;
            }

            protected internal override bool OnMouseMove(MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Left)
                {
                    // A drag starts only when the pointer has moved farther than
                    // SystemInformation.DragSize on either axis while over a visible free item,
                    // and the press began inside a free item rectangle.
                    if (this.CheckMinMoveLength(e.X, e.Y) &&
                        this.OwnerCtrl.IsInFreeItems(this.beginPoint_))
                    {
                        this.OwnerCtrl.ToMouseMoveOperator(this.beginPoint_);
                        this.beginPoint_ = new System.Drawing.Point(-1, -1);
                        this.Push = null;
                    }
                }
                else
                {
                    // With the left button up, a move only updates the cursor, so the user can see
                    // where a resize grip is.
                    if (this.IsVSplit(e.X, e.Y))
                    {
                        this.OwnerCtrl.Cursor = Cursors.VSplit;
                        this.Push = null;
                    }
                    else
                    {
                        this.OwnerCtrl.Cursor = Cursors.Default;
                        this.Push = null;
                    }
                }

                return true;
            }

            protected internal override bool OnMouseUp(MouseEventArgs e)
            {
                var p = new System.Drawing.Point(e.X, e.Y);

                if (e.Button == MouseButtons.Left)
                {
                    var item = this.OwnerCtrl.ItemMaybeInsert(p);
                    // Sorting needs a left press and release over the same item; releasing over a
                    // different item or off the items does nothing.
                    if (item != null && item == this.dblclickItem_)
                    {
                        this.OwnerCtrl.ChangeSortOrder(item);
                        this.OwnerCtrl.Invalidate();

                        // OnSortOrderChanged raises the event only while SortEnabled is true,
                        // matching ChangeSortOrder, which also does nothing when sorting is off.
                        this.OwnerCtrl.OnSortOrderChanged(EventArgs.Empty);
                    }
                }
                else if (e.Button == MouseButtons.Right)
                {
                    // The menu is rebuilt before every display so its check items reflect the
                    // current items and their visibility.
                    this.OwnerCtrl.InitContextMenu();

                    this.OwnerCtrl.mnHeaderCtrl_.Show(this.OwnerCtrl, new Point(e.X, e.Y));
                }

                // Every release ends the press, whichever button was used.
                this.beginPoint_ = new System.Drawing.Point(-1, -1);
                this.Push = null;
                this.OwnerCtrl.Invalidate();

                return true;
            }

            protected internal override void Initialize(System.Drawing.Point beginPoint)
            {
                this.beginPoint_ = beginPoint;
            }

            #region 補助

            /// <summary>
            /// Compares the pointer with beginPoint_ on each axis separately. Example: if DragSize
            /// were 4 by 4, a move from (100, 5) to (103, 10) succeeds on the vertical test because
            /// |5 - 10| = 5 &gt; 4, even though the horizontal distance 3 is not enough. Returns
            /// false whenever the pointer is not over a visible free item.
            /// </summary>
            private bool CheckMinMoveLength(int x, int y)
            {
                var result = false;
                var item = this.OwnerCtrl.ItemMaybeInsert(new System.Drawing.Point(x, y));
                if (item != null)
                {
                    if (item.Type == HeaderItemType.Free)
                    {
                        var w = this.beginPoint_.X - x;
                        var h = this.beginPoint_.Y - y;

                        int minW = System.Windows.Forms.SystemInformation.DragSize.Width;
                        int minH = System.Windows.Forms.SystemInformation.DragSize.Height;
                        if (Math.Abs(w) > Math.Abs(minW))
                        {
                            result = true;
                        }
                        else
                        {
                            result = (Math.Abs(h) > Math.Abs(minH));
                        }
                    }
                }

                return result;
            }

            /// <summary>
            /// True when HeaderItemResizeMaybe finds an item whose edge lies within spin_ pixels of
            /// the point.
            /// </summary>
            private bool IsVSplit(int x, int y)
            {
                var item = this.OwnerCtrl.HeaderItemResizeMaybe(new System.Drawing.Point(x, y));
                return (item != null);
            }

            #endregion
            #endregion
        }

        /// <summary>
        /// Operator active while a free item is being dragged to a new place. Initialize captures
        /// the dragged item and starts the owner's event loop. Mouse moves only record the pointer
        /// for DrawHeader's insertion line, and OnEventLoop scrolls the free band while the pointer
        /// is not over a free item. Release performs the move and returns to the normal operator.
        /// </summary>
        class MouseMoveOperator : OperatableControlOperator
        {
            #region Field

            /// <summary>
            /// Pixels added to or subtracted from Position on each auto-scroll step.
            /// </summary>
            int lengthVelocity_ = 30;

            System.Drawing.Point beginPoint_;
            /// <summary>
            /// Time of the last auto-scroll step, used to throttle OnEventLoop.
            /// </summary>
            DateTime moveLastTime_;
            IHeaderItem dragItem_;

            #endregion

            #region Property

            public HeaderCtrl OwnerCtrl { get { return (this.OwnerControl as HeaderCtrl); } }

            #endregion

            #region Constructor

            public MouseMoveOperator(OperatableControl headerCtrl)
                : base(headerCtrl)
            {
            }

            #endregion

            #region Method

            protected internal override bool OnMouseMove(MouseEventArgs e)
            {
                var p = new System.Drawing.Point(e.X, e.Y);

                // The pointer is stored on the owner because DrawHeader reads it to place the
                // insertion line.
                this.OwnerCtrl.tmpMoveMousePos_ = p;
                this.OwnerCtrl.Invalidate();

                return true;
            }

            public IHeaderItem DragItem
            {
                get { return this.dragItem_; }
            }

            protected internal override bool OnMouseUp(MouseEventArgs e)
            {
                var p = new System.Drawing.Point(e.X, e.Y);
                // The event loop is stopped first so no further auto-scroll steps run while the
                // drop is processed.
                this.OwnerCtrl.EndEventLoop();

                if (this.OwnerCtrl.IsPosInDisplayRegion(p) && this.OwnerCtrl.CanDrop(p))
                {
                    // The target is the item after which the dragged item is inserted; null means
                    // the front of the free items, just after the leading run of left-fixed items.
                    var swapItem = this.OwnerCtrl.GetDropTargetItem(p);

                    this.OwnerCtrl.SwapItem(this.dragItem_, swapItem);

                    this.dragItem_ = null;

                    this.OwnerCtrl.Invalidate();
                    this.OwnerCtrl.OnOrderChanged(EventArgs.Empty);
                }

                // Dropping outside the control, or where CanDrop refuses, leaves the order
                // unchanged but still ends the drag.
                this.dragItem_ = null;
                this.OwnerCtrl.ToMouseNormalOperator();
                this.OwnerCtrl.Invalidate();

                return true;
            }

            protected internal override void Initialize(System.Drawing.Point beginPoint)
            {
                this.beginPoint_ = beginPoint;
                // The dragged item is whatever lies under the press point, looked up with fixed
                // items taking priority.
                this.dragItem_ = this.OwnerCtrl.ItemMaybeInsert(this.beginPoint_);
                this.moveLastTime_ = DateTime.Now;
                this.OwnerCtrl.BeginEventLoop();
            }

            /// <summary>
            /// Throttled to one step per 1,600,000 ticks, which is 160 ms because a tick is 100 ns.
            /// The scroll speed is therefore about 30 pixels per 160 ms, however often the loop
            /// calls in.
            /// </summary>
            protected internal override void OnEventLoop(MouseEventArgs e)
            {
                var p = new System.Drawing.Point(e.X, e.Y);
                var now = DateTime.Now;

                // 一定時間ごとにスクロールする
                if (now.Ticks - moveLastTime_.Ticks < 1600000)
                {
                    return;
                }

                this.moveLastTime_ = now;

                var item = this.OwnerCtrl.ItemMaybeInsert(p);

                // 非固定アイテムの上ではスクロールしない
                if (item != null && item.Type == HeaderItemType.Free)
                {
                    return;
                }

                // Direction follows the pointer relative to where the drag began: at or right of
                // the start it scrolls toward later free items, left of it toward earlier ones.
                // The Position setter clamps the result.
                if (this.beginPoint_.X <= p.X)
                {
                    this.OwnerCtrl.Position += lengthVelocity_;
                }
                else
                {
                    this.OwnerCtrl.Position -= lengthVelocity_;
                }
            }

            #endregion
        }

        /// <summary>
        /// Operator active while an item's width is changed by dragging its split grip. Each move
        /// adds the horizontal distance since the previous event to the item's Length, clamped to
        /// MinimumLength and MaximumLength. Release restores the normal operator and raises
        /// ItemLengthChanged.
        /// </summary>
        class MouseLengthMoveOperator : OperatableControlOperator
        {
            #region Field

            System.Drawing.Point beginPoint_;
            IHeaderItem resizeItem_;
            int beginItemLength_;

            #endregion

            #region Property

            public HeaderCtrl OwnerCtrl { get { return (this.OwnerControl as HeaderCtrl); } }

            #endregion

            #region Constructor

            public MouseLengthMoveOperator(OperatableControl headerCtrl)
                : base(headerCtrl)
            {
            }

            #endregion

            #region Method

            protected internal override bool OnMouseMove(MouseEventArgs e)
            {
                int length;

                // Right-fixed items are resized from their left edge, so moving the pointer left
                // widens them. Example: Length 80 and a move from x = 200 to x = 210 gives 90 for
                // a free or left-fixed item but 70 for a right-fixed one.
                if (this.resizeItem_.Type == HeaderItemType.RightFixed)
                {
                    length = this.resizeItem_.Length - (e.X - this.beginPoint_.X);
                }
                else
                {
                    length = this.resizeItem_.Length + (e.X - this.beginPoint_.X);
                }

                // The start point advances on every event, so each move applies only the increment
                // since the last one. After a clamp, reversing the pointer changes the length
                // again at once.
                this.beginPoint_.X = e.X;
                this.beginPoint_.Y = e.Y;

                if (this.resizeItem_.MaximumLength < length)
                {
                    length = this.resizeItem_.MaximumLength;
                }
                else if (length < this.resizeItem_.MinimumLength)
                {
                    length = this.resizeItem_.MinimumLength;
                }

                this.resizeItem_.Length = length;
                this.OwnerCtrl.Invalidate();

                return true;
            }

            protected internal override bool OnMouseUp(MouseEventArgs e)
            {
                this.OwnerCtrl.Cursor = Cursors.Default;
                this.OwnerCtrl.ToMouseNormalOperator();
                this.OwnerCtrl.Invalidate();
                // ItemLengthChanged is raised once per resize, on release, not on every move.
                this.OwnerCtrl.OnItemLengthChanged(EventArgs.Empty);

                return true;
            }

            /// <summary>
            /// A double-click is reported only when the point is inside the control and still on a
            /// grip; the event carries that item's Name.
            /// </summary>
            protected internal override void OnDoubleClick(MouseEventArgs e)
            {
                var p = new System.Drawing.Point(e.X, e.Y);
                var item = this.OwnerCtrl.HeaderItemResizeMaybe(p);

                if (this.OwnerCtrl.IsPosInDisplayRegion(p))
                {
                    if (item != null)
                    {
                        this.OwnerCtrl.OnVSplitDoubleClicked(new VSplitDoubleClickEventArgs(item.Name));
                    }
                }
            }

            protected internal override void Initialize(System.Drawing.Point beginPoint)
            {
                this.beginPoint_ = beginPoint;
                // Initialize is only reached after IsVSplit found a grip at the same point, so
                // this lookup finds an item.
                this.resizeItem_ = this.OwnerCtrl.HeaderItemResizeMaybe(this.beginPoint_);
                this.beginItemLength_ = this.resizeItem_.Length;
                this.OwnerCtrl.Cursor = Cursors.VSplit;
            }

            #endregion
        }

        /// <summary>
        /// Pairs an item with its client-area rectangle for hit testing; each rectangle spans the
        /// full control height and is rebuilt on each query.
        /// </summary>
        class HeaderItemRectangle
        {
            public IHeaderItem Item { get; set; }
            public Rectangle Rect { get; set; }
        }

        #endregion

        #region Field

        IContainer components_;

        /// <summary>
        /// The three operators are created once in the constructor and swapped into
        /// CurrentOperator. DrawHeader and DrawItem compare against them to decide what to draw.
        /// </summary>
        MouseNormalOperator mouseNormalOps_;
        MouseMoveOperator mouseMoveOps_;
        MouseLengthMoveOperator mouseLengthMoveOps_;

        // ドラッグ中のマウス位置
        System.Drawing.Point tmpMoveMousePos_;
        /// <summary>
        /// Scroll offset of the free band in pixels. A free item's x is TotalLeftFixedItemsLength -
        /// pos_ plus the lengths of the visible free items before it.
        /// </summary>
        int pos_;
        // アイテム名からインデックスを引くためのキャッシュ
        Dictionary<string, int> dispItemNameIndex_;

        /// <summary>
        /// Context menu that InitContextMenu rebuilds on each right-click; it is owned by
        /// components_ and disposed with it.
        /// </summary>
        ContextMenuStrip mnHeaderCtrl_;
        ToolStripMenuItem dispMenuToolStripMenuItem_;
        ToolStripSeparator menuSeparator2_;
        /// <summary>
        /// Caller-supplied menu items inserted after the first menu entry; the property keeps this
        /// array non-null.
        /// </summary>
        ToolStripMenuItem[] menuArbitraryItem3_ = new ToolStripMenuItem[0];
        /// <summary>
        /// Check items for the free columns, in the same order as GetItems(), so an index in this
        /// list is an index into that list.
        /// </summary>
        List<ToolStripMenuItem> showItems_ = new List<ToolStripMenuItem>();

        IHeaderSource source_;

        /// <summary>
        /// Width in pixels of the resize grip on each side of an item boundary.
        /// </summary>
        int spin_ = 8;
        bool sortEnabled_;

        #endregion

        #region Property

        public IHeaderSource Source
        {
            get { return this.source_; }
            // The handler is detached from the old source before the switch, so that source stops
            // rebuilding this control's index. The index is rebuilt for the new source before
            // subscribing.
            set
            {
                if (this.source_ != null)
                {
                    this.source_.Updated -= this.order_PropertyChanged;
                }
                this.source_ = value;
                this.InitializeItemNameIndex();
                if (this.source_ != null)
                {
                    this.source_.Updated += this.order_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// When false, clicks neither change the sort nor raise SortOrderChanged, and DrawItem
        /// draws no sort triangle.
        /// </summary>
        public bool SortEnabled
        {
            get { return this.sortEnabled_; }
            set { this.sortEnabled_ = value; }
        }

        public int Position
        {
            get { return this.pos_; }
            // Clamps to 0 and to the scroll range. Example: free items totalling 500, Width 300
            // and 50 pixels each of left- and right-fixed leave a 200-pixel band, so sum = 300 and
            // setting 400 stores 300. When the free items fit in the band, sum is negative and
            // only the lower bound applies. Every assignment repaints and raises PositionChanged,
            // even when the value is unchanged.
            set
            {
                this.pos_ = value;

                if (this.pos_ < 0)
                {
                    this.pos_ = 0;
                }
                else
                {
                    var sum = TotalFreeItemsLength - (this.Width - this.TotalLeftFixedItemsLength - this.TotalRightFixedItemsLength);
                    if (0 <= sum && sum < value)
                    {
                        this.pos_ = sum;
                    }
                }

                this.Invalidate();
                this.OnPositionChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Sums only visible free items with a positive Length, the same set that is drawn and
        /// hit-tested.
        /// </summary>
        public int TotalFreeItemsLength
        {
            get
            {
                var sum = 0;
                var items = this.GetItemsFreeContains();
                foreach (IHeaderItem item in items)
                {
                    sum += item.Length;
                }

                return sum;
            }
        }

        public int TotalLeftFixedItemsLength
        {
            get
            {
                var items = this.GetItemsLeftFixedContains();
                return this.GetLength(items);
            }
        }
        public int TotalRightFixedItemsLength
        {
            get
            {
                var items = this.GetItemsRightFixedContains();
                return this.GetLength(items);
            }
        }

        /// <summary>
        /// Names of all source items in source order, hidden and fixed ones included; empty when
        /// there is no source.
        /// </summary>
        public string[] ItemsName
        {
            get
            {
                if (this.Source == null)
                {
                    return new string[0];
                }

                return this.Source.Items.Select(_ => _.Name).ToArray();
            }
        }

        public string[] FreeItemsName
        {
            get
            {
                var items = GetItemsFreeContains();
                return items.Select(_ => _.Name).ToArray();
            }
        }

        /// <summary>
        /// Free items that lie at least partly in the band between the fixed areas. The tests are
        /// strict, so an item whose right edge lands exactly on the left-fixed boundary still
        /// counts.
        /// </summary>
        public string[] DisplayedFreeItemsName
        {
            get
            {
                var results = new List<string>();

                var items = this.GetItemsFreeContains();
                foreach (IHeaderItem item in items)
                {
                    int len = this.GetDisplayedPosition(item);
                    if (len + item.Length < this.TotalLeftFixedItemsLength)
                    {
                        continue;
                    }
                    if (this.Width - this.TotalRightFixedItemsLength < len)
                    {
                        continue;
                    }

                    results.Add(item.Name);
                }

                return results.ToArray();
            }
        }

        /// <summary>
        /// Left-fixed items are dropped only when they start right of the right-fixed area's left
        /// edge, which happens when the control is too narrow for both areas.
        /// </summary>
        public string[] DisplayedLeftFixedItemsName
        {
            get
            {
                var results = new List<string>();

                var items = this.GetItemsLeftFixedContains();
                foreach (IHeaderItem item in items)
                {
                    var len = this.GetDisplayedPosition(item);
                    if (this.Width - this.TotalRightFixedItemsLength < len)
                    {
                        continue;
                    }

                    results.Add(item.Name);
                }

                return results.ToArray();
            }
        }

        /// <summary>
        /// Right-fixed items are dropped only when they lie entirely left of x = 0, which happens
        /// when the control is narrower than the right-fixed total.
        /// </summary>
        public string[] DisplayedRightFixedItemsName
        {
            get
            {
                var results = new List<string>();

                var items = this.GetItemsRightFixedContains();
                foreach (IHeaderItem item in items)
                {
                    var len = this.GetDisplayedPosition(item);
                    if (len + item.Length < 0)
                    {
                        continue;
                    }

                    results.Add(item.Name);
                }

                return results.ToArray();
            }
        }

        /// <summary>
        /// Assigning null stores an empty array, so InitContextMenu can read Length without a
        /// check.
        /// </summary>
        public ToolStripMenuItem[] InsertContextMenuItems
        {
            get { return this.menuArbitraryItem3_; }
            set
            {
                this.menuArbitraryItem3_ = value;
                if (this.menuArbitraryItem3_ == null)
                {
                    this.menuArbitraryItem3_ = new ToolStripMenuItem[0];
                }
            }
        }

        #endregion

        #region Event

        public event EventHandler OrderChanged;

        public event EventHandler SortOrderChanged;

        public event EventHandler PositionChanged;

        public event EventHandler ItemLengthChanged;

        public event EventHandler ItemVisibleChanged;

        public delegate void VSplitDoubleClickEventHandler(object sender, VSplitDoubleClickEventArgs e);
        public event VSplitDoubleClickEventHandler VSplitDoubleClicked;

        #endregion

        #region Constructor

        /// <summary>
        /// The operators are built after InitializeComponent and the normal one is made current.
        /// The inherited scroll bars are hidden because scrolling is done through Position.
        /// </summary>
        public HeaderCtrl()
        {
            this.InitializeComponent();
            // operator の初期化
            this.mouseNormalOps_ = new MouseNormalOperator(this);
            this.mouseMoveOps_ = new MouseMoveOperator(this);
            this.mouseLengthMoveOps_ = new MouseLengthMoveOperator(this);

            this.dispItemNameIndex_ = new Dictionary<string, int>();

            this.CurrentOperator = this.mouseNormalOps_;

            this.HorizontalScrollBar.Visible = false;
            this.VerticalScrollBar.Visible = false;

            this.SortEnabled = true;
        }

        public HeaderCtrl(IHeaderSource source)
            : this()
        {
            this.Source = source;
        }

        #endregion
        #region Dispose

        /// <summary>
        /// components_ owns the context menu created in InitializeComponent.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components_ != null))
            {
                this.components_.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Method

        /// <summary>
        /// Applies the result of the column-visibility dialog. texts and hidden are parallel
        /// arrays. Each text is matched against free item texts with CR LF replaced by a space, the
        /// same form showMenu passes to the dialog, and the first match gets its Visible set from
        /// hidden and is queued. The source is rebuilt as all left-fixed items, then the matched
        /// free items in the order of texts, then all right-fixed items, so free items matching no
        /// text are left out. hidden must be at least as long as texts.
        /// </summary>
        public void SetHeaderItemsParameter(string[] texts, bool[] hidden)
        {
            var tmp_headerItems = new List<IHeaderItem>();
            var items = this.GetItems();
            var results = new string[items.Count];

            for (int i = 0; i < items.Count; i++)
            {
                results[i] = string.Copy(items[i].Text).Replace("\r\n", " ");
            }

            for (int i = 0; i < texts.Length; i++)
            {
                for (int j = 0; j < items.Count; j++)
                {
                    if (texts[i] == results[j])
                    {
                        items[j].Visible = !hidden[i];
                        tmp_headerItems.Add(items[j]);
                        break;
                    }
                }
            }

            var newItems = this.GetItemsLeftFixed();
            var rightItems = this.GetItemsRightFixed();
            foreach (IHeaderItem item in tmp_headerItems)
            {
                newItems.Add(item);
            }
            foreach (IHeaderItem item in rightItems)
            {
                newItems.Add(item);
            }

            this.Source.Items.Clear();
            this.Source.Items.AddRange(newItems);

            // The name index is rebuilt explicitly once the new order is in place.
            this.InitializeItemNameIndex();

            // All four change events are raised because order, visibility and the contents of the
            // free band may all have changed.
            this.OnOrderChanged(EventArgs.Empty);
            this.OnPositionChanged(EventArgs.Empty);
            this.OnItemLengthChanged(EventArgs.Empty);
            this.OnItemVisibleChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Returns the item's raw left x in client coordinates, which can be negative or lie under
        /// a fixed area; GetDisplayedPosition(string) clips it.
        /// </summary>
        public int GetPositionByName(string name)
        {
            IHeaderItem item = this.GetItemByName(name);
            int len = this.GetDisplayedPosition(item);

            return len;
        }

        /// <summary>
        /// The name must match an item; otherwise GetItemByName returns null and reading Length
        /// throws NullReferenceException.
        /// </summary>
        public int GetLengthByName(string name)
        {
            IHeaderItem item = this.GetItemByName(name);
            return item.Length;
        }

        /// <summary>
        /// Index among all source items, hidden and fixed ones included, taken from the cache kept
        /// by order_PropertyChanged; -1 for an unknown name.
        /// </summary>
        public int GetIndexByName(string name)
        {
            if (this.dispItemNameIndex_.ContainsKey(name))
            {
                return this.dispItemNameIndex_[name];
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// The index counts all source items, matching GetIndexByName.
        /// </summary>
        public string GetNameByIndex(int index)
        {
            var items = this.Source.Items;
            var item = items[index];

            return item.Name;
        }

        /// <summary>
        /// Like GetPositionByName, but moves a partly covered item's position to its first visible
        /// pixel. Example: with a left-fixed total of 50, a free item at x = 30 with Length 40
        /// spans 30 to 70, so 50 is returned.
        /// </summary>
        public int GetDisplayedPosition(string name)
        {
            var item = this.GetItemByName(name);
            var len = this.GetDisplayedPosition(item);

            // 左固定領域に一部が隠れている非固定アイテムは、見えている先頭位置を返す
            if (item.Type == HeaderItemType.Free)
            {
                if (len < this.TotalLeftFixedItemsLength &&
                    this.TotalLeftFixedItemsLength < len + item.Length)
                {
                    len = this.TotalLeftFixedItemsLength;
                }
            }
            // 左端で一部が隠れている右固定アイテムは 0 を返す
            else if (item.Type == HeaderItemType.RightFixed)
            {
                if (len < 0 && 0 < len + item.Length)
                {
                    len = 0;
                }
            }

            return len;
        }

        /// <summary>
        /// Visible width of an item after removing the parts hidden under the opposite fixed area
        /// or off the left edge. Example: Width 300, left-fixed 50, right-fixed 60 and a free item
        /// at x = 40 with Length 100. Ten pixels lie under the left area and its tail at 140 is
        /// left of 240, so 90 is returned. The result is never negative.
        /// </summary>
        public int GetDisplayedLength(string name)
        {
            var length = 0;
            var headLength = 0;
            var tailLength = 0;
            var item = this.GetItemByName(name);
            var displayHead = this.GetPositionByName(name);
            var displayTail = displayHead + item.Length;

            switch (item.Type)
            {
                case HeaderItemType.RightFixed:
                    {
                        // 先端が左端より手前にある場合
                        if (displayHead < 0)
                        {
                            headLength = -displayHead;
                        }
                    }
                    break;
                case HeaderItemType.LeftFixed:
                    {
                        // 末端が右固定領域に属している場合
                        if (this.Width - this.TotalRightFixedItemsLength <= displayTail)
                        {
                            tailLength = displayTail - (this.Width - this.TotalRightFixedItemsLength);
                        }
                    }
                    break;
                case HeaderItemType.Free:
                    {
                        // 先端が左固定領域に属している場合
                        if (displayHead < this.TotalLeftFixedItemsLength)
                        {
                            headLength = this.TotalLeftFixedItemsLength - displayHead;
                        }

                        // 末端が右固定領域に属している場合
                        if (this.Width - this.TotalRightFixedItemsLength <= displayTail)
                        {
                            tailLength = displayTail - (this.Width - this.TotalRightFixedItemsLength);
                        }
                    }
                    break;
            }

            length = item.Length - headLength - tailLength;
            if (length < 0)
            {
                length = 0;
            }

            return length;
        }

        /// <summary>
        /// Scrolls so a free item is fully shown; fixed items and fully visible items are left
        /// alone. If the item is hidden on the left, or too wide to fit when right-aligned, its
        /// left edge is aligned to the left-fixed boundary. Otherwise its right edge is aligned to
        /// the right-fixed boundary.
        /// </summary>
        public void FitDisplay(string name)
        {
            var item = this.GetItemByName(name);

            switch (item.Type)
            {
                case HeaderItemType.Free:
                    {
                        var tmp = this.GetFreeDisplayedPosition(item);

                        // 左固定領域に隠れている場合は先頭を合わせる
                        if (tmp < this.TotalLeftFixedItemsLength)
                        {
                            this.ItemFitDisplayLeft(item);
                        }
                        // 右固定領域に隠れている場合は末尾を合わせる
                        else if (this.Width - this.TotalRightFixedItemsLength < tmp + item.Length)
                        {
                            // length is how far the item overhangs the band's right edge. Example:
                            // band edge 240 and an item at 200 with Length 60 overhang by 20, so
                            // right-aligning would put its head at 180.
                            var length = tmp + item.Length - (this.Width - this.TotalRightFixedItemsLength);

                            // 末尾を合わせると先頭が隠れる場合は先頭を合わせる
                            if (tmp - length < this.TotalLeftFixedItemsLength)
                            {
                                this.ItemFitDisplayLeft(item);
                            }
                            else
                            {
                                this.ItemFitDisplayRight(item);
                            }
                        }
                    }
                    break;
            }
        }

        #region ProtectedMethod

        /// <summary>
        /// Raised from MouseLengthMoveOperator after a double-click on a grip.
        /// </summary>
        protected void OnVSplitDoubleClicked(VSplitDoubleClickEventArgs e)
        {
            if (this.VSplitDoubleClicked != null)
            {
                this.VSplitDoubleClicked(this, e);
            }
        }

        #endregion

        #region overrideMethod

        /// <summary>
        /// Right-fixed positions and the width of the free band depend on Width, so the whole
        /// header is repainted.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            // Nothing is drawn without a source, since every item query depends on it.
            if (this.Source != null)
            {
                this.DrawHeader(pe.Graphics);
            }
        }

        #endregion

        #region 補助

        /// <summary>
        /// Creates the context menu with the display entry, whose Click opens the visibility dialog
        /// through showMenu, and a separator; their texts and settings come from the class
        /// resources.
        /// </summary>
        private void InitializeComponent()
        {
            this.components_ = new Container();
            var resources = new ComponentResourceManager(typeof(HeaderCtrl));
            this.mnHeaderCtrl_ = new ContextMenuStrip(this.components_);
            this.dispMenuToolStripMenuItem_ = new ToolStripMenuItem();
            this.menuSeparator2_ = new ToolStripSeparator();
            this.mnHeaderCtrl_.SuspendLayout();
            this.SuspendLayout();
            //
            // contextMenuStrip
            //
            this.mnHeaderCtrl_.Items.AddRange(new ToolStripItem[] {
                this.dispMenuToolStripMenuItem_,
                this.menuSeparator2_});
            this.mnHeaderCtrl_.Name = "contextMenuStrip";
            resources.ApplyResources(this.mnHeaderCtrl_, "contextMenuStrip");
            //
            // toolStripMenuItem1
            //
            this.dispMenuToolStripMenuItem_.Name = "toolStripMenuItem1";
            resources.ApplyResources(this.dispMenuToolStripMenuItem_, "toolStripMenuItem1");
            this.dispMenuToolStripMenuItem_.Click += this.showMenu;
            //
            // toolStripSeparator
            //
            this.menuSeparator2_.Name = "toolStripSeparator";
            resources.ApplyResources(this.menuSeparator2_, "toolStripSeparator");
            //
            // HeaderCtrl
            //
            this.Name = "HeaderCtrl";
            this.mnHeaderCtrl_.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Sets Position so the item's left edge sits on the left-fixed boundary. Example: Position
        /// 100, left-fixed 50 and the item at x = 20. Its offset in the free band is 20 + 100 - 50
        /// = 70, so Position becomes 70 and the item is then drawn at 50 - 70 + 70 = 50.
        /// </summary>
        private void ItemFitDisplayLeft(IHeaderItem item)
        {
            if (item.Type != HeaderItemType.Free)
            {
                return;
            }

            var tmp = this.GetFreeDisplayedPosition(item);
            this.Position = tmp + this.Position - this.TotalLeftFixedItemsLength;
        }

        /// <summary>
        /// Sets Position so the item's right edge sits on the right-fixed boundary. tmp becomes the
        /// item's end offset within the free band, and Position is that offset minus the band
        /// width. Example: Width 300 and fixed totals 50 and 60 give a 190-pixel band, so an end
        /// offset of 250 gives Position 60.
        /// </summary>
        private void ItemFitDisplayRight(IHeaderItem item)
        {
            if (item.Type != HeaderItemType.Free)
            {
                return;
            }

            var tmp = this.GetFreeDisplayedPosition(item);

            tmp += this.Position - this.TotalLeftFixedItemsLength;
            tmp += item.Length;

            this.Position = -(this.Width - this.TotalRightFixedItemsLength - this.TotalLeftFixedItemsLength - tmp);
        }

        /// <summary>
        /// Reuses the Updated handler, so construction, source changes and SetHeaderItemsParameter
        /// all rebuild the map the same way.
        /// </summary>
        private void InitializeItemNameIndex()
        {
            this.order_PropertyChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Handler for the source's Updated event. It rebuilds the map from each item's Name to its
        /// position in Source.Items and repaints. Dictionary.Add throws ArgumentException if two
        /// items share a Name, so names must be unique.
        /// </summary>
        private void order_PropertyChanged(object sender, EventArgs e)
        {
            if (this.Source == null)
            {
                return;
            }

            this.dispItemNameIndex_.Clear();
            var index = 0;

            foreach (IHeaderItem item in this.Source.Items)
            {
                this.dispItemNameIndex_.Add(item.Name, index);

                index++;
            }

            this.Invalidate();
        }

        /// <summary>
        /// Rebuilds the menu on each right-click. It holds the display entry, any
        /// InsertContextMenuItems, a separator, then one check item per free item, hidden ones
        /// included, checked when visible. When only one free item is shown, that item's entry is
        /// disabled so the last visible column cannot be hidden, while hidden ones can still be
        /// shown again.
        /// </summary>
        private void InitContextMenu()
        {
            var items = this.GetItemsFreeContains();
            var headerItems = this.GetItems();

            this.showItems_.Clear();
            this.mnHeaderCtrl_.Items.Clear();

            // 見出し名表示のコンテキストメニューを作成する
            this.mnHeaderCtrl_.Items.Add(this.dispMenuToolStripMenuItem_);
            if (this.InsertContextMenuItems.Length > 0)
            {
                // 任意のメニューを追加する
                this.mnHeaderCtrl_.Items.AddRange(this.InsertContextMenuItems);
            }

            // セパレータを追加する
            this.mnHeaderCtrl_.Items.Add(this.menuSeparator2_);

            foreach (IHeaderItem item in headerItems)
            {
                var name = string.Copy(item.Text).Replace("\r\n", " ");

                var toolStripMenuItem = new ToolStripMenuItem(name);
                toolStripMenuItem.Checked = item.Visible;
                toolStripMenuItem.Click += this.menuCheckStateChange;

                if (items.Count == 1)
                {
                    toolStripMenuItem.Enabled = !item.Visible;
                }
                else
                {
                    toolStripMenuItem.Enabled = true;
                }

                this.mnHeaderCtrl_.Items.Add(toolStripMenuItem);
                this.showItems_.Add(toolStripMenuItem);
            }

            return;
        }

        /// <summary>
        /// Toggles the free item whose menu entry was clicked. The entry's index in showItems_ is
        /// used as an index into GetItems(), which holds only while the free items are unchanged
        /// since the menu was built.
        /// </summary>
        private void menuCheckStateChange(object sender, EventArgs e)
        {
            var headerItems = this.GetItems();

            if (!(sender is ToolStripMenuItem))
            {
                return;
            }

            var item = sender as ToolStripMenuItem;
            if (!this.showItems_.Contains(item))
            {
                return;
            }

            var headerItem = headerItems[this.showItems_.IndexOf(item)];

            headerItem.Visible = !headerItem.Visible;
            this.OnItemVisibleChanged(EventArgs.Empty);
            this.Invalidate();
        }

        /// <summary>
        /// Opens the visibility dialog modally with each free item's text, CR LF flattened to a
        /// space, and its hidden flag, in GetItems() order.
        /// </summary>
        private void showMenu(object sender, EventArgs e)
        {
            var headerItems = this.GetItems();

            var hidden = new bool[headerItems.Count];
            var items = new string[headerItems.Count];

            for (int i = 0; i < headerItems.Count; ++i)
            {
                items[i] = string.Copy(headerItems[i].Text).Replace("\r\n", " ");
                hidden[i] = !headerItems[i].Visible;
            }

            var dispHeaderCancel = new HeaderCtrlHideWindow(this, items, hidden);

            dispHeaderCancel.ShowDialog();
        }

        private void OnOrderChanged(EventArgs e)
        {
            if (this.OrderChanged != null)
            {
                this.OrderChanged(this, e);
            }
        }

        /// <summary>
        /// SortOrderChanged is suppressed while sorting is disabled.
        /// </summary>
        private void OnSortOrderChanged(EventArgs e)
        {
            if (this.SortEnabled != false && this.SortOrderChanged != null)
            {
                this.SortOrderChanged(this, e);
            }
        }

        private void OnPositionChanged(EventArgs e)
        {
            if (this.PositionChanged != null)
            {
                this.PositionChanged(this, e);
            }
        }

        private void OnItemLengthChanged(EventArgs e)
        {
            if (this.ItemLengthChanged != null)
            {
                this.ItemLengthChanged(this, e);
            }
        }

        private void OnItemVisibleChanged(EventArgs e)
        {
            if (this.ItemVisibleChanged != null)
            {
                this.ItemVisibleChanged(this, e);
            }
        }

        #region 本体定義物

        /// <summary>
        /// Linear search by Name over all source items; null when there is no source or no match.
        /// </summary>
        private IHeaderItem GetItemByName(string name)
        {
            IHeaderItem result_ = null;

            if (this.Source != null)
            {
                IHeaderItemCollection hearderItemCollection = this.Source.Items;

                foreach (IHeaderItem item in hearderItemCollection)
                {
                    if (item.Name == name)
                    {
                        result_ = item;
                        break;
                    }
                }
            }

            return result_;
        }

        private int GetLength(List<IHeaderItem> items)
        {
            var result = 0;

            foreach (IHeaderItem item in items)
            {
                result += item.Length;
            }

            return result;
        }

        /// <summary>
        /// Each switch installs the operator and then initializes it with the press point, so the
        /// operator's state is ready before the next mouse event arrives.
        /// </summary>
        private void ToMouseMoveOperator(System.Drawing.Point Pos)
        {
            this.CurrentOperator = this.mouseMoveOps_;
            this.CurrentOperator.Initialize(Pos);
        }

        private void ToMouseLengthMoveOperator(System.Drawing.Point Pos)
        {
            this.CurrentOperator = this.mouseLengthMoveOps_;
            this.CurrentOperator.Initialize(Pos);
        }

        /// <summary>
        /// Clearing Push here keeps a stale pressed look from coming back when the normal operator
        /// becomes current again.
        /// </summary>
        private void ToMouseNormalOperator()
        {
            this.CurrentOperator = this.mouseNormalOps_;
            this.mouseNormalOps_.Push = null;
            this.Invalidate();
            return;
        }

        /// <summary>
        /// Moves fromItem to just after toItem in Source.Items, removing it from its old place.
        /// Example: [A, B, C] with from C and to A becomes [A, C, B]. A null toItem means after the
        /// last item of the leading left-fixed run, or the very front when the list does not start
        /// with a left-fixed item.
        /// </summary>
        private void SwapItem(IHeaderItem fromItem, IHeaderItem toItem)
        {
            if (!this.CanSwap(fromItem, toItem))
            {
                return;
            }

            var tmpItem = new List<IHeaderItem>();
            var headerItem = this.Source.Items;

            if (toItem == null)
            {
                // 先頭に並ぶ左固定アイテムの直後に移動する
                IHeaderItem lastLeftFixed = null;
                foreach (IHeaderItem item in headerItem)
                {
                    if (item.Type != HeaderItemType.LeftFixed)
                    {
                        break;
                    }

                    lastLeftFixed = item;
                }
                toItem = lastLeftFixed;
            }

            // Reached only when there is no target and no leading left-fixed item, so the item
            // goes first and the loop below skips its old slot.
            if (toItem == null)
            {
                tmpItem.Add(fromItem);
            }

            foreach (IHeaderItem item in headerItem)
            {
                if (item != fromItem)
                {
                    tmpItem.Add(item);
                }

                if (item == toItem)
                {
                    tmpItem.Add(fromItem);
                }
            }

            headerItem.Clear();
            headerItem.AddRange(tmpItem.ToArray());
        }

        /// <summary>
        /// Rejects moves that would leave the order unchanged: the same item, a target that is
        /// already the item's direct predecessor, or a null target when the item is already first.
        /// Example: in [A, B, C], moving C after B is rejected because 2 - 1 = 1.
        /// </summary>
        private bool CanSwap(IHeaderItem fromItem, IHeaderItem toItem)
        {
            var result = true;

            if (fromItem == toItem)
            {
                result = false;
            }
            else
            {
                var fromIndex = this.Source.Items.IndexOf(fromItem);

                if (toItem == null)
                {
                    if (fromIndex == 0)
                    {
                        result = false;
                    }
                }
                else
                {
                    var toIndex = this.Source.Items.IndexOf(toItem);
                    if (fromIndex - 1 == toIndex)
                    {
                        result = false;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Tests only the free rectangles, which can extend under the fixed areas when scrolled.
        /// </summary>
        private bool IsInFreeItems(System.Drawing.Point p)
        {
            var isHeaderItems = false;

            foreach (HeaderItemRectangle item in this.GetFreeItemRectangles())
            {
                if (item.Rect.Contains(p))
                {
                    isHeaderItems = true;
                    break;
                }
            }

            return isHeaderItems;
        }

        /// <summary>
        /// Decides whether DrawHeader shows an insertion line and whether a drop is performed. Any
        /// fixed item is an accepted drop point. Over a free item, the left half is always
        /// accepted, and the right half only when the neighbour at its right edge is free or
        /// absent.
        /// </summary>
        private bool CanDrop(System.Drawing.Point p)
        {
            var item = this.ItemMaybeInsert(p);

            if (item != null && item.Type == HeaderItemType.LeftFixed)
            {
                return true;
            }

            if (item != null && item.Type == HeaderItemType.RightFixed)
            {
                return true;
            }

            HeaderItemRectangle itemRect = null;
            foreach (HeaderItemRectangle rect in this.GetFreeItemRectangles())
            {
                if (rect.Rect.Contains(p))
                {
                    item = rect.Item;
                    itemRect = rect;
                    break;
                }
            }

            if (item == null)
            {
                return false;
            }

            // アイテムの左半分ならばドロップできる
            if (p.X <= itemRect.Rect.X + itemRect.Rect.Width / 2)
            {
                return true;
            }

            // 右半分ならば右隣が固定アイテムでない場合にドロップできる
            var nextItem = this.ItemMaybeInsert(new System.Drawing.Point(itemRect.Rect.X + itemRect.Rect.Width, itemRect.Rect.Y));
            if (nextItem == null)
            {
                return true;
            }

            return (nextItem.Type == HeaderItemType.Free);
        }

        /// <summary>
        /// Client rectangle test; points on the right or bottom edge count as outside.
        /// </summary>
        private bool IsPosInDisplayRegion(Point p)
        {
            var rect = new System.Drawing.Rectangle(0, 0, this.Width, this.Height);

            return rect.Contains(p);
        }

        /// <summary>
        /// Returns the visible item drawn at p, or null when p hits no item. Fixed rectangles are
        /// searched first because scrolled free items can lie under the fixed areas, which are
        /// drawn on top.
        /// </summary>
        private IHeaderItem ItemMaybeInsert(System.Drawing.Point p)
        {
            IHeaderItem result = null;

            // 固定領域内
            foreach (HeaderItemRectangle item in this.GetFixedItemRectangles())
            {
                if (item.Rect.Contains(p))
                {
                    result = item.Item;
                    break;
                }
            }

            if (result != null)
            {
                return result;
            }

            // 非固定領域内
            foreach (HeaderItemRectangle item in this.GetFreeItemRectangles())
            {
                if (item.Rect.Contains(p))
                {
                    result = item.Item;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the item after which a dropped item is inserted, with null meaning the front of
        /// the free band. A left-fixed hit maps to null. A right-fixed hit maps to the last
        /// displayed free item, or to the right-fixed item itself when none is displayed. Over a
        /// free item, the right half maps to that item and the left half to the previous free item,
        /// or to null for the first one. Callers check CanDrop first, so p is on an item.
        /// </summary>
        private IHeaderItem GetDropTargetItem(System.Drawing.Point p)
        {
            var result = this.ItemMaybeInsert(p);

            if (result.Type == HeaderItemType.LeftFixed)
            {
                return null;
            }

            // 右固定アイテムの場合は表示されている最後の非固定アイテムの後ろに入れる
            if (result.Type == HeaderItemType.RightFixed)
            {
                var names = this.DisplayedFreeItemsName;
                if (names.Length > 0)
                {
                    result = this.GetItemByName(names[names.Length - 1]);
                }

                return result;
            }

            var rects = this.GetFreeItemRectangles();
            HeaderItemRectangle itemRect = null;
            foreach (HeaderItemRectangle rect in rects)
            {
                if (rect.Rect.Contains(p))
                {
                    result = rect.Item;
                    itemRect = rect;
                    break;
                }
            }

            if (result == null)
            {
                return null;
            }

            // 右半分ならばそのアイテムの後ろに入れる
            if (itemRect.Rect.X + itemRect.Rect.Width / 2 < p.X)
            {
                // The probe is at the item's right edge, which Rectangle.Contains excludes from
                // this item and includes in the next, so it hits the neighbour, with fixed items
                // winning the lookup.
                var nextItem = this.ItemMaybeInsert(new System.Drawing.Point(itemRect.Rect.X + itemRect.Rect.Width, itemRect.Rect.Y));
                // A fixed neighbour yields null; CanDrop refuses this case, so drops never use it.
                if (nextItem != null && nextItem.Type != HeaderItemType.Free)
                {
                    result = null;
                }

                return result;
            }

            // 左半分ならば左隣のアイテムの後ろに入れる
            var index = rects.IndexOf(itemRect);
            if (index == 0)
            {
                return null;
            }

            return rects[index - 1].Item;
        }

        /// <summary>
        /// Finds the item a grip at p would resize, with spin_ pixels of tolerance. First, a
        /// right-fixed item starting within spin_ to the right of p is returned, since those items
        /// resize at their left edge. Otherwise, near the right edge of the item under p that item
        /// is returned, and near its left edge the previous visible item in source order is
        /// returned; right-fixed results of these two tests give null. Example: with spin_ 8 and a
        /// free item spanning 100 to 180, x = 175 returns it and x = 104 returns the item before
        /// it.
        /// </summary>
        private IHeaderItem HeaderItemResizeMaybe(System.Drawing.Point p)
        {
            IHeaderItem result = null;

            // 右固定アイテムは左端でサイズを変更する
            result = this.ItemMaybeInsert(new System.Drawing.Point(p.X + this.spin_, p.Y));
            if (result != null && result.Type == HeaderItemType.RightFixed)
            {
                int rightItPos = this.GetDisplayedPosition(result);
                if (rightItPos + this.spin_ >= p.X)
                {
                    return result;
                }
            }

            result = this.ItemMaybeInsert(new System.Drawing.Point(p.X, p.Y));
            if (result == null)
            {
                return null;
            }

            int leftItPos = this.GetDisplayedPosition(result);
            if (leftItPos + result.Length - this.spin_ <= p.X && p.X <= leftItPos + result.Length)
            {
                if (result.Type == HeaderItemType.RightFixed)
                {
                    result = null;
                }

                return result;
            }

            if (leftItPos <= p.X && p.X <= leftItPos + this.spin_)
            {
                result = this.GetPreviousVisibleItem(result);
                if (result != null && result.Type == HeaderItemType.RightFixed)
                {
                    result = null;
                }

                return result;
            }

            return null;
        }

        /// <summary>
        /// Returns the last item before item in source order whose Visible is true, whatever its
        /// type or Length. It returns null when item is first, when no earlier item is visible, or
        /// when there is no source.
        /// </summary>
        private IHeaderItem GetPreviousVisibleItem(IHeaderItem item)
        {
            IHeaderItem result = null;

            if (this.Source != null)
            {
                IHeaderItemCollection hearderItemCollection = this.Source.Items;

                foreach (IHeaderItem n_item in hearderItemCollection)
                {
                    if (n_item == item)
                    {
                        break;
                    }

                    if (n_item.Visible)
                    {
                        result = n_item;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The methods without Contains return every item of the type, hidden ones included; the
        /// Contains variants keep only visible items with a positive Length. Both keep source
        /// order.
        /// </summary>
        private List<IHeaderItem> GetItems()
        {
            return this.GetItems(HeaderItemType.Free, true);
        }

        private List<IHeaderItem> GetItemsLeftFixed()
        {
            return this.GetItems(HeaderItemType.LeftFixed, true);
        }

        private List<IHeaderItem> GetItemsRightFixed()
        {
            return this.GetItems(HeaderItemType.RightFixed, true);
        }

        private List<IHeaderItem> GetItemsFreeContains()
        {
            return this.GetItems(HeaderItemType.Free, false);
        }

        private List<IHeaderItem> GetItemsLeftFixedContains()
        {
            return this.GetItems(HeaderItemType.LeftFixed, false);
        }

        private List<IHeaderItem> GetItemsRightFixedContains()
        {
            return this.GetItems(HeaderItemType.RightFixed, false);
        }

        /// <summary>
        /// When not is true, the type is the only filter; otherwise the item must also be Visible
        /// with a Length above zero. Returns an empty list when there is no source.
        /// </summary>
        private List<IHeaderItem> GetItems(HeaderItemType constraint, bool not)
        {
            var list = new List<IHeaderItem>();

            if (this.Source != null)
            {
                IHeaderItemCollection hearderItemCollection = this.Source.Items;

                foreach (IHeaderItem collectionItem in hearderItemCollection)
                {
                    if (collectionItem.Type == constraint)
                    {
                        if (not)
                        {
                            list.Add(collectionItem);
                        }
                        else
                        {
                            if (collectionItem.Visible && collectionItem.Length > 0)
                            {
                                list.Add(collectionItem);
                            }
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Lays visible free items out left to right, starting at TotalLeftFixedItemsLength -
        /// Position. Example: left-fixed 50, Position 30 and lengths 100 and 80 give rectangles at
        /// x = 20 and x = 120. These may extend under the fixed areas or past the control.
        /// </summary>
        private List<HeaderItemRectangle> GetFreeItemRectangles()
        {
            var list = new List<HeaderItemRectangle>();
            var tgtHeaderItems = this.GetItemsFreeContains();
            var leftPos = -Position + TotalLeftFixedItemsLength;

            foreach (IHeaderItem tgtHeaderItem in tgtHeaderItems)
            {
                var itemRectHeader = new HeaderItemRectangle { Rect = new Rectangle(leftPos, 0, tgtHeaderItem.Length, this.Height), Item = tgtHeaderItem };

                list.Add(itemRectHeader);
                leftPos += tgtHeaderItem.Length;
            }

            return list;
        }

        /// <summary>
        /// Right-fixed rectangles are listed first, laid from Width leftward with the last item at
        /// the far right, then left-fixed ones from x = 0. ItemMaybeInsert takes the first match,
        /// so right-fixed items win where the two areas overlap.
        /// </summary>
        private List<HeaderItemRectangle> GetFixedItemRectangles()
        {
            var list = new List<HeaderItemRectangle>();

            // 右固定領域
            var headerItems = this.GetItemsRightFixedContains();
            var rightPos = this.Width;

            for (int i = headerItems.Count - 1; i >= 0; --i)
            {
                var item = headerItems[i];
                var itemRectHeader = new HeaderItemRectangle { Rect = new Rectangle(rightPos - item.Length, 0, item.Length, this.Height), Item = item };
                list.Add(itemRectHeader);

                rightPos -= item.Length;
            }

            // 左固定領域
            var orderHeaderItems = this.GetItemsLeftFixedContains();
            var leftPos = 0;

            foreach (IHeaderItem item in orderHeaderItems)
            {
                var itemRectHeader = new HeaderItemRectangle { Rect = new Rectangle(leftPos, 0, item.Length, this.Height), Item = item };
                list.Add(itemRectHeader);

                leftPos += item.Length;
            }

            return list;
        }

        /// <summary>
        /// Computes a free item's x from its offset in the free band; for an item not among the
        /// visible free items, it returns the end of the band.
        /// </summary>
        private int GetFreeDisplayedPosition(IHeaderItem tgtHeaderItem)
        {
            var dispPos = 0;
            dispPos = -this.Position + this.TotalLeftFixedItemsLength;
            var allItems = this.GetItemsFreeContains();

            foreach (IHeaderItem item in allItems)
            {
                if (item == tgtHeaderItem)
                {
                    break;
                }

                dispPos += item.Length;
            }

            return dispPos;
        }

        /// <summary>
        /// Looks for the item among visible free items, then left-fixed, then right-fixed, and
        /// returns its left x. Example: Width 300 with right-fixed lengths 40 then 60 puts the
        /// second at 240 and the first at 200. An item found in none of the lists gets Width minus
        /// the right-fixed total.
        /// </summary>
        private int GetDisplayedPosition(IHeaderItem tgtHeaderItem)
        {
            var dispPos = 0;

            dispPos = -this.Position + this.TotalLeftFixedItemsLength;
            foreach (IHeaderItem item in this.GetItemsFreeContains())
            {
                if (item == tgtHeaderItem)
                {
                    return dispPos;
                }

                dispPos += item.Length;
            }

            dispPos = 0;
            foreach (IHeaderItem item in this.GetItemsLeftFixedContains())
            {
                if (item == tgtHeaderItem)
                {
                    return dispPos;
                }

                dispPos += item.Length;
            }

            dispPos = this.Width;
            var rightItems = this.GetItemsRightFixedContains();
            rightItems.Reverse();
            foreach (IHeaderItem item in rightItems)
            {
                dispPos -= item.Length;

                if (item == tgtHeaderItem)
                {
                    return dispPos;
                }
            }

            return dispPos;
        }

        /// <summary>
        /// Does nothing while sorting is disabled. Clicking a new item makes it the SortItem with
        /// the first entry of its SortOrders; clicking the current SortItem advances to the next
        /// entry, wrapping to the first. Example: with SortOrders {Ascending, Descending}, repeated
        /// clicks alternate. If the current SortOrder is not in the list, nothing changes.
        /// </summary>
        private void ChangeSortOrder(IHeaderItem item)
        {
            if (!this.SortEnabled)
            {
                return;
            }

            var sort = item.SortOrders.ToArray();

            if (this.Source == null)
            {
                return;
            }

            // 別のアイテムならばそのアイテムの最初の並び順にする
            if (item != this.Source.SortItem)
            {
                this.Source.SortItem = item;
                this.Source.SortOrder = sort[0];
                return;
            }

            // 同じアイテムならば次の並び順にする
            for (int i = 0; i < sort.Length; ++i)
            {
                if (this.Source.SortOrder == sort[i])
                {
                    if (i == sort.Length - 1)
                    {
                        this.Source.SortOrder = sort[0];

                        return;
                    }
                    this.Source.SortOrder = sort[i + 1];

                    return;
                }
            }
        }

        #endregion
        #region SplitMethod

        /// <summary>
        /// Draws free items first, then left- and right-fixed items over them, so scrolled free
        /// items are covered at both ends. During a drag it adds a two-pixel insertion line,
        /// clamped to the visible band, at the right edge of the drop target, or at the start of
        /// the free band when the target is null.
        /// </summary>
        private void DrawHeader(System.Drawing.Graphics g)
        {
            var pos = this.TotalLeftFixedItemsLength;

            foreach (IHeaderItem item in this.GetItemsFreeContains())
            {
                this.DrawItem(g, item, pos - this.Position);

                pos += item.Length;
            }

            // 左固定領域を描画する
            pos = 0;

            foreach (IHeaderItem item in this.GetItemsLeftFixedContains())
            {
                this.DrawItem(g, item, pos);

                pos += item.Length;
            }

            // 右固定領域を描画する
            var rightItems = this.GetItemsRightFixedContains();
            rightItems.Reverse();
            pos = this.Width;

            foreach (IHeaderItem item in rightItems)
            {
                pos -= item.Length;

                this.DrawItem(g, item, pos);
            }

            // ドラッグ中は挿入位置に線を描く
            if (this.CurrentOperator != this.mouseMoveOps_)
            {
                return;
            }

            if (!this.CanDrop(this.tmpMoveMousePos_))
            {
                return;
            }

            var insertItem = this.GetDropTargetItem(this.tmpMoveMousePos_);
            int linePos;
            int length;

            if (insertItem == null)
            {
                length = 0;
                linePos = -this.Position + this.TotalLeftFixedItemsLength;
            }
            else
            {
                length = insertItem.Length;
                linePos = this.GetFreeDisplayedPosition(insertItem);
            }

            // A line that would fall under a fixed area is pinned to the nearest band edge.
            // Example: with left-fixed 50, a target ending at x = 30 puts the line at 50.
            if (length + linePos < this.TotalLeftFixedItemsLength)
            {
                length = 0;
                linePos = this.TotalLeftFixedItemsLength;
            }
            else if (this.Width - this.TotalRightFixedItemsLength <= linePos + length)
            {
                length = 0;
                linePos = this.Width - this.TotalRightFixedItemsLength;
            }

            if (!this.IsPosInDisplayRegion(this.tmpMoveMousePos_))
            {
                return;
            }

            var tPos = linePos + length;
            // Two one-pixel lines at tPos - 1 and tPos make a two-pixel line that straddles the
            // boundary.
            g.DrawLine(SystemPens.Highlight, tPos - 1, 0, tPos - 1, this.Height);
            g.DrawLine(SystemPens.Highlight, tPos, 0, tPos, this.Height);
        }

        /// <summary>
        /// Draws one item as a header button at x = pos across the full height. The current sort
        /// item gets a sort triangle. The text is bottom-aligned and trimmed with an ellipsis.
        /// </summary>
        private void DrawItem(System.Drawing.Graphics g, IHeaderItem item, int pos)
        {
            if (item.Length == 0)
            {
                return;
            }

            ButtonState s = ButtonState.Normal;
            var sortOrder = this.Source.SortOrder;

            // 押されているアイテムとドラッグ中のアイテムは押された状態で描く
            if (this.mouseNormalOps_ == this.CurrentOperator &&
                this.mouseNormalOps_.Push == item)
            {
                s = ButtonState.Pushed;
            }
            else if (this.mouseMoveOps_ == this.CurrentOperator &&
                     this.mouseMoveOps_.DragItem == item)
            {
                s = ButtonState.Pushed;
            }

            var r = new Rectangle(pos, 0, item.Length, this.Height);

            // Falls back to the classic button when visual styles are not available.
            if (VisualStyleRenderer.IsSupported)
            {
                DrawButton(g, r, s);
            }
            else
            {
                ControlPaint.DrawButton(g, r, s);
            }

            var isSortItem = this.SortEnabled &&
                item == this.Source.SortItem &&
                sortOrder != SortOrder.None;

            // 並び順を示す三角形を描く
            var arrowPos = item.Length;
            if (isSortItem)
            {
                // The triangle goes 8 pixels after the measured text, which is measured in the
                // item width less 22; if that would pass the limit, it is pinned 18 pixels from
                // the item's right edge. Example: Length 100 at pos 0 with text 40 wide puts it at
                // x = 48, while text 75 wide gives 83 > 78 and puts it at 82.
                var textLength = item.Length - 22;
                var textSize = g.MeasureString(item.Text, this.Font, textLength, new StringFormat(StringFormatFlags.NoWrap));
                arrowPos = pos + (int)textSize.Width + 8;
                var top = this.Height - 14;

                if (pos + textLength < arrowPos)
                {
                    arrowPos = pos + item.Length - 18;
                }

                // The triangles are 12 pixels wide and 7 high, anchored 14 pixels above the
                // bottom. Ascending fills outer, which points up; any other order fills inner,
                // which points down.
                var outer = new List<System.Drawing.Point>();
                outer.Add(new Point(arrowPos, 7 + top));
                outer.Add(new Point(12 + arrowPos, 7 + top));
                outer.Add(new Point(6 + arrowPos, top));
                outer.Add(new Point(arrowPos, 7 + top));

                var inner = new List<System.Drawing.Point>();
                inner.Add(new Point(1 + arrowPos, 1 + top));
                inner.Add(new Point(12 + arrowPos, 1 + top));
                inner.Add(new Point(6 + arrowPos, 7 + top));
                inner.Add(new Point(1 + arrowPos, 1 + top));

                var brush = new System.Drawing.SolidBrush(System.Drawing.SystemColors.ControlDark);

                if (sortOrder == SortOrder.Ascending)
                {
                    g.FillPolygon(brush, outer.ToArray());
                }
                else
                {
                    g.FillPolygon(brush, inner.ToArray());
                }
            }

            var len = item.Length;

            // The text area is narrowed so the text does not run under the triangle.
            if (isSortItem)
            {
                if (arrowPos == item.Length)
                {
                    len -= 22;
                }
                else
                {
                    len -= 20;
                }
            }

            var h = this.Height;

            // Skips the text when nothing would remain after the one-pixel inset on each side.
            if (len <= 2 || h <= 2)
            {
                return;
            }

            var sf = new StringFormat(StringFormatFlags.NoWrap);

            sf.Alignment = StringAlignment.Near;
            switch (item.Alignment)
            {
                case System.Windows.Forms.HorizontalAlignment.Center:
                    {
                        sf.Alignment = StringAlignment.Center;
                    }
                    break;
                case System.Windows.Forms.HorizontalAlignment.Right:
                    {
                        sf.Alignment = StringAlignment.Far;
                    }
                    break;
            }

            sf.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            sf.LineAlignment = StringAlignment.Far;
            g.DrawString(item.Text, this.Font, System.Drawing.SystemBrushes.WindowText,
                new RectangleF(pos + 1, 1, len - 2, h - 2), sf);
        }

        /// <summary>
        /// Uses the system header item element, pressed or normal, for the background only;
        /// DrawItem draws the text and triangle.
        /// </summary>
        private void DrawButton(System.Drawing.Graphics g, System.Drawing.Rectangle r, ButtonState s)
        {
            VisualStyleRenderer renderer = null;
            if (s == ButtonState.Pushed)
            {
                // アイテムが押された場合
                renderer = new VisualStyleRenderer(VisualStyleElement.Header.Item.Pressed);
            }
            else
            {
                renderer = new VisualStyleRenderer(VisualStyleElement.Header.Item.Normal);
            }

            renderer.DrawBackground(g, r);
        }

        #endregion
        #endregion
        #endregion
    }
}
