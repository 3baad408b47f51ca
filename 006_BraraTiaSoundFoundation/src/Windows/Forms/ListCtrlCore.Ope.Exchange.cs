/*
 * Handles press, release, double-click and context-menu input for the exchange operator, the list
 * control's resting mouse mode. MouseDownProc hit-tests the press point and, depending on empty
 * space, Shift, Ctrl and the hit part's flags, arms some of movesubSelectBoxEnable, controlEnable,
 * moveSelectBoxEnable and doEdit. It also records the press row and column and draws a one-row or
 * one-cell rubber band. MouseUpProc and ApplySelectionProc read those flags back to apply
 * selection at the release row or start a click edit, then clear every flag and the band.
 * MouseUpProc reports a change by snapshotting the selection before altering it and comparing
 * afterwards, while ApplySelectionProc counts any applied selection as a change. DoubleClickProc
 * and ShowContextMenu clear edit or timer flags so the mouse-up that follows does less.
 */
using System.Windows.Forms;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    // ========================================================================
    public partial class ListCtrlCore : OperatableControl, IInplaceOwner
    {
        private partial class ExchangeOperator : ListCtrlCoreOperator
        {
            // Set by a press on empty space that only a drag may act on: a click there then leaves
            // the selection as it is.
            private bool keepSelectionOnClick;

            // ================================================================
            private bool MouseDownProc(MouseEventArgs args, bool acceptAction)
            {
                // Cleared on every press, so a value left by an earlier press on empty space
                // cannot suppress the selection step of this press's release.
                keepSelectionOnClick = false;

                // An empty Name from the hit test means no column part was hit, and the press is
                // treated as empty space.
                ListCollisionResult l_result = OwnerCtrl.Collision(args.X, args.Y);

                if (l_result.Name == string.Empty)
                {
                    // Shift on empty space returns before arming any flag, so the release applies
                    // no selection through this press.
                    if (PressedShiftKey == true)
                    {
                        return true;
                    }

                    // Empty space arms movesubSelectBoxEnable and records the press point, so a drag starts a rubber
                    // band. A click applies a row selection at the release row only when unselecting
                    // outside is on or Ctrl is held.
                    movesubSelectBoxEnable = true;
                    // Example: with ClickedOutsideUnselectItem false and Ctrl up this is true, so
                    // MouseUpProc and ApplySelectionProc skip their row block even though
                    // movesubSelectBoxEnable is set.
                    keepSelectionOnClick = (OwnerCtrl.ClickedOutsideUnselectItem == false && PressedControlKey == false);
                    mouseDownPoint.X = args.X;
                    mouseDownPoint.Y = args.Y;

                    // With unselecting outside on and Ctrl up, the selection is cleared at press
                    // time. With Ctrl held it is kept for the release to toggle the row.
                    if (OwnerCtrl.ClickedOutsideUnselectItem == true &&
                        PressedControlKey == false)
                    {
                        UnselectItem();
                    }
                    return true;
                }

                // Shift on an item extends a range via SelectCardinalTo and returns before any
                // drag, edit or band flag is armed. Without Ctrl the old selection is cleared
                // first, while Ctrl+Shift adds the range to it.
                if (PressedShiftKey == true)
                {
                    if (PressedControlKey == false)
                    {
                        UnselectItem();
                    }

                    // Row-selectable parts pass only the item. Other parts also pass the column
                    // name.
                    if (l_result.Part.ItemSelectable == true)
                    {
                        OwnerCtrl.SelectCardinalTo(l_result.Item);
                    }
                    else
                    {
                        OwnerCtrl.SelectCardinalTo(l_result.Item, l_result.Name);
                    }

                    OwnerCtrl.Caret(l_result.Item, l_result.Name, false);
                    return true;
                }

                // Edits are only recorded on a press the caller accepts with Ctrl up, so a
                // Ctrl-click never starts a click edit.
                if (acceptAction == true && PressedControlKey == false)
                {
                    // Pressing a selected item keeps the whole selection. pressedItemSelected is
                    // then true, and ApplySelectionProc leaves it as it is.
                    if (l_result.Selected == false)
                    {
                        UnselectItem();
                    }

                    // The edit is only recorded here. MouseUpProc begins it only if the release
                    // hits the same item, column and editor name, so pressing and then leaving the
                    // cell cancels it.
                    if (l_result.Part.EditByClick == true)
                    {
                        doEdit = true;
                        editItem = l_result.Item;
                        editColumnName = l_result.Name;
                        editParameterName = l_result.Part.EditorName;
                    }

                    // Records the same fields as the branch above, but only when the pressed cell
                    // already holds the caret.
                    if (l_result.Part.EditByClickOnCaret == true &&
                        OwnerCtrl.SameAsCaret(l_result.Item, l_result.Name) == true)
                    {
                        doEdit = true;
                        editItem = l_result.Item;
                        editColumnName = l_result.Name;
                        editParameterName = l_result.Part.EditorName;
                    }
                }

                // Rows are banded by logical Y only. Begin and end both start at the press row, so
                // the band starts as one row. pressedItemSelected records whether that row was already selected.
                if (l_result.Part.ItemSelectable == true)
                {
                    movesubSelectBoxEnable = true;
                    updateTop = GetLogicalY(args.Y);
                    updateBottom = updateTop;
                    pressedItemSelected = l_result.Selected;
                    OwnerCtrl.RubberBand(updateTop, updateBottom, PressedControlKey);

                    // The caret marker goes to the cell when a caret may sit in that column,
                    // otherwise to the whole item.
                    if (CanPutCaret(l_result.Name) == true)
                    {
                        OwnerCtrl.CaretMarker(l_result.Item, l_result.Name);
                    }
                    else
                    {
                        OwnerCtrl.CaretMarker(l_result.Item);
                    }
                }
                else
                {
                    // Other parts arm controlEnable, the cell path, and record the column from X
                    // as well as the row. updateLogicalY is given the column index too, so begin
                    // and end columns match and the band starts as a single cell.
                    controlEnable = true;
                    updateIndex = GetLogicalIndex(args.X);
                    updateTop = GetLogicalY(args.Y);
                    updateLogicalY = updateIndex;
                    updateBottom = updateTop;
                    pressedItemSelected = l_result.Selected;
                    OwnerCtrl.RubberBand(updateIndex, updateLogicalY, updateTop, updateBottom, PressedControlKey);

                    if (CanPutCaret(l_result.Name) == true)
                    {
                        OwnerCtrl.CaretMarker(l_result.Item, l_result.Name);
                    }
                }

                // Item dragging is armed only for a selected, draggable part when the control
                // allows dragging and is not read-only. A Shift press never reaches here.
                if (acceptAction == true &&
                    OwnerCtrl.AllowDragItem == true &&
                    OwnerCtrl.ReadOnly == false &&
                    l_result.Part.ItemDragable == true &&
                    l_result.Selected == true)
                {
                    moveSelectBoxEnable = true;
                }

                // Stored again for item presses, since the empty-space branch stores it only
                // before its own return.
                mouseDownPoint.X = args.X;
                mouseDownPoint.Y = args.Y;

                // The selection may have been cleared above when the pressed item was unselected,
                // so listeners are told at press time.
                if (l_result.Selected == false)
                {
                    OwnerCtrl.OnSelectChanged();
                }

                OwnerCtrl.DemandInvalidate();
                return true;
            }

            // ================================================================
            private bool MouseUpProc(MouseEventArgs args)
            {
                ListCollisionResult l_result = null;
                bool l_isChangedSelectState = false;

                // The timer runs one unit longer than the system double-click time (500 gives
                // 501). It therefore cannot fire before a second click could have turned into a
                // double-click.
                if (immediateEdit == true)
                {
                    OwnerCtrl.StartTimer(SystemInformation.DoubleClickTime + 1);
                    doneImmediateEdit = true;
                }

                if (doEdit == true)
                {
                    // Re-hit-tests at the release point. All four values must match what
                    // MouseDownProc recorded, or no edit starts.
                    l_result = OwnerCtrl.Collision(args.X, args.Y);
                    if (l_result.Name != string.Empty &&
                        l_result.Item == editItem &&
                        l_result.Name == editColumnName &&
                        l_result.Part.EditorName == editParameterName)
                    {
                        OwnerCtrl.BeginEdit(editItem, editColumnName, editParameterName);
                    }
                }

                // Same row selection as ApplySelectionProc. Here, though, the snapshot taken first
                // lets a change be reported only when the selected set really differs.
                if (movesubSelectBoxEnable == true && keepSelectionOnClick == false)
                {
                    updateTop = GetLogicalY(args.Y);
                    updateBottom = updateTop;
                    // The snapshot has to be taken before UnselectItem, or the comparison below
                    // would start from the altered selection.
                    ReadSelectedDictionary();

                    if (PressedShiftKey == false && PressedControlKey == false)
                    {
                        UnselectItem();
                    }

                    if (PressedControlKey == true)
                    {
                        ToggleSelectItem(updateTop, updateBottom);
                        OwnerCtrl.CaretMarkerTo(false);
                    }
                    else
                    {
                        SelectItem(updateTop, updateBottom);
                        OwnerCtrl.CaretMarkerTo(false);
                    }

                    // With Shift held the cardinal item stays, so a later Shift-click extends from
                    // the same anchor. Otherwise it is reset from the caret.
                    if (PressedShiftKey == false)
                    {
                        OwnerCtrl.SetCardinalItemByCaret();
                    }

                    l_isChangedSelectState = IsChangedSelectedState;
                }

                // Cell path: mirrors the row path with the column recorded at press. A plain
                // select passes true to CaretMarkerTo, while a Ctrl toggle passes false.
                if (controlEnable == true)
                {
                    updateTop = GetLogicalY(args.Y);
                    updateBottom = updateTop;
                    ReadSelectedDictionary();

                    if (PressedShiftKey == false && PressedControlKey == false)
                    {
                        UnselectItem();
                    }

                    if (PressedControlKey == true)
                    {
                        ToggleSelectSubItem(updateIndex, updateLogicalY, updateTop, updateBottom);
                        OwnerCtrl.CaretMarkerTo(false);
                    }
                    else
                    {
                        SelectSubItem(updateIndex, updateLogicalY, updateTop, updateBottom);
                        OwnerCtrl.CaretMarkerTo(true);
                    }

                    if (PressedShiftKey == false)
                    {
                        OwnerCtrl.SetCardinalItemByCaret();
                    }

                    l_isChangedSelectState = IsChangedSelectedState;
                }

                // Every flag, the caret marker and the band are cleared on each release, so the
                // next press starts from a clean state.
                moveSelectBoxEnable = false;
                movesubSelectBoxEnable = false;
                controlEnable = false;
                doEdit = false;
                OwnerCtrl.CaretMarker();
                OwnerCtrl.RubberBand();

                // A change raises OnSelectChanged with DemandInvalidate. Otherwise only Invalidate
                // is called.
                if (l_isChangedSelectState == true)
                {
                    OwnerCtrl.OnSelectChanged();
                    OwnerCtrl.DemandInvalidate();
                }
                else
                {
                    OwnerCtrl.Invalidate();
                }

                return true;
            }

            // ================================================================
            private bool ApplySelectionProc(MouseEventArgs args)
            {
                // No snapshot is compared here. Any row or cell selection applied counts as a
                // change, and a press on an already selected item counts as none.
                bool l_isChangedSelectState = false;

                if (movesubSelectBoxEnable == true && keepSelectionOnClick == false)
                {
                    // An item that was already selected at press time (pressedItemSelected) keeps the whole
                    // selection untouched. Only the caret marker is applied.
                    if (pressedItemSelected == true)
                    {
                        OwnerCtrl.CaretMarkerTo(false);
                    }
                    else
                    {
                        updateTop = GetLogicalY(args.Y);
                        updateBottom = updateTop;

                        if (PressedShiftKey == false && PressedControlKey == false)
                        {
                            UnselectItem();
                        }

                        if (PressedControlKey == true)
                        {
                            ToggleSelectItem(updateTop, updateBottom);
                            OwnerCtrl.CaretMarkerTo(false);
                        }
                        else
                        {
                            SelectItem(updateTop, updateBottom);
                            OwnerCtrl.CaretMarkerTo(false);
                        }

                        l_isChangedSelectState = true;
                    }

                    // The cardinal update runs even when the pressed item was already selected.
                    if (PressedShiftKey == false)
                    {
                        OwnerCtrl.SetCardinalItemByCaret();
                    }
                }

                // Cell path: mirrors the row path above, passing the column recorded at press to
                // the SubItem calls.
                if (controlEnable == true)
                {
                    if (pressedItemSelected == true)
                    {
                        OwnerCtrl.CaretMarkerTo(false);
                    }
                    else
                    {
                        updateTop = GetLogicalY(args.Y);
                        updateBottom = updateTop;

                        if (PressedShiftKey == false && PressedControlKey == false)
                        {
                            UnselectItem();
                        }

                        if (PressedControlKey == true)
                        {
                            ToggleSelectSubItem(updateIndex, updateLogicalY, updateTop, updateBottom);
                            OwnerCtrl.CaretMarkerTo(false);
                        }
                        else
                        {
                            SelectSubItem(updateIndex, updateLogicalY, updateTop, updateBottom);
                            OwnerCtrl.CaretMarkerTo(true);
                        }

                        l_isChangedSelectState = true;
                    }

                    if (PressedShiftKey == false)
                    {
                        OwnerCtrl.SetCardinalItemByCaret();
                    }
                }

                // Same teardown as MouseUpProc. immediateEdit and its timer are not touched here.
                moveSelectBoxEnable = false;
                movesubSelectBoxEnable = false;
                controlEnable = false;
                doEdit = false;
                OwnerCtrl.CaretMarker();
                OwnerCtrl.RubberBand();

                if (l_isChangedSelectState == true)
                {
                    OwnerCtrl.OnSelectChanged();
                    OwnerCtrl.DemandInvalidate();
                }
                else
                {
                    OwnerCtrl.Invalidate();
                }

                return true;
            }

            // ================================================================
            private void DoubleClickProc(MouseEventArgs args)
            {
                ListCollisionResult l_result = OwnerCtrl.Collision(args.X, args.Y);
                string l_name = l_result.Name;

                // A double-click on empty space returns at once, leaving every flag as it was.
                if (l_name == string.Empty)
                {
                    return;
                }

                // Both flags may be set on one part. The notification is then raised first and the
                // edit begins afterwards with the double-click editor name.
                if (l_result.Part.DoubleClickable == true)
                {
                    OwnerCtrl.OnDoubleClicked(l_name, l_result.Item);
                }

                if (l_result.Part.EditByDoubleClick == true)
                {
                    OwnerCtrl.CaretMarkerTo(true);
                    OwnerCtrl.BeginEditByDoubleClick(l_result.Part.EditorNameByDoubleClick);
                }

                // Clearing doEdit stops the mouse-up that follows from starting a click edit as well.
                doEdit = false;
                controlEnable = false;
                OwnerCtrl.CaretMarker();
                OwnerCtrl.RubberBand();
            }

            // ================================================================
            private void ReadSelectedDictionary()
            {
                // The snapshot is whatever Clone returns, cast with as, which gives null if the
                // result is not a ListItemSelectedDictionary.
                this.reserveSelect = this.OwnerCtrl.GetItemSelecteds().Clone() as ListItemSelectedDictionary;
            }

            // ================================================================
            private bool IsChangedSelectedState
            {
                get
                {
                    ListItemSelectedDictionary l_nowDictionary = null;
                    bool l_isChanged = false;

                    // A change is reported when Compare of the snapshot with the live selection
                    // returns false.
                    l_nowDictionary = OwnerCtrl.GetItemSelecteds();
                    // reserveSelect must have been set by ReadSelectedDictionary before this is read. Both
                    // mouse-up paths take it first.
                    l_isChanged = (reserveSelect.Compare(l_nowDictionary) == false);

                    return l_isChanged;
                }
            }

            // ================================================================
            private void ShowContextMenu(MouseEventArgs args)
            {
                // Clearing immediateEdit means the following mouse-up does not start the timer.
                this.immediateEdit = false;
                this.doneImmediateEdit = false;

                // The control gets the event only after both immediate-edit flags are cleared.
                this.OwnerCtrl.OnTrackContextMenu(args);
            }
        }
    }
}
