/*
 * Draws and drives the scrollable item area of a list control that sits below a separate header
 * control, taking its settings, items, item layout, selection and editor lookups from an owning
 * ListCtrl. Column geometry is cached from the header into a name-keyed table, which is rebuilt
 * when the header raises layout events, when its source changes, and after items are sorted or
 * updated. Item interaction is handed to one of four operator objects, which are created once and
 * swapped in with a starting point. Positions exist in two spaces: logical, where items have fixed
 * coordinates, and client, shifted by the scroll offset. The vertical scroll bar counts items
 * while the horizontal one counts pixels of the free columns, and UpdateScrollBar ties these
 * together by deciding bar visibility, clamping values and setting ranges.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BraraTia.SoundFoundation.Management;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    public partial class ListCtrlCore : OperatableControl, IInplaceOwner
    {
        HeaderCtrl headerCtrl;
        ExchangeOperator exchangeOperator;
        SelectItemOperator selectItemOperator;
        SelectSubItemOperator selectSubItemOperator;
        MoveOperator moveOperator;
        /// <summary>
        /// Caret position as an item plus a sub-item name; a null item means there is no caret.
        /// </summary>
        IListItem caretItem;
        string caretSubItemName;
        bool caretVisible;
        /// <summary>
        /// Anchor position, kept separately from the caret; anchorEnabled is cleared whenever the
        /// caret is reset.
        /// </summary>
        IListItem anchorItem;
        string anchorSubItemName;
        bool anchorEnabled;
        /// <summary>
        /// Second remembered position next to the anchor, cleared together with the caret in
        /// InitializeCaret.
        /// </summary>
        IListItem shiftItem;
        string shiftSubItemName;
        bool shiftEnabled;
        RubberBandKinds rubberBandKind;
        bool rubberBanding;
        bool dragging;
        IListItem dropTargetItem;
        ListItemInPosition dropPosition;
        InplaceEditor editor;
        IListItem playingItem;
        string playingSubItemName;
        Brush backgroundBrush;
        Brush textBrush;
        Brush selectedBackgroundBrush;
        Brush selectedTextBrush;
        Brush unfocusedBackgroundBrush;
        Brush unfocusedTextBrush;
        Brush playingBackgroundBrush;
        Pen dashLinePen;
        bool editReserved;
        bool immediateEditReserved;
        bool keyProcessed;
        Keys reservedKey;
        /// <summary>
        /// Column geometry keyed by column name, holding only the columns the header currently
        /// displays; rebuilt by UpdateColumnInfos.
        /// </summary>
        Dictionary<string, ColumnInfo> columnInfos;
        ListItemDashLineDictionary dashLines;
        ListCtrl ownerCtrl;
        int horizontalScrollBarSmallChange;
        int verticalScrollBarSmallChange;
        /// <summary>
        /// Index range fields start at -1.
        /// </summary>
        int beginItemIndex = -1;
        int endItemIndex = -1;
        int beginColumnIndex = -1;
        int endColumnIndex = -1;
        /// <summary>
        /// Inclusive right pixel of the last displayed free column, or -1 when no free column is
        /// displayed.
        /// </summary>
        int lastFreeColumnRight = -1;
        System.Text.StringBuilder immediateEditBuffer = new System.Text.StringBuilder();

        /// <summary>
        /// Operators and the column table are created here, so they exist before any header or
        /// owner is attached; UpdateColumnInfos returns early while no header is set.
        /// </summary>
        public ListCtrlCore()
            : base()
        {
            this.CreateGraphicContext();

            this.exchangeOperator = new ExchangeOperator( this );
            this.selectItemOperator = new SelectItemOperator( this );
            this.selectSubItemOperator = new SelectSubItemOperator( this );
            this.moveOperator = new MoveOperator( this );
            // The exchange operator is the starting operator until a ChangeOperatorTo method swaps
            // it.
            this.CurrentOperator = this.exchangeOperator;

            // Horizontal steps are in pixels and vertical steps are in items, matching what each
            // bar's value measures.
            this.HorizontalScrollBarSmallChange = 4;
            this.VerticalScrollBarSmallChange = 1;

            this.columnInfos = new Dictionary<string, ColumnInfo>();
            this.UpdateColumnInfos();
            this.dashLines = new ListItemDashLineDictionary();
        }

        #region Property

        public ListCtrl OwnerCtrl
        {
            get
            {
                return this.ownerCtrl;
            }
            set
            {
                this.ownerCtrl = value;
            }
        }

        public HeaderCtrl HeaderCtrl
        {
            get
            {
                return this.headerCtrl;
            }
            // Handlers are detached from the previous header before the new one is stored, so a
            // replaced header no longer triggers layout refreshes or sorts on this control.
            set
            {
                if( this.headerCtrl != null )
                {
                    this.headerCtrl.OrderChanged -= this.OnHeaderLayoutChanged;
                    this.headerCtrl.SortOrderChanged -= this.OnSortRequested;
                    headerCtrl.PositionChanged -= OnHeaderPositionChanged;
                    headerCtrl.ItemLengthChanged -= OnHeaderLayoutChanged;
                    headerCtrl.ItemVisibleChanged -= OnHeaderLayoutChanged;
                    headerCtrl.Resize -= OnColumnInfosUpdateRequested;
                    headerCtrl.VSplitDoubleClicked -= OnHeaderVSplitDoubleClick;
                }
                this.headerCtrl = value;

                if( value != null )
                {
                    value.OrderChanged += OnHeaderLayoutChanged;
                    value.SortOrderChanged += OnSortRequested;
                    value.PositionChanged += OnHeaderPositionChanged;
                    value.ItemLengthChanged += OnHeaderLayoutChanged;
                    value.ItemVisibleChanged += OnHeaderLayoutChanged;
                    value.Resize += OnColumnInfosUpdateRequested;
                    value.VSplitDoubleClicked += OnHeaderVSplitDoubleClick;
                }
            }
        }

        public IHeaderSource HeaderSource
        {
            get
            {
                return this.headerCtrl.Source;
            }
            // The header must already be set; the column table is rebuilt at once because a new
            // source can change the displayed columns.
            set
            {
                this.headerCtrl.Source = value;
                this.UpdateColumnInfos();
            }
        }

        /// <summary>
        /// Places the header at the top with the given height and fills the rest of the owner with
        /// this control; for example an owner 400 high with height 24 gives this control y 24 and
        /// height 376.
        /// </summary>
        public void ResizeHeaderHeight( int height )
        {
            this.HeaderCtrl.Bounds = new Rectangle( 0, 0, this.HeaderCtrl.Width, height );
            this.Bounds = new Rectangle( 0, height, OwnerCtrl.Width, OwnerCtrl.Height - height );
        }

        /// <summary>
        /// Clears the caret before calling CaretMarker, disables the anchor and forgets the shift
        /// position, leaving no caret until one of the SetCaret overloads is called.
        /// </summary>
        public void InitializeCaret()
        {
            this.caretItem = null;
            this.caretSubItemName = null;
            this.CaretMarker();
            this.anchorEnabled = false;
            this.shiftItem = null;
            this.shiftSubItemName = null;
        }

        /// <summary>
        /// Puts the caret on the first item in the current layout; an empty list leaves the caret
        /// unchanged.
        /// </summary>
        public void SetCaret()
        {
            IListItemInfo[] infos = this.ItemInfos;
            if( infos.Length <= 0 ) return;
            MoveCaret( infos[ 0 ].Item );
        }

        public void SetCaret( IListItem item )
        {
            MoveCaret( item );
        }

        /// <summary>
        /// Sorting needs a header source, a sort column and a column style for that column; if any
        /// of these is missing, nothing happens. The style supplies the sub-item type so the items
        /// source can compare values by type.
        /// </summary>
        public void Sort()
        {
            if( HeaderCtrl.Source == null ) return;
            if( this.HeaderCtrl.Source.SortItem == null ) return;

            string name = this.HeaderCtrl.Source.SortItem.Name;
            System.Windows.Forms.SortOrder sortOrder = this.HeaderCtrl.Source.SortOrder;
            ListColumnStyle style = this.GetColumnStyle( name );
            if (style == null)
            {
                return;
            }
            Type subItemType = style.SubItemType;

            ItemsSource.Sort(name, subItemType, sortOrder);

            // Sorting moves items, so column data, scroll ranges and the painted area are all
            // refreshed afterwards.
            this.UpdateColumnInfos();
            this.UpdateScrollBar();
            this.Invalidate();
        }

        /// <summary>
        /// Call after the item layout changes; a caret whose item has no layout info any more is
        /// dropped, so later caret moves do not start from a removed item.
        /// </summary>
        public void UpdatedInfos()
        {
            if( this.GetItemInfo( this.caretItem ) == null )
            {
                this.caretItem = null;
                this.caretSubItemName = null;
            }
            UpdateColumnInfos();
            UpdateScrollBar();
            this.Invalidate();
        }

        public void ClearDashLine()
        {
            this.dashLines.Clear();
            this.Invalidate();
        }

        /// <summary>
        /// Replaces the dash-line marks with one mark per selected sub-item of every selected item.
        /// Unlike ClearDashLine, it does not invalidate, so a repaint has to come from elsewhere.
        /// </summary>
        public void SetDashLineBySelectedSubItem()
        {
            ListItemSelectedDictionary selectedItems = GetItemSelecteds();
            ListItemSelectedState eachState = null;

            dashLines.Clear();

            foreach( IListItem item in selectedItems.Keys )
            {
                eachState = selectedItems[ item ];
                foreach( string name in eachState.SubSelected )
                {
                    this.dashLines.Mark( item, name );
                }
            }
        }
        #endregion

        /// <summary>
        /// These pass-through properties read the owner's settings and need OwnerCtrl to be set.
        /// </summary>
        public bool ReadOnly
        {
            get { return OwnerCtrl.ReadOnly; }
        }

        public bool AllowDragItem
        {
            get { return OwnerCtrl.AllowDragItem; }
        }

        public bool ClickedOutsideUnselectItem
        {
            get { return OwnerCtrl.ClickedOutsideUnselectItem; }
        }

        public bool FollowSelectedItemToCaret
        {
            get { return OwnerCtrl.FollowSelectedItemToCaret; }
        }

        public bool InterlockSelectedItemAndSubItem
        {
            get { return OwnerCtrl.InterlockSelectedItemAndSubItem; }
        }

        public bool StopCaretLeftAndRight
        {
            get { return OwnerCtrl.StopCaretLeftAndRight; }
        }

        public bool MoveNewLineCaretLeftAndRight
        {
            get { return OwnerCtrl.MoveNewLineCaretLeftAndRight; }
        }

        public bool DecideFileDropPosition
        {
            get { return OwnerCtrl.DecideFileDropPosition; }
        }

        public bool SuspendTransaction
        {
            get { return OwnerCtrl.SuspendTransaction; }
        }

        /// <summary>
        /// An edit is in progress exactly while an in-place editor is held.
        /// </summary>
        public bool Editing
        {
            get { return this.editor != null; }
        }

        /// <summary>
        /// Visibility is decided first, before the base update, and only after that are values
        /// clamped and ranges set. A null layout hides both bars.
        /// </summary>
        public override void UpdateScrollBar()
        {
            IListItemInfo[] infos = this.ItemInfos;
            if( infos == null )
            {
                this.HorizontalScrollBar.Visible = false;
                this.VerticalScrollBar.Visible = false;
                return;
            }

            bool changed = false;

            int maximumIndex = 0;
            int fullyItemCount = 0;
            int maximumX = this.HorizontalWidth;
            int displayedHorizontalWidth = this.DisplayedHorizontalWidth;
            {
                maximumIndex = infos.Length;
                // Counts items that fit completely when the list starts at the current top index;
                // the vertical bar is shown only if some items do not fit.
                fullyItemCount = this.GetFullyDisplayedItemCount( infos, this.VerticalScrollBar.Value );
                // Fixed columns can be wider than the client area, which makes the displayed width
                // negative; it is treated as zero.
                if( displayedHorizontalWidth < 0 ) displayedHorizontalWidth = 0;

                this.HorizontalScrollBar.Visible = displayedHorizontalWidth < maximumX;
                this.VerticalScrollBar.Visible = fullyItemCount < maximumIndex;
                base.UpdateScrollBar();
            }

            if( this.AdjustHorizontalScrollBarValue() == true )
            {
                changed = true;
            }

            // A new top index changes which items fit, so the fully visible count is taken again
            // before it is used as LargeChange.
            if( this.AdjustVerticalScrollBarValue() == true )
            {
                fullyItemCount = this.GetFullyDisplayedItemCount( infos, this.VerticalScrollBar.Value );
                changed = true;
            }

            this.HorizontalScrollBar.Minimum = 0;
            this.HorizontalScrollBar.Maximum = maximumX;
            this.HorizontalScrollBar.SmallChange = this.HorizontalScrollBarSmallChange;
            this.HorizontalScrollBar.LargeChange = displayedHorizontalWidth;

            this.VerticalScrollBar.Minimum = 0;
            // The vertical range is in item indices. For example, 10 items with 7 fully visible
            // give Maximum 9 and LargeChange 7, so the highest value the bar reaches is 9 - 7 + 1
            // = 3, which shows items 3 to 9.
            this.VerticalScrollBar.Maximum = maximumIndex == 0 ? 0 : maximumIndex - 1;
            this.VerticalScrollBar.SmallChange = this.VerticalScrollBarSmallChange;
            this.VerticalScrollBar.LargeChange = fullyItemCount;

            if( changed )
            {
                this.Invalidate();
            }
        }

        public int HorizontalScrollBarSmallChange
        {
            get
            {
                return this.horizontalScrollBarSmallChange;
            }
            set
            {
                horizontalScrollBarSmallChange = value;
            }
        }

        public int VerticalScrollBarSmallChange
        {
            get
            {
                return this.verticalScrollBarSmallChange;
            }
            set
            {
                verticalScrollBarSmallChange = value;
            }
        }

        /// <summary>
        /// Returns false when nothing is being edited. The field is cleared before the editor is
        /// disposed, so Editing already reads false while the editor is disposed and while
        /// OnEditEnded runs. A pending key-triggered edit is also cancelled, and focus returns to
        /// the list.
        /// </summary>
        public bool EndEdit()
        {
            if( editor == null ) return false;

            System.Diagnostics.Trace.WriteLine( "EndEdit" );

            InplaceEditor ins = null;

            ins = editor;
            this.editor = null;
            ins.Dispose();
            ins = null;
            CancelReserveBeginEditByKey();

            OnEditEnded();
            this.Focus();
            return true;
        }

        /// <summary>
        /// Maps each direction to one caret routine and returns its result. Left and Right pass
        /// true, the WithoutNewLine variants pass false, and an unlisted direction returns false.
        /// </summary>
        public bool MoveCaret( CaretMove direction )
        {
            switch( direction )
            {
                case CaretMove.MostLeft: return this.MoveCaretMostPreviousSubItem();
                case CaretMove.Up: return this.MoveCaretPreviousItem();
                case CaretMove.MostRight: return this.MoveCaretMostNextSubItem();
                case CaretMove.MostUp: return this.MoveCaretMostPreviousItem();
                case CaretMove.MostDown: return this.MoveCaretMostNextItem();
                case CaretMove.Left: return this.MoveCaretPreviousSubItem( true );
                case CaretMove.PageUp: return this.MoveCaretPreviousPageItem();
                case CaretMove.MostLeftInClient: return this.MoveCaretMostPreviousSubItemInClient();
                case CaretMove.MostUpInClient: return this.MoveCaretMostPreviousItemInClient();
                case CaretMove.MostDownInClient: return this.MoveCaretMostNextItemInClient();
                case CaretMove.MostRightInClient: return this.MoveCaretMostNextSubItemInClient();
                case CaretMove.Down: return this.MoveCaretNextItem();
                case CaretMove.PageDown: return this.MoveCaretNextPageItem();
                case CaretMove.LeftWithoutNewLine: return this.MoveCaretPreviousSubItem( false );
                case CaretMove.Right: return this.MoveCaretNextSubItem( true );
                case CaretMove.RightWithoutNewLine: return this.MoveCaretNextSubItem( false );
            }
            return false;
        }

        /// <summary>
        /// Shows an item by moving the caret onto it.
        /// </summary>
        public void ShowItem( IListItem item )
        {
            MoveCaret( item );
        }

        #region ItemOperation
        /// <summary>
        /// Each operator is created once in the constructor and reused; switching sets it as
        /// current and restarts it from the given point.
        /// </summary>
        protected void ChangeOperatorToExchange( Point beginPoint )
        {
            this.CurrentOperator = this.exchangeOperator;
            this.CurrentOperator.Initialize( beginPoint );
        }

        protected void ChangeOperatorToSelectItem( Point beginPoint )
        {
            this.CurrentOperator = this.selectItemOperator;
            this.CurrentOperator.Initialize( beginPoint );
        }

        protected void ChangeOperatorToSelectSubItem( Point beginPoint )
        {
            this.CurrentOperator = this.selectSubItemOperator;
            this.CurrentOperator.Initialize( beginPoint );
        }

        protected void ChangeOperatorToMove( Point beginPoint )
        {
            this.CurrentOperator = this.moveOperator;
            this.CurrentOperator.Initialize( beginPoint );
        }

        /// <summary>
        /// Null while no owner is attached.
        /// </summary>
        protected IListItemsSource ItemsSource
        {
            get
            {
                if( this.OwnerCtrl != null ) return OwnerCtrl.ItemsSource;
                return null;
            }
        }

        protected IListItemInfo[] ItemInfos
        {
            get
            {
                if( this.OwnerCtrl != null ) return OwnerCtrl.ItemInfos;
                return null;
            }
        }

        protected void DemandInvalidate()
        {
            this.OwnerCtrl.DemandInvalidate();
        }
        #endregion

        #region ItemKey

        protected ListItemSelectedDictionary GetItemSelecteds()
        {
            return this.OwnerCtrl.GetItemSelecteds( this );
        }

        /// <summary>
        /// Returns selected items in the order of ItemsSource.Items rather than dictionary order,
        /// and only those that are still in the source.
        /// </summary>
        protected IListItem[] GetSelectedItems()
        {
            ListItemSelectedDictionary eachItemSelected = GetItemSelecteds();
            List<IListItem> results = new List<IListItem>();

            foreach( IListItem item in ItemsSource.Items )
            {
                if( !eachItemSelected.Keys.Contains( item ) ) continue;
                results.Add( item );
            }

            return results.ToArray();
        }

        protected bool ContainsImmediateEditBeginKey( Keys key )
        {
            return this.OwnerCtrl.ContainsImmediateEditBeginKey( key );
        }

        protected bool ContainsEditBeginKey( Keys key )
        {
            return this.OwnerCtrl.ContainsEditBeginKey( key );
        }
        #endregion

        /// <summary>
        /// Returns null for a name with no registered column style instead of throwing.
        /// </summary>
        protected ListColumnStyle GetColumnStyle( string name )
        {
            ListColumnStyle result = null;
            OwnerCtrl.ColumnStyles.TryGetValue( name, out result );
            return result;
        }

        protected IListSubItem GetSubItem( string name )
        {
            IListSubItem result = null;
            OwnerCtrl.SubItems.TryGetValue( name, out result );
            return result;
        }

        /// <summary>
        /// A null name returns null without a lookup.
        /// </summary>
        protected InplaceEditor GetInplaceEditor( string name )
        {
            if( name == null ) return null;
            InplaceEditor result = null;
            OwnerCtrl.InplaceEditors.TryGetValue( name, out result );
            return result;
        }

        /// <summary>
        /// Goes from a column style name to the sub-item that the style names; returns null if
        /// either lookup misses.
        /// </summary>
        protected IListSubItem GetSubItemByStyleName(string name)
        {
            ListColumnStyle style = GetColumnStyle(name);
            if (style == null) return null;

            IListSubItem subItem = GetSubItem(style.SubItemName);
            if (subItem == null) return null;

            return subItem;
        }

        /// <summary>
        /// Returns null for columns that are not currently displayed.
        /// </summary>
        protected ColumnInfo GetColumnInfo( string name )
        {
            if( !columnInfos.ContainsKey( name ) ) return null;
            return columnInfos[ name ];
        }

        /// <summary>
        /// Rebuilds the column table from the header's displayed right-fixed, left-fixed and free
        /// columns, in that order. Names must be unique across the three groups, because
        /// Dictionary.Add throws on a duplicate key.
        /// </summary>
        protected void UpdateColumnInfos()
        {
            if( HeaderCtrl == null ) return;

            List<string> list = new List<string>();
            list.AddRange( HeaderCtrl.DisplayedRightFixedItemsName );
            list.AddRange( HeaderCtrl.DisplayedLeftFixedItemsName );
            string[] names = HeaderCtrl.DisplayedFreeItemsName;
            list.AddRange( names );
            lastFreeColumnRight = -1;
            string name = null;
            if( names.Length > 0 )
            {
                name = names[ names.Length - 1 ];
            }

            columnInfos.Clear();
            foreach( string s in list )
            {
                ColumnInfo column = new ColumnInfo();
                column.Name = s;
                column.ClientPosition = HeaderCtrl.GetPositionByName( s );
                column.Length = HeaderCtrl.GetLengthByName( s );
                columnInfos.Add( s, column );
                // Only the last free column sets the right edge. For example, position 300 and
                // length 80 give 300 + 80 - 1 = 379.
                if( s == name )
                    lastFreeColumnRight = column.ClientPosition + column.Length - 1;
            }
        }

        protected int ColumnCount
        {
            get
            {
                return columnInfos.Count;
            }
        }

        /// <summary>
        /// Client coordinates are logical coordinates minus the scroll offset. For example, with
        /// the top item at logical Y 60, logical y 100 becomes client y 40.
        /// </summary>
        protected Rectangle ToClientRectangle( int x, int y, int width, int height )
        {
            return new Rectangle( x - ScrollLogicalX, y - ScrollLogicalY, width, height );
        }

        protected Rectangle ToClientRectangle( Rectangle rect )
        {
            rect.X -= ScrollLogicalX;
            rect.Y -= ScrollLogicalY;
            return rect;
        }

        protected int ToClientY( int ly )
        {
            return ly - ScrollLogicalY;
        }

        /// <summary>
        /// Scrolling only shifts positions, so a height is the same in both spaces.
        /// </summary>
        protected int ToClientHeight( int height )
        {
            return height;
        }

        protected int ToLogicalX( int cx )
        {
            return cx + ScrollLogicalX;
        }

        protected int ToLogicalY( int cy )
        {
            return cy + ScrollLogicalY;
        }

        protected Point ToLogicalPoint( Point point )
        {
            point.X += ScrollLogicalX;
            point.Y += ScrollLogicalY;
            return point;
        }

        /// <summary>
        /// Builds a rectangle from two corners given in any order; begin (50,10) and end (20,40)
        /// give x 20, y 10, width 30, height 30. Equal points give zero size.
        /// </summary>
        protected Rectangle NormalizedRectangle( Point begin, Point end )
        {
            Point ul = default( Point ), br = default( Point );

            ul.X = begin.X <= end.X ? begin.X : end.X;
            ul.Y = begin.Y <= end.Y ? begin.Y : end.Y;
            br.X = begin.X >= end.X ? begin.X : end.X;
            br.Y = begin.Y >= end.Y ? begin.Y : end.Y;
            return new Rectangle(ul.X, ul.Y, br.X - ul.X, br.Y - ul.Y);
        }

        /// <summary>
        /// Swaps the two values if needed so that minValue is not greater than maxValue.
        /// </summary>
        protected void Normalize( ref int minValue, ref int maxValue )
        {
            var temp1 = System.Math.Min( minValue, maxValue );
            var temp2 = System.Math.Max( minValue, maxValue );
            minValue = temp1;
            maxValue = temp2;
        }

        /// <summary>
        /// The horizontal bar value is used directly as a pixel offset.
        /// </summary>
        protected int ScrollLogicalX
        {
            get
            {
                return this.HorizontalScrollBar.Value;
            }
        }

        /// <summary>
        /// The vertical bar value is an item index, so the offset is that item's logical Y. It is 0
        /// when there is no layout or the index is outside it.
        /// </summary>
        protected int ScrollLogicalY
        {
            get
            {
                IListItemInfo[] infos = this.ItemInfos;

                int valueIndex = 0;
                if( infos == null ) return 0;

                valueIndex = this.VerticalScrollBar.Value;
                if (valueIndex < 0) return 0;
                if (valueIndex >= infos.Length ) return 0;
                return infos[ valueIndex ].Y;
            }
        }

        /// <summary>
        /// Only free columns scroll horizontally, so the scrollable width excludes the fixed
        /// columns.
        /// </summary>
        protected int HorizontalWidth
        {
            get
            {
                return this.HeaderCtrl.TotalFreeItemsLength;
            }
        }

        /// <summary>
        /// Client width left after the left and right fixed columns; it can be negative when the
        /// fixed columns are wider than the client.
        /// </summary>
        protected int DisplayedHorizontalWidth
        {
            get
            {
                return this.ClientRectangle.Width - this.HeaderCtrl.TotalLeftFixedItemsLength - this.HeaderCtrl.TotalRightFixedItemsLength;
            }
        }

        protected virtual int DisplayedClientHeight
        {
            get
            {
                return this.ClientRectangleWithoutScrollBar.Height;
            }
        }

        /// <summary>
        /// Pulls the value back so the view does not extend past the right end. For example,
        /// Maximum 1000, displayed 300 and value 800 gives an overshoot of 100 and a new value of
        /// 700. Returns false when the value already fits.
        /// </summary>
        protected bool AdjustHorizontalScrollBarValue()
        {
            int valueX = this.HorizontalScrollBar.Value;
            int minimumX = this.HorizontalScrollBar.Minimum;
            int maximumX = this.HorizontalScrollBar.Maximum;
            int displayedHorizontalWidth = this.DisplayedHorizontalWidth;

            int adjustment = 0;
            if( valueX + displayedHorizontalWidth > maximumX )
            {
                adjustment = valueX + displayedHorizontalWidth - maximumX;
                valueX -= adjustment;
            }

            if( this.HorizontalScrollBar.Value == valueX )
            {
                return false;
            }

            // When the content is narrower than the view, the pull-back goes below Minimum, so the
            // value is reset to 0.
            if( valueX < minimumX || valueX > maximumX )
            {
                valueX = 0;
            }
            this.HorizontalScrollBar.Value = valueX;
            return true;
        }

        /// <summary>
        /// Returns true only when the top index actually changed.
        /// </summary>
        protected bool AdjustVerticalScrollBarValue()
        {
            int adjustValue = this.GetAdjustVerticalScrollBarValue();
            if( this.VerticalScrollBar.Value == adjustValue ) return false;
            this.VerticalScrollBar.Value = adjustValue;
            return true;
        }

        /// <summary>
        /// Moves the top index back while the previous item and every item after it still fit in
        /// the displayed height, so no empty space is left below the last item. Item.Length is used
        /// as each item's height. For example, with ten items 20 high, height 100 and top index 8,
        /// the index steps back to 7, 6 and then 5; trying 4 gives 120 &gt; 100, so the result is
        /// 5.
        /// </summary>
        protected int GetAdjustVerticalScrollBarValue()
        {
            IListItemInfo[] infos = this.ItemInfos;
            int valueIndex = this.VerticalScrollBar.Value;
            int minimumIndex = this.VerticalScrollBar.Minimum;
            int length = infos.Length;
            int contentHeight = this.DisplayedClientHeight;

            while( valueIndex > minimumIndex )
            {
                int contentsHeightSum = 0;
                // The sum runs from the candidate top item to the end of the list, and the first
                // overflow means the current index is already the lowest top index that leaves no
                // gap.
                for( int i = valueIndex - 1; i < length; i++ )
                {
                    contentsHeightSum += infos[ i ].Item.Length;
                    if( contentsHeightSum > contentHeight ) return valueIndex;
                }
                valueIndex--;
            }

            return valueIndex;
        }
    }
}
