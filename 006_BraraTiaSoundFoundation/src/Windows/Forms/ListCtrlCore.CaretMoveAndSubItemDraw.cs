/*
 * Moves the keyboard caret between cells and rows of the list, reorders the selected rows around a
 * target row, tests rows and cells against the rubber band, and draws single cells. Horizontal
 * moves walk the header's column names, skip columns whose style refuses the caret, and may wrap
 * onto the previous or next row. Vertical moves pick rows from ItemInfos by index or from the
 * vertical scroll position. Drawing fills one shared ListDrawDescriptor per cell and hands it to
 * the owner's background, part, dash-line and caret drawers. The caretItem and caretSubItemName
 * fields are read and written by both navigation and drawing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BraraTia.SoundFoundation.Core.Parameters;

namespace BraraTia.SoundFoundation.Windows.Forms
{
  /// <summary>
  /// リストビューの操作可能コントロールのコアです。
  /// </summary>
  public partial class ListCtrlCore : OperatableControl, IInplaceOwner
  {
    #region メソッド

    /// <summary>
    /// リストの下位項目のカーソルを移動します。
    /// </summary>
    /// <param name="direction">方向を示す値です。</param>
    /// <param name="newLine">新たな行に移動するかどうかを示す真偽値です。</param>
    /// <returns>カーソルが移動すると true 、移動しない場合 false を返します。</returns>
    protected bool MoveCaretSubItemRelative(int direction, bool newLine)
    {
      int column = -1;
      // A negative index means the caret has no column, so nothing moves and the method reports
      // false.
      if ((column = ToIndex(caretSubItemName)) < 0)
      {
        return false;
      }

      ListColumnStyle caretStyle = null;
      string[] names = this.HeaderCtrl.ItemsName;
      int min = 0;
      int max = names.Length - 1;
      // These flags record a wrap past the first or last column, so the row can change after the
      // loop.
      bool min_reach = false;
      bool max_reach = false;
      string name = names[column];
      string caretName = null;
      // Any negative direction steps one column left; zero or any positive value steps one column
      // right.
      int diff = direction < 0 ? -1 : 1;
      // Holds the last column that refused the caret, so the loop can tell when it lands on the
      // same column twice in a row.
      int subCaret = -1;

      if (StopCaretLeftAndRight)
      {
        // StopCaretLeftAndRight forces clamping at the edges, so the caret never wraps.
        newLine = false;
      }

      while (true)
      {
        column += diff;

        if (newLine)
        {
          // Wrap example with four columns (0..3): caret at 3, moving right gives 4, which becomes
          // 0 with max_reach set.
          if (column < min)
          {
            column = max;
            min_reach = true;
          }
          if (column > max)
          {
            column = min;
            max_reach = true;
          }
        }
        else
        {
          // Clamp example: caret at 3 of 0..3, moving right gives 4, which becomes 3 again; if
          // column 3 accepts the caret, the method returns true with the column unchanged.
          if (column < min)
          {
            column = min;
          }
          if (column > max)
          {
            column = max;
          }
        }

        caretName = names[column];
        if ((caretStyle = GetColumnStyle(caretName)) == null)
        {
          // A column without a style aborts the move; caretSubItemName has not been changed yet.
          return false;
        }

        if (caretStyle.CanPutCaret)
        {
          break;
        }

        // Landing on the same refusing column twice means clamping stopped progress at an edge, or
        // there is only one column.
        if (subCaret == column)
        {
          return false;
        }
        subCaret = column;
      }

      // Stored before any row change, so the new row opens on the wrapped column.
      caretSubItemName = caretName;

      if (MoveNewLineCaretLeftAndRight)
      {
        // Wrapping past the first column moves to the previous row; wrapping past the last column
        // moves to the next row.
        if (min_reach)
        {
          if (MoveCaretPreviousItem())
          {
            this.HeaderCtrl.FitDisplay(caretSubItemName);
            return true;
          }
          // If there is no row to move to, the original column is restored, yet the method still
          // returns true; this path returns before the OnCaretMoved(true) call at the end.
          caretSubItemName = name;
          return true;
        }

        if (max_reach)
        {
          if (MoveCaretNextItem())
          {
            this.HeaderCtrl.FitDisplay(caretSubItemName);
            return true;
          }
          caretSubItemName = name;
          return true;
        }
      }

      // Reached for moves within one row, and for wraps when MoveNewLineCaretLeftAndRight is off,
      // which then stay on the same row.
      this.HeaderCtrl.FitDisplay(caretSubItemName);
      OnCaretMoved(true);
      return true;
    }

    /// <summary>
    /// カーソルのある項目の１つ前の下位項目にカーソルを移動します。
    /// </summary>
    /// <param name="newLine">新たな行に移動するかどうかを示す真偽値です。</param>
    /// <returns>カーソルが移動すると true 、移動しない場合 false を返します。</returns>
    protected bool MoveCaretPreviousSubItem(bool newLine)
    {
      return MoveCaretSubItemRelative(-1, newLine);
    }

    /// <summary>
    /// カーソルのある項目の１つ後の下位項目にカーソルを移動します。
    /// </summary>
    /// <param name="newLine">新たな行に移動するかどうかを示す真偽値です。</param>
    /// <returns>カーソルが移動すると true 、移動しない場合 false を返します。</returns>
    protected bool MoveCaretNextSubItem(bool newLine)
    {
      return MoveCaretSubItemRelative(1, newLine);
    }

    /// <summary>
    /// カーソルのある項目の１つ前の項目にカーソルを移動します。
    /// </summary>
    /// <returns>カーソルが移動すると true 、移動しない場合 false を返します。</returns>
    protected bool MoveCaretPreviousItem()
    {
      // Null ItemInfos returns false without raising OnCaretMoved.
      IListItemInfo[] infos = ItemInfos;
      if (infos == null)
      {
        return false;
      }

      int index = IndexOnCaret;
      const int min = 0;
      // Index 0, or a negative index with no caret row, cannot step back, so OnCaretMoved(false)
      // is raised instead.
      if (index > min)
      {
        MoveCaret(infos[index - 1].Item);
        return true;
      }

      OnCaretMoved(false);
      return false;
    }

    /// <summary>
    /// カーソルのある項目の１つ後の項目にカーソルを移動します。
    /// </summary>
    /// <returns>カーソルが移動すると true 、移動しない場合 false を返します。</returns>
    protected bool MoveCaretNextItem()
    {
      IListItemInfo[] infos = ItemInfos;
      if (infos == null)
      {
        return false;
      }

      int index = IndexOnCaret;
      int max = infos.Length - 1;
      // The lower bound blocks a missing caret (-1). Example with five rows: a caret at 4 is not
      // below max 4, so it stays.
      if (index >= 0 && index < max)
      {
        MoveCaret(infos[index + 1].Item);
        return true;
      }

      OnCaretMoved(false);
      return false;
    }

    /// <summary>
    /// 上方向で１ページ分、カーソルを移動します。
    /// </summary>
    /// <returns>カーソルが移動すると true 、移動しない場合 false を返します。</returns>
    protected bool MoveCaretPreviousPageItem()
    {
      // The short-circuit tries a one-page scroll first and jumps to the first row only when that
      // scroll reports false.
      return ScrollPageVerticalScrollBarRelative(-1) || MoveCaretMostPreviousItem();
    }

    /// <summary>
    /// 下方向に１ページ分、カーソルを移動します。
    /// </summary>
    /// <returns>カーソルが移動すると true 、移動しない場合 false を返します。</returns>
    protected bool MoveCaretNextPageItem()
    {
      // Same fallback downward: a page scroll first, then the last row.
      return ScrollPageVerticalScrollBarRelative(1) || MoveCaretMostNextItem();
    }

    /// <summary>
    /// リスト内の先頭の項目にカーソルを移動します。
    /// </summary>
    /// <returns>カーソルが移動すると true 、移動しない場合 false を返します。</returns>
    protected bool MoveCaretMostPreviousItem()
    {
      // Uses the index overload of MoveCaret, so row 0 is the target.
      return MoveCaret(0);
    }

    /// <summary>
    /// リスト内の最終の項目にカーソルを移動します。
    /// </summary>
    /// <returns>カーソルが移動すると true 、移動しない場合 false を返します。</returns>
    protected bool MoveCaretMostNextItem()
    {
      IListItemInfo[] infos = ItemInfos;
      if (infos == null)
      {
        return false;
      }
      // Uses the last index of ItemInfos as the target row.
      return MoveCaret(infos.Length - 1);
    }

    /// <summary>
    /// リスト内の一番上の項目にカーソルを移動します。
    /// </summary>
    /// <returns>カーソルが移動すると true 、移動しない場合 false を返します。</returns>
    protected bool MoveCaretMostPreviousItemInClient()
    {
      IListItemInfo info = null;
      // The scroll value is passed straight to GetItemInfo as the index of the top visible row.
      int position = VerticalScrollBar.Value;

      if ((info = GetItemInfo(position)) == null)
      {
        return false;
      }

      // The first press moves to the top visible row; only when the caret is already there does it
      // page up.
      if (info.Item != caretItem)
      {
        return Caret(info.Item);
      }

      return ScrollPageVerticalScrollBarRelative(-1);
    }

    /// <summary>
    /// リスト内の一番下の項目にカーソルを移動します。
    /// </summary>
    /// <returns>カーソルが移動すると true 、移動しない場合 false を返します。</returns>
    protected bool MoveCaretMostNextItemInClient()
    {
      IListItemInfo[] infos = ItemInfos;
      IListItemInfo info = null;
      int index = VerticalScrollBar.Value;
      int increamenet = 0;

      if (infos == null)
      {
        return false;
      }

      // Offset to the last fully displayed row. Example: Value 10 with 8 fully shown rows gives
      // 17; with 15 rows in total it is clamped to 14.
      increamenet = GetFullyDisplayedItemCount(infos, index) - 1;
      if ((index += increamenet) >= infos.Length)
      {
        index = infos.Length - 1;
      }

      if ((info = GetItemInfo(index)) == null)
      {
        return false;
      }

      // As in the upward case, the caret first goes to the bottom visible row, and then pages down
      // on a repeat press.
      if (info.Item != caretItem)
      {
        return Caret(info.Item);
      }

      return ScrollPageVerticalScrollBarRelative(1);
    }

    /// <summary>
    /// 該当する下位項目にカーソルを移動します。
    /// </summary>
    /// <param name="names">下位項目の名称の配列です。</param>
    /// <param name="first">先頭から検索するかどうかを示す真偽値です。</param>
    /// <returns>カーソルが移動すると true 、移動しない場合 false を返します。</returns>
    protected bool MoveCaretSubItem(string[] names, bool first)
    {
      int index = -1;
      // A null or empty name list gives no target, so false is returned.
      if (names == null || names.Length == 0)
      {
        return false;
      }

      if (first)
      {
        index = 0;
      }
      else
      {
        index = names.Length - 1;
      }

      // The caret row stays the same; only the column changes to the first or last name.
      if (MoveCaret(caretItem, names[index]))
      {
        this.HeaderCtrl.FitDisplay(caretSubItemName);
        return true;
      }
      return false;
    }

    /// <summary>
    /// 一番前にある下位項目にカーソルを移動します。
    /// </summary>
    /// <returns>カーソルが移動すると true 、移動しない場合 false を返します。</returns>
    protected bool MoveCaretMostPreviousSubItem()
    {
      return MoveCaretSubItem(this.HeaderCtrl.FreeItemsName, true);
    }

    /// <summary>
    /// 一番後にある下位項目にカーソルを移動します。
    /// </summary>
    /// <returns>カーソルが移動すると true 、移動しない場合 false を返します。</returns>
    protected bool MoveCaretMostNextSubItem()
    {
      return MoveCaretSubItem(this.HeaderCtrl.FreeItemsName, false);
    }

    /// <summary>
    /// 表示されている一番前にある下位項目にカーソルを移動します。
    /// </summary>
    /// <returns>カーソルが移動すると true 、移動しない場合 false を返します。</returns>
    protected bool MoveCaretMostPreviousSubItemInClient()
    {
      return MoveCaretSubItem(this.HeaderCtrl.DisplayedFreeItemsName, true);
    }

    /// <summary>
    /// 表示されている一番後にある下位項目にカーソルを移動します。
    /// </summary>
    /// <returns>カーソルが移動すると true 、移動しない場合 false を返します。</returns>
    protected bool MoveCaretMostNextSubItemInClient()
    {
      return MoveCaretSubItem(this.HeaderCtrl.DisplayedFreeItemsName, false);
    }

    /// <summary>
    /// 現在の選択状態の項目を移動できるかどうかを判定します。
    /// </summary>
    /// <returns>移動できる場合 true 、移動できない場合 false を返します。</returns>
    protected bool CanMoveSelectedItem()
    {
      // Returns true unconditionally; the move methods below consult the overload that takes a
      // target.
      return true;
    }

    /// <summary>
    /// 現在の選択状態の項目を指定の項目に移動できるかどうかを判定します。
    /// </summary>
    /// <param name="targetItem">移動先の項目です。</param>
    /// <returns>移動できる場合 true 、移動できない場合 false を返します。</returns>
    protected bool CanMoveSelectedItem(IListItem targetItem)
    {
      // Only a missing ItemsSource blocks the move; targetItem itself is not examined.
      if (ItemsSource == null)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// 現在の選択状態の項目を前兄弟項目の手前へ移動します。
    /// </summary>
    /// <param name="targetItem">移動先の項目です。</param>
    /// <returns>移動できると true 、移動できない場合 false を返します。</returns>
    protected bool MoveSelectedItemToPreviousSibling(IListItem targetItem)
    {
      if (!CanMoveSelectedItem(targetItem))
      {
        return false;
      }

      var source = ItemsSource;
      // The Begin/End pair brackets every removal and insert unless SuspendTransaction is set, in
      // which case neither call is made.
      if (!SuspendTransaction)
      {
        source.BeginTransaction();
      }
      var selected = GetSelectedItems();
      foreach (var item in selected)
      {
        // A selected target is left where it is.
        if (item != targetItem)
        {
          source.Items.Remove(item);
          // The target's index is read after the removal, because removing a row above the target
          // shifts it down. Example: A B C D, selected [A, C], target D gives B C A D, then B A C
          // D.
          int index = source.Items.IndexOf(targetItem);
          source.Items.Insert(index, item);
        }
      }
      if (!SuspendTransaction)
      {
        source.EndTransaction();
      }
      // Reselects the moved rows through SelectItems with true.
      SelectItems(selected, true);
      return true;
    }

    /// <summary>
    /// 現在の選択状態の項目を後兄弟項目の奥へ移動します。
    /// </summary>
    /// <param name="targetItem">移動先の項目です。</param>
    /// <returns>移動できると true 、移動できない場合 false を返します。</returns>
    protected bool MoveSelectedItemToNextSibling(IListItem targetItem)
    {
      if (!CanMoveSelectedItem(targetItem))
      {
        return false;
      }

      var source = ItemsSource;
      if (!SuspendTransaction)
      {
        source.BeginTransaction();
      }
      var selected = GetSelectedItems();
      // The original target is kept for the skip test, while targetItem advances to each inserted
      // row.
      var originalTarget = targetItem;
      foreach (var item in selected)
      {
        if (item != originalTarget)
        {
          source.Items.Remove(item);
          // Each row is inserted after the previous one, so the selection order is kept. Example:
          // A B C D, selected [A, B], target C gives B C A D, then C A B D.
          int index = source.Items.IndexOf(targetItem) + 1;
          source.Items.Insert(index, item);
          targetItem = item;
        }
      }
      if (!SuspendTransaction)
      {
        source.EndTransaction();
      }
      SelectItems(selected, true);
      return true;
    }

    /// <summary>
    /// ゴムバンドと項目の節が衝突しているかどうかを判定します。
    /// </summary>
    /// <param name="logY">論理 Y 座標を示す値です。</param>
    /// <param name="logHeight">論理高さを示す値です。</param>
    /// <returns>衝突している場合 true 、いない場合 false を返します。</returns>
    protected bool CollisionToRubberBand(int logY, int logHeight)
    {
      var rect = new Rectangle();
      var rbRect = GetNormalizedRubberBand();
      // The row is given only by its logical Y and height. X and Width stay 0 and the flag is
      // true, whereas the cell overload passes false.
      rect.X = 0;
      rect.Y = logY;
      rect.Width = 0;
      rect.Height = logHeight;
      return IntersectBounds(rbRect, rect, true);
    }

    /// <summary>
    /// ゴムバンドと下位項目の節が衝突しているかどうかを判定します。
    /// </summary>
    /// <param name="name">下位項目名称を示す文字列です。</param>
    /// <param name="logY">論理 Y 座標を示す値です。</param>
    /// <param name="logHeight">論理高さを示す値です。</param>
    /// <returns>衝突している場合 true 、いない場合 false を返します。</returns>
    protected bool CollisionToRubberBand(string name, int logY, int logHeight)
    {
      var rect = new Rectangle();
      var rbRect = GetNormalizedRubberBand();
      int index = -1;
      index = ToIndex(name);
      // X holds the column index from ToIndex rather than a pixel position.
      rect.X = index;
      rect.Y = logY;
      rect.Width = 0;
      rect.Height = logHeight;
      return IntersectBounds(rbRect, rect, false);
    }

    /// <summary>
    ///下位項目を描画します。
    /// </summary>
    /// <param name="desc">項目の描画に使う項目の描画ディスクリプタオブジェクトです。</param>
    /// <param name="info">項目情報オブジェクトです。</param>
    /// <param name="name">下位項目の名称を示す文字列です。</param>
    protected void DrawSubItem(ListDrawDescriptor desc, IListItemInfo info, string name)
    {
      // A snapshot of the stored selection; the rubber band preview below changes only the local
      // copies.
      var selecting = GetItemSelecteds();
      IListPartDrawer partDrawer = null;
      IListItem item = info.Item;
      IListSubItem sub = null;
      Rectangle rect = new Rectangle();
      Rectangle itemRect = new Rectangle();
      int x = 0;
      int y = 0;
      bool selected = false;
      bool subSelected = false;
      bool caret = false;
      ColumnInfo columnInfo = null;
      ListColumnStyle columnStyle = null;
      IConstParameterValue cv = null;

      // An unknown column name draws nothing.
      if ((columnInfo = GetColumnInfo(name)) == null)
      {
        return;
      }

      selected = selecting.Selected(item);
      subSelected = selecting.SubSelected(item, name);

      // When caretVisible is set, the caret is taken from caretMarkerItem and caretMarkerName instead of caretItem and caretSubItemName.
      if (caretVisible)
      {
        caret = (item == caretMarkerItem && name == caretMarkerName);
      }
      else
      {
        caret = (item == caretItem && name == caretSubItemName);
      }

      // The cell bounds are in client coordinates. X comes from the column's client position, and
      // Y is converted from the row's logical Y. The height is the row's own Length.
      x = columnInfo.ClientPosition;
      y = ToClientY(info.Y);
      itemRect.X = x;
      itemRect.Y = y;
      itemRect.Width = columnInfo.Length;
      itemRect.Height = item.Length;

      // A missing style or sub-item also draws nothing, even though the bounds are already
      // computed.
      if ((columnStyle = GetColumnStyle(name)) == null)
      {
        return;
      }

      if ((sub = GetSubItem(columnStyle.SubItemName)) == null)
      {
        return;
      }

      // While a rubber band is being dragged, the cell is drawn with the selection it would get,
      // without storing it. When rubberBandToggle is set, a hit toggles the current state; otherwise a hit
      // selects.
      if (rubberBanding)
      {
        bool casted = false;
        bool subCasted = false;

        switch (rubberBandKind)
        {
          // Item-kind bands test only the row's vertical span.
          case RubberBandKinds.Item:
            casted = CollisionToRubberBand(info.Y, item.Length);
            break;

          case RubberBandKinds.SubItem:
            // With the interlock on, a sub-item band also marks the whole row.
            if (InterlockSelectedItemAndSubItem)
            {
              casted = CollisionToRubberBand(info.Y, item.Length);
            }
            // Columns whose style cannot be selected never get a sub-item hit.
            if (columnStyle.CanSelect)
            {
              subCasted = CollisionToRubberBand(name, info.Y, item.Length);
            }
            break;
        }

        if (casted)
        {
          // Example: a selected row hit by a toggling band is drawn unselected.
          selected = rubberBandToggle ? !selected : true;
        }

        if (subCasted)
        {
          subSelected = rubberBandToggle ? !subSelected : true;
        }
      }

      // A null value selects the default part drawer below instead of the per-part drawers.
      cv = OwnerCtrl.GetConstValue(item, name);
      desc.Item = item;
      desc.Index = info.Index;
      desc.Name = name;
      desc.Bounds = itemRect;
      desc.Caret = caret;
      desc.Enabled = item.Enabled;
      desc.Selected = selected;
      desc.SubSelected = subSelected;
      desc.Parameter = cv;
      desc.PartParameters = sub.PartParameters;
      desc.DrawerArgument = OwnerCtrl.GetDrawerArgument(columnStyle, item);
      desc.ContentDrawer = OwnerCtrl.ContentDrawer;
      // The background is drawn first, with the full cell bounds, before any part draws on top.
      OwnerCtrl.BackgroundDrawer.Draw(desc);

      if (cv == null)
      {
        // Cells without a value use the drawer registered under the empty name, which covers the
        // whole cell.
        partDrawer = OwnerCtrl.PartDrawers[string.Empty];
        desc.Bounds = itemRect;
        desc.Part = null;
        partDrawer.Draw(desc);
      }
      else
      {
        // Selected or sub-selected cells use selectedTextBrush as the text brush, and all others use textBrush.
        desc.TextBrush = (selected || subSelected) ? selectedTextBrush : textBrush;

        // Called before GetParts, which receives the same descriptor.
        OwnerCtrl.SetupDrawDescriptor(item, name, desc);
        foreach (var part in sub.GetParts(desc))
        {
          // A part whose drawer name is not registered is skipped without drawing.
          if (!OwnerCtrl.PartDrawers.TryGetValue(part.DrawerName, out partDrawer))
          {
            continue;
          }

          // Empty part bounds mean the whole cell. Otherwise the bounds are relative to the cell
          // origin; example: part (4,2,16,16) in a cell at (120,40) becomes (124,42,16,16).
          if (part.Bounds == Rectangle.Empty)
          {
            rect.X = x;
            rect.Y = y;
            rect.Width = itemRect.Width;
            rect.Height = itemRect.Height;
          }
          else
          {
            rect = part.Bounds;
            rect.X += x;
            rect.Y += y;
          }

          desc.Bounds = rect;
          desc.Part = part;
          partDrawer.Draw(desc);
        }
      }

      // The dash-line mark is drawn over the content across the whole cell.
      if (dashLines.IsMark(item, name))
      {
        rect.X = x;
        rect.Y = y;
        rect.Width = itemRect.Width;
        rect.Height = itemRect.Height;
        DrawDashLine(desc, rect);
      }

      // The caret is drawn only while the descriptor reports focus. Its horizontal extent comes
      // from the header's displayed position and length, not from columnInfo.
      if (caret && desc.Focused)
      {
        itemRect.X = this.HeaderCtrl.GetDisplayedPosition(name);
        itemRect.Width = this.HeaderCtrl.GetDisplayedLength(name);
        DrawCaret(desc, itemRect);
      }
    }

    /// <summary>
    /// 項目を描画します。
    /// </summary>
    /// <param name="desc">項目の描画に使う項目の描画ディスクリプタオブジェクトです。</param>
    /// <param name="info">項目情報オブジェクトです。</param>
    /// <param name="names">下位項目の名称を格納した文字列配列です。</param>
    protected void DrawItem(ListDrawDescriptor desc, IListItemInfo info, string[] names)
    {
      // The cells are drawn in the order of names, so later cells paint over any overlap.
      foreach (var name in names)
      {
        DrawSubItem(desc, info, name);
      }
    }

    /// <summary>
    /// 現在のカーソルが表示中の項目を描画します。
    /// </summary>
    protected void DrawCaretItem()
    {
      // Only the caret row caretItem is redrawn.
      DrawItem(caretItem);
    }

    #endregion
  }
}
