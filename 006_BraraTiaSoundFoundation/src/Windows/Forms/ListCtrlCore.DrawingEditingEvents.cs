/*
 * Draws the list's rows, their borders, the caret and the drag marker, and starts in-place editing
 * of a cell from keystrokes, double clicks or direct calls. Each paint builds one
 * ListDrawDescriptor holding brushes chosen by focus, then draws and borders every displayed row;
 * DrawItem(IListItem) instead renders offscreen and copies just that row to the window. Editing by
 * key happens in two stages: a PreparationBeginEditByKey overload sets the reservation fields and
 * buffer, then BeginEditByKey uses them and clears them if no editor starts. BeginEdit resolves
 * the column style, editor and value through OwnerCtrl, and the editor it stores in this.editor
 * blocks a second edit and the context menu.
 */
namespace BraraTia.SoundFoundation.Windows.Forms
{
  using drawing = System.Drawing;
  using drawing2d = System.Drawing.Drawing2D;
  using text = System.Text;
  using input = System.Windows.Forms;
  using linq = System.Linq;
  using parameters = Core.Parameters;

  public partial class ListCtrlCore : OperatableControl, IInplaceOwner
  {
    #region Draw relations

    /// <summary>
    /// Repaints one row without invalidating the control. The whole client area without scroll bars
    /// is rendered into a bitmap, and only the row's strip (client Y from info.Y, height
    /// Item.Length) is copied to the window. Returns silently for a null item, a zero-sized client
    /// area, or an item that has no entry in ItemInfos.
    /// </summary>
    protected void DrawItem(IListItem item)
    {
      if (item == null) return;

      var gc = default(drawing.Graphics);
      var img = default(drawing.Image);
      var clipRect = default(drawing.Rectangle);
      var clientWidth = this.ClientRectangleWithoutScrollBar.Width;
      var clientHeight = this.ClientRectangleWithoutScrollBar.Height;

      try
      {
        // The do/while(false) lets each guard break straight to the finally block, which disposes
        // whichever of the Graphics and Bitmap were already created.
        do
        {
          if (clientHeight <= 0) break;
          if (clientWidth <= 0) break;

          var info = this.GetItemInfo(item);

          if (info == null) break;

          img = new drawing.Bitmap(clientWidth, clientHeight);
          gc = drawing.Graphics.FromImage(img);

          var desc = this.CreateDrawDescriptor(gc);
          var names = this.DrawColumnNames;

          this.DrawItem(desc, info, names);
          this.DrawBorderLine(desc, info);

          using (var windowGc = this.CreateGraphics())
          {
            clipRect.X = 0;
            clipRect.Y = ToClientY(info.Y);
            clipRect.Width = clientWidth;
            clipRect.Height = info.Item.Length;
            // The source and destination rectangles are the same, so the bitmap pixels land
            // exactly where they were rendered.
            windowGc.DrawImage(img, clipRect, clipRect, drawing.GraphicsUnit.Pixel);
          }
        }
        while (false);
      }
      finally
      {
        if (gc != null) gc.Dispose();
        if (img != null) img.Dispose();
      }
    }

    /// <summary>
    /// Full repaint. One descriptor is shared by all displayed rows, and the drag marker is drawn
    /// last so it sits on top of them.
    /// </summary>
    protected override void Draw(drawing.Graphics gc)
    {
      var desc = default(ListDrawDescriptor);
      var infos = this.GetDisplayedItemInfos();
      var columnNames = default(string[]);

      desc = this.CreateDrawDescriptor(gc);
      columnNames = this.DrawColumnNames;
      foreach (var info in infos)
      {
        this.DrawItem(desc, info, columnNames);
        this.DrawBorderLine(desc, info);
      }

      this.DrawDragMarker(desc.Gc);
    }

    /// <summary>
    /// Lists the displayed column names in the order free, left-fixed, right-fixed, and builds a
    /// new array on every read.
    /// </summary>
    protected string[] DrawColumnNames
    {
      get
      {
        var names = new System.Collections.Generic.List<string>();

        names.AddRange(this.HeaderCtrl.DisplayedFreeItemsName);
        names.AddRange(this.HeaderCtrl.DisplayedLeftFixedItemsName);
        names.AddRange(this.HeaderCtrl.DisplayedRightFixedItemsName);

        return names.ToArray();
      }
    }

    /// <summary>
    /// Inside the do/while(false), the selection brushes depend on focus: the unfocused pair when
    /// the control lacks focus, otherwise the selected pair. The row background brush and border
    /// pen are set in both cases. Counter copies AnimationCounter, which DrawCaret reads to switch
    /// its dash offset.
    /// </summary>
    protected ListDrawDescriptor CreateDrawDescriptor(drawing.Graphics gc)
    {
      var desc = default(ListDrawDescriptor);

      do
      {
        desc = new ListDrawDescriptor(gc, this.Font, this.OwnerCtrl.Images);
        desc.Focused = this.Focused;
        desc.Counter = this.AnimationCounter;

        if (!this.Focused)
        {
          desc.SelectedItemBackBrush = this.unfocusedBackgroundBrush;
          desc.SelectedSubItemBackBrush = this.unfocusedColumnBrush;
          break;
        }

        desc.SelectedItemBackBrush = this.selectedBackgroundBrush;
        desc.SelectedSubItemBackBrush = this.selectedColumnBrush;
      }
      while (false);

      desc.ItemBackBrush = this.backgroundBrush;
      desc.ItemBorderPen = this.itemBorderPen;

      return desc;
    }

    /// <summary>
    /// y2 uses Length - 1 so the bottom line stays on the row's own last line. For example, Y 40
    /// with Length 20 draws at ToClientY(59).
    /// </summary>
    protected void DrawBorderLine(ListDrawDescriptor desc, IListItemInfo info)
    {
      var item = info.Item;
      var x1 = 0;
      var y1 = this.ToClientY(info.Y);
      var x2 = this.lastFreeColumnRight;
      var y2 = this.ToClientY(info.Y + info.Item.Length - 1);

      // Bottom edge on the row's last pixel line, then the right edge at this.lastFreeColumnRight.
      desc.Gc.DrawLine(desc.ItemBorderPen, x1, y2, x2, y2);
      desc.Gc.DrawLine(desc.ItemBorderPen, x2, y1, x2, y2);
    }

    protected void DrawCaret(ListDrawDescriptor desc, drawing.Rectangle bounds)
    {
      var pen = default(drawing.Pen);
      var color = default(drawing.Color);
      var thickness = default(int);

      do
      {
        // XOR with 0xFF inverts each RGB channel of the window colour so the caret stands out from
        // it. For example, a white window (255,255,255) gives black (0,0,0).
        color =
          drawing.Color.FromArgb(
            255,
            drawing::SystemColors.Window.R ^ 0xFF,
            drawing::SystemColors.Window.G ^ 0xFF,
            drawing::SystemColors.Window.B ^ 0xFF);
        thickness = 2;
        pen = new drawing.Pen(color);
        pen.Width = thickness;
        pen.DashOffset = 0;
        // DashOffset stays 0 when Counter is odd and becomes 1 when it is even, so it changes with
        // each animation count.
        if ((desc.Counter & 1) != 0) break;

        pen.DashOffset = 1f;
      }
      while (false);

      // Moves the rectangle in by half the pen width at the left and top, and shrinks it by the
      // full width at the right and bottom plus one more pixel at the bottom. For example, a
      // 100x20 cell at (10,40) becomes 98x17 at (11,41).
      bounds.X += thickness / 2;
      bounds.Y += thickness / 2;
      bounds.Width -= thickness;
      bounds.Height -= thickness + 1;
      desc.Gc.DrawRectangle(pen, bounds);
    }

    /// <summary>
    /// Draws an outer frame in black 2-on/2-off dashes. It then paints an inner frame solid in the
    /// window colour and dashes it again with offset 2, so the inner dashes fall in the outer gaps.
    /// Width and Height are cut by one because DrawRectangle reaches one pixel past them.
    /// </summary>
    protected void DrawDashLine(ListDrawDescriptor desc, drawing.Rectangle bounds)
    {
      var pen1 = drawing::SystemPens.Window.Clone() as drawing.Pen;
      var pen2 = drawing::Pens.Black.Clone() as drawing.Pen;

      pen2.DashStyle = drawing2d::DashStyle.Dash;
      pen2.DashPattern = new float[] { 2, 2 };
      bounds.Width -= 1;
      bounds.Height -= 1;
      desc.Gc.DrawRectangle(pen2, bounds);

      bounds.Inflate(-1, -1);
      pen2.DashOffset = 2;
      desc.Gc.DrawRectangle(pen1, bounds);
      desc.Gc.DrawRectangle(pen2, bounds);
    }

    /// <summary>
    /// Draws a 4-pixel highlight bar across the client width. Upper centres it on the row's top
    /// edge, Lower on its bottom edge (Y + Length - 2), and Center covers the full row height; any
    /// other dropPosition draws nothing.
    /// </summary>
    protected void DrawDragMarker(drawing.Graphics gc)
    {
      var thickness = 4;
      var infoOfIndex = default(IListItemInfo);
      var itemOfIndex = default(IListItem);
      var x = 0;
      var y = 0;
      var width = this.ClientRectangleWithoutScrollBar.Width;
      var height = thickness;
      var posInItem = ListItemInPosition.None;

      do
      {
        // Nothing is drawn unless this.dragging is set and this.dropTargetItem names an existing row.
        if (!this.dragging)
        {
          return;
        }

        if ((infoOfIndex = this.GetItemInfo(this.dropTargetItem)) == null) return;

        itemOfIndex = infoOfIndex.Item;
        posInItem = this.dropPosition;

        switch (posInItem)
        {
          case ListItemInPosition.Upper:
            y = this.ToClientY(infoOfIndex.Y - height / 2);
            break;

          case ListItemInPosition.Center:
            y = this.ToClientY(infoOfIndex.Y);
            height = itemOfIndex.Length;
            break;

          case ListItemInPosition.Lower:
            y = this.ToClientY(infoOfIndex.Y + itemOfIndex.Length - height / 2);
            break;

          default:
            return;
        }
      }
      while (false);

      gc.FillRectangle(new drawing.SolidBrush(drawing::SystemColors.Highlight), x, y, width, height);
    }

    #endregion

    #region DragDrop relations

    /// <summary>
    /// Uses the data object returned by OwnerCtrl.TrackDragDrop, or a new empty DataObject when
    /// that is null, and passes it to DoDragDrop with the given effects.
    /// </summary>
    protected void TrackDragDrop(input::DragDropEffects effects)
    {
      var data = default(input.DataObject);
    
      do
      {
        if ((data = this.OwnerCtrl.TrackDragDrop()) != null) break;

        data = new input.DataObject();
      }
      while (false);

      this.DoDragDrop(data, effects);
    }

    #endregion

    #region Find value

    /// <summary>
    /// Searches linearly for the first info whose Item is this exact object, comparing by
    /// reference. Returns null when nothing matches or when the enumeration throws.
    /// </summary>
    protected IListItemInfo GetItemInfo(IListItem item)
    {
      if (this.ItemInfos == null) return null;

      try
      {
        var enumerableItems =
          linq::Enumerable.Where(this.ItemInfos, itemInfo => itemInfo.Item == item);

        var info = linq::Enumerable.FirstOrDefault(enumerableItems);

        return info;
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// Returns null when ItemInfos is null or the index is negative or past the end.
    /// </summary>
    protected IListItemInfo GetItemInfo(int index)
    {
      var infos = default(IListItemInfo[]);

      do
      {
        infos = this.ItemInfos;

        if (infos == null) break;
        if (index < 0) break;
        if (index >= infos.Length) break;

        return infos[index];
      }
      while (false);

      return null;
    }

    /// <summary>
    /// Returns the cell rectangle in client coordinates: the column's client X and length with the
    /// row's client Y and height. It returns Rectangle.Empty when either the column or the row is
    /// unknown.
    /// </summary>
    protected drawing.Rectangle GetSubItemBounds(IListItem item, string name)
    {
      var info = default(IListItemInfo);
      var subInfo = default(ColumnInfo);
      var bounds = default(drawing.Rectangle);

      do
      {
        if ((subInfo = this.GetColumnInfo(name)) == null) break;
        if ((info = this.GetItemInfo(item)) == null) break;

        bounds.X = subInfo.ClientPosition;
        bounds.Y = this.ToClientY(info.Y);
        bounds.Width = subInfo.Length;
        bounds.Height = item.Length;

        return bounds;
      }
      while (false);

      return drawing.Rectangle.Empty;
    }

    #endregion

    #region Edit, CanEdit

    /// <summary>
    /// Resets every field set by the PreparationBeginEditByKey overloads and empties the buffer,
    /// which is the unreserved state.
    /// </summary>
    protected void CancelReserveBeginEditByKey()
    {
      this.editReserved = false;
      this.editByEditBeginKey = false;
      this.immediateEditReserved = false;
      this.reservedKey = input.Keys.None;
      this.immediateEditBuffer.Remove(0, this.immediateEditBuffer.Length);
    }

    /// <summary>
    /// reservedKey is later handed to BeginEdit by BeginEditByKey as the immediate edit key.
    /// </summary>
    protected void ReserveImmediateEditKey(input.Keys key)
    {
      this.reservedKey = key;
    }

    #endregion
    
    /// <summary>
    /// Looks up caretSubItemName rather than the name argument. Returns that sub item's EditByKey,
    /// or false when no sub item is found.
    /// </summary>
    protected bool CanEditByKey(string name)
    {
      var subItem = default(IListSubItem);

      if ((subItem = this.GetSubItemByStyleName(this.caretSubItemName)) == null)
      {
        return false;
      }

      return subItem.EditByKey;
    }

    /// <summary>
    /// Handles a typed character. While an edit is reserved, each further character is appended, so
    /// keys typed before the editor opens are kept. Otherwise a printable, non-space character on a
    /// caret cell that allows key editing starts an immediate-edit reservation seeded with that
    /// character. Returns true when the character was taken.
    /// </summary>
    protected bool PreparationBeginEditByKey(char keyChar)
    {
      do
      {
        if (this.caretItem == null) break;
        if (this.caretSubItemName == null) break;

        if (this.editReserved)
        {
          this.immediateEditBuffer.Append(keyChar);

          return true;
        }

        if (char.IsControl(keyChar)) break;
        if (!this.CanEditByKey(this.caretSubItemName)) break;
        if (keyChar == ' ') break;

        this.editReserved = true;
        this.editByEditBeginKey = false;
        this.immediateEditReserved = true;
        this.immediateEditBuffer.Append(keyChar);

        return true;
      }
      while (false);

      return false;
    }

    /// <summary>
    /// Handles the edit key. It reserves an edit seeded with the cell's current value text and
    /// marks it as begun by the edit-begin key. It refuses when an edit is already reserved or
    /// OwnerCtrl.GetConstValue returns null.
    /// </summary>
    protected bool PreparationBeginEditByKey(bool immediateEdit)
    {
      var iv = default(parameters.IConstParameterValue);

      do
      {
        if (this.caretItem == null) break;
        if (this.caretSubItemName == null) break;
        if (!this.CanEditByKey(this.caretSubItemName)) break;
        if (this.editReserved) break;
        if ((iv = this.OwnerCtrl.GetConstValue(this.caretItem, this.caretSubItemName)) == null) break;

        this.editReserved = true;
        this.editByEditBeginKey = true;
        this.immediateEditReserved = immediateEdit;
        this.immediateEditBuffer.Append(iv.ToString());

        return true;
      }
      while (false);

      return false;
    }

    /// <summary>
    /// Returns false only when nothing was reserved. Otherwise it tries BeginEdit with the buffered
    /// text and the reservation flags, and returns true whether or not an editor opened.
    /// </summary>
    protected bool BeginEditByKey()
    {
      var initialText = default(string);

      do
      {
        if (!this.editReserved) return false;

        initialText = this.immediateEditBuffer.ToString();

        if (this.BeginEdit(this.caretItem, this.caretSubItemName, null, initialText, this.editByEditBeginKey, this.immediateEditReserved, this.reservedKey)) return true;
      }
      while (false);

      // Reached only when BeginEdit failed. After a successful start the method returns above,
      // leaving the reservation fields set.
      this.CancelReserveBeginEditByKey();

      return true;
    }

    protected bool BeginEditByKey(string text)
    {
      return this.BeginEdit(this.caretItem, this.caretSubItemName, null, text, false, false, input.Keys.None);
    }

    /// <summary>
    /// Returns true whether or not BeginEdit opened an editor.
    /// </summary>
    protected bool BeginEditByDoubleClick(string editorName)
    {
      if (!this.BeginEdit(this.caretItem, this.caretSubItemName, editorName, null, false, false, input.Keys.None))
      {
        ;
      }

      return true;
    }

    protected bool BeginEdit(IListItem item, string name, string editorName)
    {
      return this.BeginEdit(item, name, editorName, null, false, false, input.Keys.None);
    }

    /// <summary>
    /// Rejects the call when an editor is already active or the item is null or not editable.
    /// Otherwise it scrolls the header to the column and takes the cell bounds, with the width
    /// replaced by the displayed column length. The editor is the named one, or else the sub item's
    /// representative editor for the chosen mode. The value from OwnerCtrl.GetValue serves as both
    /// the initial value and the manipulator, and an immediate edit also needs an editor that
    /// supports it.
    /// </summary>
    protected bool BeginEdit(IListItem item, string name,
      string editorName, string text,
      bool beginByEditBeginKey, bool immediateEdit, input.Keys immediateEditKey)
    {
      var columnStyle = default(ListColumnStyle);
      var subItem = default(IListSubItem);
      var editor = default(InplaceEditor);
      var bounds = default(drawing.Rectangle);
      var p = default(parameters.IParameterValue);

      do
      {
        if (this.editor != null) return false;
        if (item == null) return false;
        if (!item.CanEdit) return false;

        // Runs before the bounds are taken, so they are measured after the header has adjusted to
        // show the column.
        this.HeaderCtrl.FitDisplay(name);

        bounds = this.GetSubItemBounds(item, name);

        bounds.Width = this.HeaderCtrl.GetDisplayedLength(name);

        if ((columnStyle = this.GetColumnStyle(name)) == null) return false;

        do
        {
          if (editorName != null) break;
          if ((subItem = this.GetSubItem(columnStyle.SubItemName)) == null) return false;

          editorName = subItem.RepresentativeEditorName(immediateEdit);
        }
        while (false);

        if ((editor = this.GetInplaceEditor(editorName)) == null) return false;

        if (columnStyle.Argument != null)
        {
          editor.Arguments = OwnerCtrl.GetEditorArgument(columnStyle, item);
        }

        if ((p = this.OwnerCtrl.GetValue(item, name)) == null) return false;

        editor.InitialValue = p;
        editor.ParameterManipulator = p;

        if (immediateEdit)
        {
          if (!editor.CanImmediateEdit) return false;
        }

        editor.OwnerCtrl = this;
        editor.Owner = this;
        editor.BeginByEditBeginKey = beginByEditBeginKey;

        // this.editor, editItem and editName are recorded only after the editor's own BeginEdit
        // succeeds.
        if (!editor.BeginEdit(bounds, text, this.ReadOnly)) return false;

        this.editor = editor;
        this.editItem = item;
        this.editName = name;

        // A non-permanent editor is ended at once with EndEdit(false), OnEditBegan is not raised,
        // and the method still returns true.
        if (!editor.Permanent)
        {
          editor.EndEdit(false);
          break;
        }

        this.OnEditBegan();
      }
      while (false);

      return true;
    }

    protected void OnSelectChanged()
    {
      this.OwnerCtrl.OnSelectChanged();
    }

    protected void OnEditBegan()
    {
      this.OwnerCtrl.OnEditBegan();
    }

    protected void OnEditEnded()
    {
      this.OwnerCtrl.OnEditEnded();
    }

    protected void OnDoubleClicked(string name, IListItem item)
    {
      this.OwnerCtrl.OnDoubleClicked(name, item);
    }

    /// <summary>
    /// Does not show the context menu while an editor is open or when OwnerCtrl has none attached.
    /// Otherwise it shows the menu at the mouse point in control coordinates.
    /// </summary>
    protected void OnTrackContextMenu(input.MouseEventArgs e)
    {
      do
      {
        if (this.editor != null) break;

        var contextMenu = this.OwnerCtrl.AttachedContextMenuStrip;

        if (contextMenu == null) break;

        contextMenu.Show(this, new drawing.Point(e.X, e.Y));
      }
      while (false);
    }

    #region Input handlers

    /// <summary>
    /// When EndEdit returns true, the click is consumed and base.OnMouseDown is not called.
    /// </summary>
    protected override void OnMouseDown(input.MouseEventArgs e)
    {
      if (this.EndEdit()) return;

      base.OnMouseDown(e);
    }

    /// <summary>
    /// Column infos are recomputed for the new size before the repaint.
    /// </summary>
    protected override void OnResize(System.EventArgs e)
    {
      base.OnResize(e);
      this.UpdateColumnInfos();
      this.Invalidate();
    }

    /// <summary>
    /// Repaints so selected rows switch to the unfocused brushes chosen in CreateDrawDescriptor.
    /// </summary>
    protected override void OnLeave(System.EventArgs e)
    {
      base.OnLeave(e);
      this.Invalidate();
    }

    #endregion

    /// <summary>
    /// Goes through the same handler as the header's sort requests, so both paths end in Sort().
    /// </summary>
    protected void OnSortChanged()
    {
      this.OnSortRequested(this, new System.EventArgs());
    }

    #region Input event handlers

    private void OnColumnInfosUpdateRequested(object sender, System.EventArgs e)
    {
      this.UpdateColumnInfos();
    }

    private void OnHeaderLayoutChanged(object sender, System.EventArgs e)
    {
      // The scroll bar is updated both before and after the column infos are recomputed, so its
      // final state follows the new layout.
      this.UpdateScrollBar();
      this.UpdateColumnInfos();
      this.UpdateScrollBar();
      this.Invalidate();
    }

    private void OnSortRequested(object sender, System.EventArgs e)
    {
      this.Sort();
    }

    private void OnHeaderPositionChanged(object sender, System.EventArgs e)
    {
      // Moves the horizontal scroll bar to the header's position so the rows scroll together with
      // the header.
      this.HorizontalScrollBar.Value = this.HeaderCtrl.Position;
      this.UpdateColumnInfos();
      this.UpdateScrollBar();
      this.Invalidate();
    }

    /// <summary>
    /// Fits a column's width when its divider is double-clicked. It scans every item for the column
    /// value with the longest ToString text, keeping the earlier value on a tie. It then sets the
    /// matching header item's length to GetFittedLength of that value and the current length. If no
    /// item yields a value, the length is left unchanged.
    /// </summary>
    private void OnHeaderVSplitDoubleClick(object sender, HeaderCtrl.VSplitDoubleClickEventArgs e)
    {
      var name = e.Name;
      var maxListItemValue = default(parameters.IConstParameterValue);

      foreach (var item in this.ItemsSource.Items)
      {
        var value = item.GetConstValue(name);

        if (maxListItemValue == null)
        {
          maxListItemValue = value;
          continue;
        }

        if (value == null) continue;
        if (maxListItemValue.ToString().Length >= value.ToString().Length) continue;

        maxListItemValue = value;
      }

      if (maxListItemValue != null)
      {
        foreach (var item in this.HeaderSource.Items)
        {
          // Only the first header item with this name is resized.
          if (item.Name != name) continue;

          item.Length = GetFittedLength(name, maxListItemValue, item.Length);
          break;
        }
      }

      this.UpdateColumnInfos();
      this.UpdateScrollBar();
      this.Invalidate();
    }

    #endregion
  }
}
