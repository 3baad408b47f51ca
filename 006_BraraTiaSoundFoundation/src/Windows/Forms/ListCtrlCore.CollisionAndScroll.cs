/*
 * Hit-tests client points against the displayed rows and columns, works out where a dragged point
 * falls within a row, and clamps and applies scroll moves. It also records rubber-band,
 * drag-marker and caret-marker state in fields. Points come in as client coordinates and are
 * turned into logical ones through ToLogicalX/ToLogicalY. Rows are matched by their logical Y and
 * item Length, and columns by the ColumnInfo client position and length. The scroll helpers limit
 * moves to the scroll bar range minus the visible extent, and DragScroll calls them to auto-scroll
 * when a drag leaves a border inset from the control edges.
 */
namespace BraraTia.SoundFoundation.Windows.Forms {
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class ListCtrlCore : OperatableControl, IInplaceOwner {
        // protected methods
        protected ListCollisionResult CollisionToItem(ListDrawDescriptor desc, IListItemInfo info, int lx, int ly, int cx, int cy) {
            // lx、lyは論理座標、cx、cyはクライアント座標

            int clientPosition = 0;
            int length = 0;
            // Columns are scanned in the order the dictionary yields them, and the first whose
            // half-open span [ClientPosition, ClientPosition+Length) holds cx wins; position 100
            // with length 50 matches cx 100 through 149.
            foreach (ColumnInfo layout in columnInfos.Values) {
                clientPosition = layout.ClientPosition;
                length = layout.Length;

                if (cx < clientPosition) {
                    continue;
                }
                if (cx >= clientPosition + length) {
                    continue;
                }

                // 位置は合っているので、サブアイテムレベルの判定を行う
                return CollisionToSubItem(desc, info, lx, ly, cx, cy, layout.Name, clientPosition, length);
            }

            // No column holds cx, for example a point right of the last column, so an empty result
            // comes back rather than null.
            return new ListCollisionResult();
        }

        // protected methods
        protected ListCollisionResult Collision(int cx, int cy) {
            // コントロール上の点がリストアイテムに接触しているか判定する

            ListCollisionResult result = null;

            // Only rows in the visible window are tested, so items scrolled out of view can never
            // be hit.
            IListItemInfo[] infos = GetDisplayedItemInfos();
            if (infos.Length > 0) {
                int lx = ToLogicalX(cx);
                int ly = ToLogicalY(cy);

                // The Graphics object only feeds the descriptor passed down to the sub-item test,
                // and the using block disposes it on every exit, early returns included.
                using (Graphics g = this.CreateGraphics()) {
                    var desc = new ListDrawDescriptor(g, this.Font, OwnerCtrl.Images);

                    // アイテムを走査
                    foreach (IListItemInfo info in infos) {
                        var item = info.Item;

                        // Half-open row test: a row at Y 40 with Length 20 matches ly 40 through
                        // 59.
                        if (ly < info.Y) { continue; }
                        if (ly >= info.Y + item.Length) { continue; }

                        // A null from the item test lets the scan go on to later rows; any
                        // non-null result ends it at once.
                        if ((result = CollisionToItem(desc, info, lx, ly, cx, cy)) != null) {
                            return result;
                        }
                    }
                }
            } else {
                // With no visible rows an empty result is returned, so every path here hands back
                // an object and never null.
                return new ListCollisionResult(); // empty
            }

            // 接触したアイテムがなかったので空の結果を返す。
            return new ListCollisionResult(); // empty
        }

        /// <summary>
        /// Unlike Collision, columns are ignored: only the row and a position inside it are
        /// reported, and a miss returns the default empty result.
        /// </summary>
        protected ListCollisionResult CollisionForDrag(int cx, int cy) {
            // ドラッグ中の点がどのアイテムのどの位置にあるか判定する

            IListItemInfo[] infos = GetDisplayedItemInfos();
            var result = new ListCollisionResult();
            IListItem finedItem = null;
            var inPosition = ListItemInPosition.None;

            int lx = ToLogicalX(cx);
            int ly = ToLogicalY(cy);

            int itemY = 0;
            int itemLength = 0;

            int upper = 0;
            int center = 0;
            int lower = 0;

            foreach (IListItemInfo info in infos) {
                finedItem = info.Item;
                itemY = info.Y;
                itemLength = finedItem.Length;

                // 領域判定
                if (ly < itemY) { continue; } // 上
                // Written as an inclusive bottom edge, this is the same half-open row span that
                // Collision uses.
                if (ly > itemY + itemLength - 1) { continue; } // 下

                // Worked example with itemY 30 and Length 20: upper is 40, center is 36 (20/3
                // truncates to 6) and lower is 42. So center marks the one-third point and lower
                // the two-thirds point.
                upper = itemY + itemLength / 2;
                center = itemY + itemLength / 3;
                lower = itemY + itemLength / 3 * 2;

                // With the 30/20 row, the three-zone split gives Upper for ly 30 to 35, Center for
                // 36 to 42 and Lower for 43 to 49. The two-zone split gives Upper for 30 to 39 and
                // Lower for 40 to 49.
                if (OwnerCtrl.DropOnDragItem) {
                    if (ly < center) {
                        inPosition = ListItemInPosition.Upper;
                    } else if (ly <= lower) {
                        inPosition = ListItemInPosition.Center;
                    } else {
                        inPosition = ListItemInPosition.Lower;
                    }
                } else {
                    if (ly >= upper) {
                        inPosition = ListItemInPosition.Lower;
                    } else {
                        inPosition = ListItemInPosition.Upper;
                    }
                }

                // The sub-item slot is left null, and the first matching row ends the scan.
                result = new ListCollisionResult(info, null, inPosition);
                break;
            }

            return result;
        }

        protected int ToIndex(string name) {
            // A null name maps to -1 without asking the header.
            if (name == null) { return -1; }
            return HeaderCtrl.GetIndexByName(name);
        }

        protected string ToName(int index) {
            return HeaderCtrl.GetNameByIndex(index);
        }

        /// <summary>
        /// An exact column match wins. Failing that, the point is clamped: left of zero gives the
        /// first header name, a gap inside the visible width gives null, and anything further right
        /// gives the last header name.
        /// </summary>
        protected string GetColumnNameByClientX(int cx) {
            int clientPosition = 0;
            int length = 0;
            foreach (ColumnInfo layout in columnInfos.Values) {
                clientPosition = layout.ClientPosition;
                length = layout.Length;

                if (cx < clientPosition) { continue; }
                if (cx >= clientPosition + length) { continue; }

                return layout.Name;
            }

            string[] names = HeaderCtrl.ItemsName;

            if (cx < 0) { return names[0]; } // 範囲外の場合ずらす

            // With a visible width of 400 and columns ending at 350, cx 380 yields null and cx 420
            // yields the last column name.
            if (cx < ClientRectangleWithoutScrollBar.Width) {
                return null;
            }

            return names[names.Length - 1];
        }

        /// <summary>
        /// The vertical scroll bar Value is used as the index of the first visible item, not as a
        /// pixel offset.
        /// </summary>
        protected IListItemInfo[] GetDisplayedItemInfos() {
            // スクロール位置から表示されているアイテムのリストを取得
            List<IListItemInfo> infos = new List<IListItemInfo>();

            IListItemInfo[] all_infos = ItemInfos;
            if (all_infos != null) {
                int top = VerticalScrollBar.Value;
                // With top 10 and a displayed count of 5, indices 10 to 14 are copied; a count of
                // 0 leaves the loop empty.
                int bottom = top + GetDisplayedItemCount(all_infos, top) - 1;
                for (int index = top; index <= bottom; ++index) {
                    infos.Add(all_infos[index]);
                }
            }
            return infos.ToArray();
        }

        /// <summary>
        /// The horizontal checks count rectangles whose edges touch as intersecting. The vertical
        /// check does not: a bounds0 starting exactly at bounds1.Bottom is a miss.
        /// </summary>
        protected bool IntersectBounds(Rectangle bounds0, Rectangle bounds1, bool ignoreWidth) {
            // ignoreWidthの時は横方向を判定しない
            if (!ignoreWidth) {
                if (bounds0.Right < bounds1.Left) { return false; }
                if (bounds0.Left > bounds1.Right) { return false; }
            }

            if (bounds0.Bottom < bounds1.Top) { return false; }
            if (bounds0.Top >= bounds1.Bottom) { return false; }
            return true;
        }

        /// <summary>
        /// Both logical Y ends are inclusive, every item is scanned and not just visible ones, and
        /// an item overlapping the range by even one pixel is included.
        /// </summary>
        protected IListItem[] GetIntersectItems(int beginLogY, int endLogY) {
            List<IListItem> items = new List<IListItem>();

            // 横幅は使わない
            IListItemInfo[] all_infos = ItemInfos;
            if (all_infos != null) {
                IListItem item = null;

                int top = 0;
                int bottom = 0;
                foreach (IListItemInfo info in all_infos) {
                    item = info.Item;
                    top = info.Y;
                    bottom = top + item.Length - 1;

                    if (bottom < beginLogY) { continue; }
                    if (top > endLogY) { continue; }

                    items.Add(item);
                }
            }
            return items.ToArray();
        }

        protected Rectangle DragScrollBorderRectangle {
            get {
                const int offsetLeft = 48;
                const int offsetTop = 48;

                // The border is inset 48 pixels on every side of the whole control; a 400x300
                // control gives a rectangle at 48,48 sized 304x204.
                return new Rectangle(offsetLeft, offsetTop, Width - (offsetLeft * 2), Height - (offsetTop * 2));
            }
        }

        protected bool ScrollHorizontalScrollBarRelative(int value) {
            // 水平スクロールバーの値を相対的に変更する

            int width = DisplayedHorizontalWidth;
            int min = HorizontalScrollBar.Minimum;
            // max is the highest Value that still fills the visible width; a negative max means
            // the content fits and nothing scrolls.
            int max = HorizontalScrollBar.Maximum - width;

            if (ItemInfos == null) {
                return false;
            }

            if (max < 0) {
                return false;
            }

            if (value < 0) {
                if (HorizontalScrollBar.Value + value < min) {
                    // 希望する値が最小値未満の場合は最小値までにする
                    value = min - HorizontalScrollBar.Value;
                }
            }

            if (value > 0) {
                // A forward move that reaches max is rewritten to land on max+1. With Maximum 500
                // and width 200, max is 300; from Value 280 a request of 50 becomes 21, ending at
                // 301.
                if (HorizontalScrollBar.Value + value >= max) {
                    // 希望する値が最大値以上の場合は最大値までにする
                    value = max - HorizontalScrollBar.Value + 1;
                }
            }

            // Zero after clamping means the bar is already at its limit, so false tells callers
            // there is nothing to repaint.
            if (value == 0) {
                return false;
            }

            HorizontalScrollBar.Value += value;
            return true;
        }

        protected bool ScrollVerticalScrollBarRelative(int value) {
            // 垂直スクロールバーの値を相対的に変更する
            // 最後の行が表示されたら、それ以上はスクロールしない

            IListItemInfo[] infos = this.ItemInfos;
            if (infos != null) {
                int value_ = VerticalScrollBar.Value;
                int display = GetFullyDisplayedItemCount(infos, value_);

                // チェック
                int min = VerticalScrollBar.Minimum;
                // Limits are counted in items. With Maximum 99 and 10 fully visible rows, max is
                // 90, so from Value 85 a move of 10 is cut to 5 and the last row sits at the
                // bottom. The row count is measured at the current Value, not the target.
                int max = VerticalScrollBar.Maximum - display + 1; // 約>最後の行

                if (max < 0) {
                    return false;
                }

                if (value < 0) {
                    if (VerticalScrollBar.Value + value < min) {
                        value = min - VerticalScrollBar.Value;
                    }
                }

                if (value > 0) {
                    if (VerticalScrollBar.Value + value >= max) {
                        value = max - VerticalScrollBar.Value;
                    }
                }

                if (value == 0) {
                    return false;
                }

                // This extra guard keeps Value within Maximum when max itself exceeds it, as
                // happens when no row is fully visible.
                if (VerticalScrollBar.Value + value <= VerticalScrollBar.Maximum) {
                    VerticalScrollBar.Value += value;
                } else {
                    VerticalScrollBar.Value = VerticalScrollBar.Maximum;
                }
                return true;
            }

            return false;
        }

        protected bool ScrollPageVerticalScrollBarRelative(int value) { // ページアップ、ページダウン
            if (value == 0)
                return false;

            // キャレットの画面上の位置を保ったまま、ページ単位でスクロールする
            IListItemInfo[] infos = this.ItemInfos;
            if (infos != null) {
                if (caretItem == null) {
                    return false;
                }

                int value_ = VerticalScrollBar.Value;
                // One page is the number of fully visible rows at the current position, negated
                // when paging up.
                int display = GetFullyDisplayedItemCount(infos, value_);

                // スクロール方向（＋正=下、－負=上）
                if (value < 0) {
                    display = -display;
                }

                IListItemInfo info = null;
                if ((info = GetItemInfo(caretItem)) == null) {
                    return false;
                }

                // 画面上でのキャレット位置
                int offset = GetIndexOnItem(info.Item) - value_;

                // スクロール
                bool result = ScrollVerticalScrollBarRelative(display);

                // スクロール後の同じ画面上の位置にキャレットを移動する
                value_ = VerticalScrollBar.Value + offset;
                if (value_ < 0) {
                    value_ = 0;
                }
                if (value_ > infos.Length - 1) {
                    value_ = infos.Length - 1;
                }

                MoveCaret(value_);
                return result;
            }

            return false;
        }

        /// <summary>
        /// The index is clamped into [Minimum, Maximum minus visible rows plus one]. When items
        /// exist this returns true even if Value does not change.
        /// </summary>
        protected bool ScrollVerticalScrollBarAbsolute(int index) {
            // 垂直スクロールバーの値を指定位置にする

            IListItemInfo[] infos = ItemInfos;
            if (infos != null) {
                int value_ = VerticalScrollBar.Value;
                int display = GetFullyDisplayedItemCount(infos, value_);

                // チェック
                int min = VerticalScrollBar.Minimum;
                int max = VerticalScrollBar.Maximum - display + 1; // 約>最後の行

                if (index < min) {
                    // 最小値未満
                    index = min;
                }
                if (index >= max) {
                    // 最後の行以上
                    index = max;
                }

                VerticalScrollBar.Value = index;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Each edge is checked separately, so a corner position scrolls on both axes. scrolled
        /// keeps only the result of the last scroll call made.
        /// </summary>
        protected void DragScroll(int cx, int cy) {
            // ドラッグの移動を補助する。

            // 境界の外側にドラッグされたらスクロールする
            Rectangle rect = DragScrollBorderRectangle;
            bool scrolled = false;

            if (cx < rect.Left) {
                // ドラッグされた場所が左辺を超えていたら
                scrolled = ScrollHorizontalScrollBarRelative(-HorizontalScrollBarSmallChange); // 左に移動
            }
            if (cx > rect.Right) {
                // ドラッグされた場所が右辺を超えていたら
                scrolled = ScrollHorizontalScrollBarRelative(HorizontalScrollBarSmallChange);
            }
            if (cy < rect.Top) {
                // ドラッグされた場所が上辺を超えていたら
                scrolled = ScrollVerticalScrollBarRelative(-VerticalScrollBarSmallChange); // 上に移動
            }
            if (cy > rect.Bottom) {
                // ドラッグされた場所が下辺を超えていたら
                scrolled = ScrollVerticalScrollBarRelative(VerticalScrollBarSmallChange);
            }

            // Repaint only when a scroll call reported movement.
            if (scrolled) {
                Invalidate();
            }
        }

        protected Rectangle GetNormalizedRubberBand() {
            switch (rubberBandKind) {
                // The Item kind uses X 0 at both ends, so only the Y span matters. The SubItem
                // kind puts column indices in X, not pixels. Any other kind gives Rectangle.Empty.
                case RubberBandKinds.Item: return NormalizedRectangle(new Point(0, rubberBandBeginY), new Point(0, rubberBandEndY));
                case RubberBandKinds.SubItem: return NormalizedRectangle(new Point(beginColumnIndex, rubberBandBeginY), new Point(endColumnIndex, rubberBandEndY));
            }
            return Rectangle.Empty;
        }

        /// <summary>
        /// Item-level band: it stores only the Y span and toggle flag and marks banding active;
        /// nothing is selected here.
        /// </summary>
        protected void RubberBand(int beginLogY, int endLogY, bool toggle) {
            // ラバーバンド

            // ラバーバンド領域を設定する
            rubberBanding = true;
            rubberBandToggle = toggle;

            rubberBandBeginY = beginLogY;
            rubberBandEndY = endLogY;
            rubberBandKind = RubberBandKinds.Item;
        }

        /// <summary>
        /// Sub-item band: it adds the column index range to the Y span.
        /// </summary>
        protected void RubberBand(int beginIndex, int endIndex, int beginY, int endY, bool toggle) {
            // ラバーバンド

            // ラバーバンド領域を設定する
            rubberBanding = true;
            rubberBandToggle = toggle;

            beginColumnIndex = beginIndex;
            endColumnIndex = endIndex;
            rubberBandBeginY = beginY;
            rubberBandEndY = endY;
            rubberBandKind = RubberBandKinds.SubItem;
        }

        /// <summary>
        /// Ends banding; the stored coordinates and kind are kept.
        /// </summary>
        protected void RubberBand() {
            rubberBanding = false;
        }

        /// <summary>
        /// Records the drop target and in-position; the parameterless overload clears both and ends
        /// dragging.
        /// </summary>
        protected void DragMarker(IListItem item, ListItemInPosition inPosition) {
            dragging = true;
            dropTargetItem = item;
            dropPosition = inPosition;
        }

        protected void DragMarker() {
            dragging = false;
            dropTargetItem = null;
            dropPosition = ListItemInPosition.None;
        }

        /// <summary>
        /// The caret's sub-item name is preferred, then DefaultCaretName; if both are null the
        /// marker fields stay as they were.
        /// </summary>
        protected void CaretMarker(IListItem item) {
            // キャレットの描画を指示
            string columnName = null;
            if (caretSubItemName != null) {
                columnName = caretSubItemName;
            } else {
                columnName = DefaultCaretName;
            }

            if (columnName == null) {
                return;
            }

            CaretMarker(item, columnName);
        }

        protected void CaretMarker(IListItem item, string name) {
            caretVisible = true;
            caretMarkerItem = item;
            caretMarkerName = name;
        }

        protected void CaretMarker() {
            caretVisible = false;
            caretMarkerItem = null;
            caretMarkerName = null;
        }

        /// <summary>
        /// Items are matched by reference. A null item list or null item gives -1, but an item that
        /// is not found gives the item count: with 5 items, a missing one returns 5.
        /// </summary>
        protected int GetIndexOnItem(IListItem item) {
            IListItemInfo[] all_infos = ItemInfos;
            if (all_infos == null) {
                return -1;
            }
            if (item == null) {
                return -1;
            }

            int index = 0;
            foreach (IListItemInfo info in all_infos) {
                if (info.Item == item) {
                    return index;
                }
                ++index;
            }
            return index;
        }

        /// <summary>
        /// Bounds are returned only when both a caret item and a caret sub-item name are set;
        /// otherwise Rectangle.Empty.
        /// </summary>
        protected virtual Rectangle GetCaretItemClientBounds() {
            if (caretItem != null) {
                if (caretSubItemName != null) {
                    return GetSubItemBounds(caretItem, caretSubItemName);
                }
            }

            return Rectangle.Empty;
        }

        /// <summary>
        /// The caret's index in the full item list, or -1 when there is no caret item.
        /// </summary>
        protected int IndexOnCaret {
            get { return GetIndexOnItem(caretItem); }
        }
    }
}
