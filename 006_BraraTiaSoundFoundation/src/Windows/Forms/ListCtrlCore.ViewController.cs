/*
 * Handles the view side of the list control: keeping the caret row scrolled into view, measuring
 * how many rows fit, building the brushes used for painting, and hit-testing a point against the
 * parts of a cell. Selection is kept in the dictionary returned by GetItemSelecteds, and every
 * select or toggle helper goes through it, with InterlockSelectedItemAndSubItem deciding whether
 * cell changes also change the whole row. The caret (caretItem plus caretSubItemName) and the
 * anchor (anchorItem plus anchorSubItemName, active only once anchorEnabled is set) are shared
 * fields; range selections span from the anchor to a given item by logical Y and by column index.
 * Moving the caret goes through OnCaretMoved, which raises the caret event and, when the owner
 * asks for it, replaces the selection with the caret cell. Drag-and-drop and scroll notifications
 * are passed on to OwnerCtrl and HeaderCtrl, and any scroll ends an in-place edit.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    public partial class ListCtrlCore : OperatableControl, IInplaceOwner
    {
        /// <summary>
        /// Scrolls as little as possible so the item becomes visible. The current scroll value is
        /// the top row index, and rMax is the first index past the fully visible rows. Example:
        /// value 10 with 5 rows fully shown gives rMin 10 and rMax 15. Index 9 scrolls by -1, 15 by
        /// +1, 16 by +2, and 3 or 30 jump to that index. An index from 10 to 14, or an item not in
        /// the list, leaves the scroll unchanged.
        /// </summary>
        protected void AdjustVerticalScrollBarByItem(IListItem item)
        {
            IListItemInfo[] infos = ItemInfos;

            int rValue = VerticalScrollBar.Value;
            int rMin = 0;
            int rMax = 0;
            int index = -1;

            if (infos == null)
            {
                return;
            }

            rMin = rValue;
            // rMax is exclusive: it is the index of the first row that is not fully on screen.
            rMax = rValue + GetFullyDisplayedItemCount(infos, rValue);

            if ((index = GetIndexOnItem(item)) < 0)
            {
                return;
            }

            if (index == rMin - 1)
            {
                ScrollVerticalScrollBarRelative(-1);
                return;
            }
            else if (index == rMax)
            {
                ScrollVerticalScrollBarRelative(1);
                return;
            }
            else if (index == rMax + 1)
            {
                ScrollVerticalScrollBarRelative(2);
                return;
            }
            else if (index < rMin)
            {
                ScrollVerticalScrollBarAbsolute(index);
                return;
            }
            else if (index > rMax)
            {
                ScrollVerticalScrollBarAbsolute(index);
                return;
            }

            return;
        }
        /// <summary>
        /// Counts rows from beginIndex that are at least partly visible, using each item's Length
        /// as its height in pixels. Example: with a client height of 100 and rows 30 high, the
        /// heights run 70, 40, 10, -20, so the result is 4 and the last row is clipped. It returns
        /// 0 when beginIndex is at or past the end, and at least 1 otherwise, even when the height
        /// is zero.
        /// </summary>
        protected int GetDisplayedItemCount(IListItemInfo[] infos, int beginIndex)
        {
            Rectangle bounds = ClientRectangleWithoutScrollBar;
            int rHeight = bounds.Height;
            int rCount = 0;

            for (int i = beginIndex; i < infos.Length; i++)
            {
                rCount++;
                rHeight -= infos[i].Item.Length;

                if (rHeight <= 0)
                {
                    break;
                }
            }

            return rCount;
        }
        /// <summary>
        /// Like GetDisplayedItemCount, but stops before a row that would not fit. The same
        /// 100-pixel area with 30-pixel rows gives 3, because at the fourth row 10 - 30 &lt; 0. Two
        /// 50-pixel rows fit exactly and give 2. AdjustVerticalScrollBarByItem uses this count to
        /// decide what counts as visible.
        /// </summary>
        protected int GetFullyDisplayedItemCount(IListItemInfo[] infos, int beginIndex)
        {
            Rectangle bounds = ClientRectangleWithoutScrollBar;
            int rHeight = bounds.Height;
            int rCount = 0;

            for (int i = beginIndex; i < infos.Length; i++)
            {
                if (rHeight - infos[i].Item.Length < 0)
                {
                    break;
                }

                rCount++;
                rHeight -= infos[i].Item.Length;

                if (rHeight <= 0)
                {
                    break;
                }
            }

            return rCount;
        }

        /// <summary>
        /// Builds the painting brushes from the current system colors, so calling it again picks up
        /// a theme change. The selected-row background mixes Highlight with white at 192/255 and
        /// 63/255. For example, a red channel of 0 becomes 0 + 255*63/255 = 63. Each term is
        /// divided as an integer, so a channel can come out one below the exact blend. The
        /// selected-column color is Highlight darkened to 7/8, and the unfocused cell color mixes
        /// ControlDark with white at 160/255 and 95/255.
        /// </summary>
        protected void CreateGraphicContext()
        {
            Color rSelectedTextBack = Color.FromArgb(
                SystemColors.Highlight.R * 192 / 255 + Color.White.R * 63 / 255,
                SystemColors.Highlight.G * 192 / 255 + Color.White.G * 63 / 255,
                SystemColors.Highlight.B * 192 / 255 + Color.White.B * 63 / 255);
            Color rSelectedColumnBack = Color.FromArgb(
                SystemColors.Highlight.R * 7 / 8,
                SystemColors.Highlight.G * 7 / 8,
                SystemColors.Highlight.B * 7 / 8);
            Color rUnselectedCellBack = Color.FromArgb(
                SystemColors.ControlDark.R * 160 / 255 + Color.White.R * 95 / 255,
                SystemColors.ControlDark.G * 160 / 255 + Color.White.G * 95 / 255,
                SystemColors.ControlDark.B * 160 / 255 + Color.White.B * 95 / 255);

            selectedBackgroundBrush = new SolidBrush(rSelectedTextBack);
            unfocusedBackgroundBrush = new SolidBrush(rUnselectedCellBack);
            selectedColumnBrush = new SolidBrush(rSelectedColumnBack);
            // This is the shared system brush, not a new instance like the others.
            unfocusedColumnBrush = SystemBrushes.ControlDark;
            textBrush = new SolidBrush(SystemColors.WindowText);
            selectedTextBrush = new SolidBrush(SystemColors.HighlightText);
            backgroundBrush = new SolidBrush(SystemColors.Window);
            itemBorderPen = new Pen(SystemColors.ControlDark);
        }
        /// <summary>
        /// The explicit cast throws InvalidCastException if dropTarget is some other type. A null
        /// target passes through to the owner unchanged. The same holds for the three drag helpers
        /// below.
        /// </summary>
        protected override bool CanDropFiles(string[] filePaths, object dropTarget)
        {
            return OwnerCtrl.CanDropFiles(filePaths, (IListItem)dropTarget);
        }
        protected bool DropFiles(string[] filePaths, object dropTarget, DropPosition dropPosition)
        {
            return OwnerCtrl.DropFiles(filePaths, (IListItem)dropTarget, dropPosition);
        }
        protected void QueryDragOver(DragEventArgs e, object dropTarget, DropPosition dropPosition)
        {
            OwnerCtrl.QueryDragOver(e, (IListItem)dropTarget, dropPosition);
        }
        protected void ExecuteDragDrop(object dropTarget, DropPosition dropPosition)
        {
            OwnerCtrl.ExecuteDragDrop((IListItem)dropTarget, dropPosition);
        }
        /// <summary>
        /// Keeps the column header aligned with the horizontal scroll and recomputes the column
        /// layout. Any in-place edit is then ended so the editor is not left over a cell that has
        /// moved.
        /// </summary>
        protected override void OnHorizontalScrollValueChanged()
        {
            HeaderCtrl.Position = HorizontalScrollBar.Value;
            UpdateColumnInfos();

            if (Editing)
            {
                editor.EndEdit();
            }

            base.OnHorizontalScrollValueChanged();
        }
        /// <summary>
        /// Only ends editing here, because vertical scrolling does not change the header or the
        /// columns.
        /// </summary>
        protected override void OnVerticalScrollValueChanged()
        {
            if (Editing)
            {
                editor.EndEdit();
            }

            base.OnVerticalScrollValueChanged();
        }
        /// <summary>
        /// Takes the header position from the event's NewValue instead of reading the scroll bar.
        /// </summary>
        protected override void OnHorizontalScrolled(ScrollEventArgs e)
        {
            HeaderCtrl.Position = e.NewValue;
            UpdateColumnInfos();

            base.OnHorizontalScrolled(e);
        }

        /// <summary>
        /// Returns false for a column that has no style, so unknown names never receive the caret.
        /// </summary>
        protected bool CanPutCaret(string name)
        {
            ListColumnStyle rStyle = GetColumnStyle(name);

            if (rStyle == null)
            {
                return false;
            }

            return rStyle.CanPutCaret;
        }
        protected bool CanSelectSubItem(string name)
        {
            ListColumnStyle rStyle = GetColumnStyle(name);

            if (rStyle == null)
            {
                return false;
            }

            return rStyle.CanSelect;
        }
        /// <summary>
        /// Clears every row and cell selection, not just the selection of the current row.
        /// </summary>
        protected void UnselectItem()
        {
            ListItemSelectedDictionary rDictionary = GetItemSelecteds();
            rDictionary.Clear();
        }
        protected void SelectItem(IListItem item, bool selected)
        {
            ListItemSelectedDictionary rDictionary = GetItemSelecteds();
            rDictionary.Select(item, selected);
        }
        protected void SelectItems(IListItem[] items, bool selected)
        {
            ListItemSelectedDictionary rDictionary = GetItemSelecteds();

            foreach (IListItem item in items)
            {
                rDictionary.Select(item, selected);
            }
        }
        protected void ToggleSelectItem(IListItem item)
        {
            ListItemSelectedDictionary rDictionary = GetItemSelecteds();
            rDictionary.ToggleSelect(item);
        }
        /// <summary>
        /// Adds to the selection every row whose logical Y lies between the anchor row and item, in
        /// either direction. Nothing is cleared first. The method does nothing when no anchor is
        /// set or when either item has no item info.
        /// </summary>
        protected void SelectCardinalTo(IListItem item)
        {
            IListItemInfo rInfoOfCardinal = null;
            IListItemInfo rInfoOfCaret = null;
            int rBeginPosition = 0;
            int rEndPosition = 0;

            if (!anchorEnabled)
            {
                return;
            }

            rInfoOfCardinal = GetItemInfo(anchorItem);
            rInfoOfCaret = GetItemInfo(item);

            if (rInfoOfCardinal == null)
            {
                return;
            }

            if (rInfoOfCaret == null)
            {
                return;
            }

            rBeginPosition = rInfoOfCardinal.Y;
            rEndPosition = rInfoOfCaret.Y;

            // Normalize adjusts both values by reference before they are used as the begin and end
            // of the Y range.
            Normalize(ref rBeginPosition, ref rEndPosition);

            SelectItem(rBeginPosition, rEndPosition, true);
        }
        /// <summary>
        /// With a column name given, the selection spans both rows and columns, from the anchor
        /// cell to this cell.
        /// </summary>
        protected void SelectCardinalTo(IListItem item, string name)
        {
            SelectSubItemCardinalTo(item, name);
        }
        /// <summary>
        /// Selects or deselects whole rows that intersect the logical Y range and returns those
        /// rows, so callers can see what changed.
        /// </summary>
        protected IListItem[] SelectItem(int beginLogY, int endLogY, bool selected)
        {
            IListItem[] rItems = GetIntersectItems(beginLogY, endLogY);

            foreach (IListItem item in rItems)
            {
                SelectItem(item, selected);
            }

            return rItems;
        }
        /// <summary>
        /// A single Y coordinate is treated as an empty range, so only the row under that point is
        /// affected.
        /// </summary>
        protected IListItem[] SelectItem(int logY, bool selected)
        {
            return SelectItem(logY, logY, selected);
        }
        protected IListItem[] ToggleSelectItem(int beginLogY, int endLogY)
        {
            IListItem[] rItems = GetIntersectItems(beginLogY, endLogY);

            foreach (IListItem item in rItems)
            {
                ToggleSelectItem(item);
            }

            return rItems;
        }
        /// <summary>
        /// Unselectable columns are ignored entirely. With interlock on, the row's own state is
        /// toggled as well, so the row and the cell flip together.
        /// </summary>
        protected void ToggleSelectSubItem(IListItem item, string name)
        {
            ListItemSelectedDictionary rDictionary = null;

            if (!CanSelectSubItem(name))
            {
                return;
            }

            rDictionary = GetItemSelecteds();
            rDictionary.ToggleSubSelect(item, name);

            if (InterlockSelectedItemAndSubItem)
            {
                rDictionary.ToggleSelect(item);
            }
        }
        /// <summary>
        /// With interlock on, setting a cell also sets its row to the same value.
        /// </summary>
        protected void SelectSubItem(IListItem item, string name, bool selected)
        {
            ListItemSelectedDictionary rDictionary = null;

            if (!CanSelectSubItem(name))
            {
                return;
            }

            rDictionary = GetItemSelecteds();
            rDictionary.SubSelect(item, name, selected);

            if (InterlockSelectedItemAndSubItem)
            {
                rDictionary.Select(item, selected);
            }
        }
        /// <summary>
        /// Toggles every column from beginIndex to endIndex, inclusive, in each row in the Y range.
        /// Unlike the single-cell overload, there is no CanSelectSubItem check, so all columns in
        /// the range are toggled. With interlock on, each row is toggled once, not once per column.
        /// </summary>
        protected IListItem[] ToggleSelectSubItem(int beginIndex, int endIndex, int beginLogY, int endLogY)
        {
            ListItemSelectedDictionary rDictionary = GetItemSelecteds();
            IListItem[] rItems = GetIntersectItems(beginLogY, endLogY);

            string rName = null;

            foreach (IListItem item in rItems)
            {
                for (int i = beginIndex; i <= endIndex; i++)
                {
                    rName = ToName(i);
                    rDictionary.ToggleSubSelect(item, rName);
                }

                if (InterlockSelectedItemAndSubItem)
                {
                    rDictionary.ToggleSelect(item);
                }
            }

            return rItems;
        }
        /// <summary>
        /// Goes through the single-cell SelectSubItem, so columns that cannot be selected are
        /// skipped one by one and interlock is applied per cell.
        /// </summary>
        protected IListItem[] SelectSubItem(int beginIndex, int endIndex, int beginLogY, int endLogY, bool selected)
        {
            IListItem[] rItems = GetIntersectItems(beginLogY, endLogY);

            string rName = null;

            foreach (IListItem item in rItems)
            {
                for (int i = beginIndex; i <= endIndex; i++)
                {
                    rName = ToName(i);
                    SelectSubItem(item, rName, selected);
                }
            }

            return rItems;
        }
        /// <summary>
        /// Selects the rectangle of cells between the anchor cell and the given cell. Rows come
        /// from the logical Y of the two items, and columns from their indexes via ToIndex. Any
        /// failure returns an empty array rather than null: no anchor, a column name that is not
        /// found, or an item without info.
        /// </summary>
        protected IListItem[] SelectSubItemCardinalTo(IListItem item, string name)
        {
            int rBeginIndex = 0;
            int rEndIndex = 0;

            IListItemInfo rInfoOfCardinal = null;
            IListItemInfo rInfoOfCaret = null;

            int rBeginPositionY = 0;
            int rEndPositionY = 0;

            if (!anchorEnabled)
            {
                return new IListItem[] { };
            }

            rBeginIndex = ToIndex(anchorSubItemName);
            rEndIndex = ToIndex(name);

            if (rBeginIndex < 0)
            {
                return new IListItem[] { };
            }

            if (rEndIndex < 0)
            {
                return new IListItem[] { };
            }

            rInfoOfCardinal = GetItemInfo(anchorItem);
            rInfoOfCaret = GetItemInfo(item);
            rBeginPositionY = 0;
            rEndPositionY = 0;

            if (rInfoOfCardinal == null)
            {
                return new IListItem[] { };
            }

            if (rInfoOfCaret == null)
            {
                return new IListItem[] { };
            }

            rBeginPositionY = rInfoOfCardinal.Y;
            rEndPositionY = rInfoOfCaret.Y;

            Normalize(ref rBeginPositionY, ref rEndPositionY);
            // Columns are normalized separately from rows, so the anchor may sit to the right of
            // or below the target.
            Normalize(ref rBeginIndex, ref rEndIndex);

            return SelectSubItem(
                rBeginIndex, rEndIndex,
                rBeginPositionY, rEndPositionY,
                true);
        }
        protected IListItem[] SelectSubItemCardinalToCaret()
        {
            return SelectSubItemCardinalTo(caretItem, caretSubItemName);
        }

        /// <summary>
        /// Sets the anchor used by the range selections. Null arguments are ignored and keep the
        /// previous anchor. Once set, anchorEnabled stays true through later calls.
        /// </summary>
        protected void SetCardinalItem(IListItem item, string name)
        {
            if (item == null || name == null)
            {
                return;
            }

            anchorEnabled = true;
            anchorItem = item;
            anchorSubItemName = name;
        }
        protected void SetCardinalItemByCaret()
        {
            SetCardinalItem(caretItem, caretSubItemName);
        }

        /// <summary>
        /// Finds the first header column, in header order, whose style allows the caret. The result
        /// is null when no column qualifies, including when the header has no columns.
        /// </summary>
        protected string DefaultCaretName
        {
            get
            {
                string[] rNames = HeaderCtrl.ItemsName;
                ListColumnStyle rStyle = null;
                string rCaretName = null;

                for (int i = 0; i < rNames.Length; i++)
                {
                    string rName = rNames[i];

                    if ((rStyle = GetColumnStyle(rName)) == null)
                    {
                        continue;
                    }

                    if (!rStyle.CanPutCaret)
                    {
                        continue;
                    }

                    rCaretName = rName;
                    break;
                }

                if (rStyle == null)
                {
                    return null;
                }
                else
                {
                    return rCaretName;
                }
            }
        }
        /// <summary>
        /// Column names are compared by string value. Items are compared by reference, since == on
        /// an interface type does not call any overload.
        /// </summary>
        protected bool SameAsCaret(IListItem item, string name)
        {
            if (caretSubItemName != name)
            {
                return false;
            }

            if (caretItem != item)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Moves the caret to the marker position only while the caret is visible. It skips the
        /// CanPutCaret check and does not scroll.
        /// </summary>
        protected bool CaretMarkerTo(bool enabledFollow)
        {
            if (!caretVisible)
            {
                return false;
            }

            caretItem = caretMarkerItem;
            caretSubItemName = caretMarkerName;

            OnCaretMoved(true, enabledFollow);

            return true;
        }
        protected bool Caret(IListItem item)
        {
            return Caret(item, caretSubItemName);
        }
        protected bool Caret(IListItem item, string name)
        {
            return Caret(item, name, true);
        }
        /// <summary>
        /// Sets the caret after checking both arguments and the column's CanPutCaret. It does not
        /// scroll, unlike MoveCaret. enabledFollow is passed on to decide whether the selection
        /// follows the caret.
        /// </summary>
        protected bool Caret(IListItem item, string name, bool enabledFollow)
        {
            if (item == null)
            {
                return false;
            }

            if (name == null)
            {
                return false;
            }

            if (!CanPutCaret(name))
            {
                return false;
            }

            caretItem = item;
            caretSubItemName = name;

            OnCaretMoved(true, enabledFollow);

            return true;
        }
        protected bool MoveCaret(int index)
        {
            return MoveCaret(index, caretSubItemName);
        }
        /// <summary>
        /// When no caret column is set yet, the default column is stored first. It stays stored
        /// even if the move then fails because item is null.
        /// </summary>
        protected bool MoveCaret(IListItem item)
        {
            if (caretSubItemName == null)
            {
                string rCaretName = DefaultCaretName;

                if (rCaretName == null)
                {
                    return false;
                }

                caretSubItemName = rCaretName;
                return MoveCaret(item, caretSubItemName);
            }
            else
            {
                return MoveCaret(item, caretSubItemName);
            }
        }
        /// <summary>
        /// The index is checked against both ends of ItemInfos before it is used to look up the
        /// row.
        /// </summary>
        protected bool MoveCaret(int index, string name)
        {
            IListItemInfo[] rInfos = ItemInfos;

            if (index < 0)
            {
                return false;
            }

            if (name == null)
            {
                return false;
            }

            if (index >= rInfos.Length)
            {
                return false;
            }

            return MoveCaret(rInfos[index].Item, name);
        }
        /// <summary>
        /// Unlike Caret, this scrolls the new caret row into view, and the selection always follows
        /// the caret when the owner enables that.
        /// </summary>
        protected bool MoveCaret(IListItem item, string name)
        {
            if (!CanPutCaret(name))
            {
                return false;
            }

            if (item == null)
            {
                return false;
            }

            caretItem = item;
            caretSubItemName = name;

            AdjustVerticalScrollBarByItem(caretItem);
            OnCaretMoved(true);

            return true;
        }
        protected void OnCaretMoved(bool moved)
        {
            OnCaretMoved(moved, true);
        }
        /// <summary>
        /// Raises the caret event every time, even when moved is false. Only after that does it
        /// check whether to rebuild the selection. The selection is replaced only when the caret
        /// moved, enabledFollow is true, and the owner has FollowSelectedItemToCaret set.
        /// </summary>
        protected void OnCaretMoved(bool moved, bool enabledFollow)
        {
            OnCaretMoved(new ListCaretMovedEventArgs(caretItem, caretSubItemName, moved));

            if (!moved)
            {
                return;
            }

            if (!enabledFollow)
            {
                return;
            }

            if (!OwnerCtrl.FollowSelectedItemToCaret)
            {
                return;
            }

            UnselectItem();
            // If the caret column cannot be selected, the selection stays empty, though the change
            // is still reported and a repaint is requested.
            SelectSubItem(caretItem, caretSubItemName, true);
            OnSelectChanged();
            OwnerCtrl.DemandInvalidate();
        }
        /// <summary>
        /// Empty hook. Derived classes override it to react to caret movement.
        /// </summary>
        protected virtual void OnCaretMoved(ListCaretMovedEventArgs e) { }

        /// <summary>
        /// Hit-tests a point against the parts of one cell. It writes the cell bounds, the row
        /// selection state and the cell's value into desc before asking the sub item for its parts.
        /// It returns a default ListCollisionResult when the column has no style, no sub item is
        /// found, or no part is hit.
        /// </summary>
        protected ListCollisionResult CollisionToSubItem
            (ListDrawDescriptor desc, IListItemInfo info, int lx, int ly, int cx, int cy, string name, int columnX, int columnWidth)
        {
            IListItem rItem = info.Item;
            IListSubItem rSubItem = null;
            ListColumnStyle rStyle = null;
            ListCollisionResult rResult = default(ListCollisionResult);
            IListPart rPart = null;

            Rectangle rRectangle = default(Rectangle);
            ListItemSelectedDictionary rDictionary = GetItemSelecteds();
            bool rSelected = rDictionary.Selected(rItem);
            int rPointX = 0;
            int rPointY = 0;

            if ((rStyle = GetColumnStyle(name)) == null)
            {
                return new ListCollisionResult();
            }

            if ((rSubItem = GetSubItem(rStyle.SubItemName)) == null)
            {
                return new ListCollisionResult();
            }

            // Parts are laid out in cell-local coordinates, so the bounds start at 0,0 and take
            // the column width and the item's Length as height.
            rRectangle.X = 0;
            rRectangle.Y = 0;
            rRectangle.Width = columnWidth;
            rRectangle.Height = rItem.Length;

            desc.Bounds = rRectangle;
            // This is the selection state of the whole row, not of this cell.
            desc.Selected = rSelected;
            desc.Parameter = rItem.GetConstValue(name);

            IListPart[] rParts = rSubItem.GetParts(desc);

            for (int j = 0; j < rParts.Length; j++)
            {
                rPart = rParts[j];

                // A part with empty bounds counts as covering the whole cell, and the first such
                // part wins without any point test.
                if (rPart.Bounds == Rectangle.Empty)
                {
                    rResult = new ListCollisionResult(info, rPart, name, rSelected);
                    return rResult;
                }

                Rectangle rBounds = rPart.Bounds;
                // Converts the point to cell-local coordinates. For example, columnX 120 and cx
                // 150 give x 30, and info.Y 400 and ly 410 give y 10.
                rPointX = cx - columnX;
                rPointY = ly - info.Y;

                if (rBounds.Contains(rPointX, rPointY))
                {
                    rResult = new ListCollisionResult(info, rPart, name, rSelected);
                    return rResult;
                }
            }

            return new ListCollisionResult();
        }
    }
}
