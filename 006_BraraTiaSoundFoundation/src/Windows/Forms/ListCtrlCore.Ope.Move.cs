/*
 * Handles pressing and dragging list items. Initialize settles the selection at the pressed row,
 * decides whether a move is allowed, runs the drag-and-drop, and then hands control back to the
 * exchange operator. During the drag, OnDragOver scrolls and places a drop marker, and OnDragDrop
 * moves the selected items above or below the item under the pointer. The canMove flag set in
 * Initialize gates both drag handlers, so a drag that cannot move shows no marker and changes
 * nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using CWin32;
using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Core.Parameters;
using BraraTia.SoundFoundation.Core.ParameterEditors;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    public partial class ListCtrlCore : OperatableControl, IInplaceOwner
    {
        private partial class MoveOperator : ListCtrlCoreOperator
        {
            protected internal override void Initialize(Point beginPoint)
            {
                this.beginLogicalY = GetLogicalY(beginPoint.Y);
                var result = OwnerCtrl.Collision(beginPoint.X, beginPoint.Y);

                // An empty collision name means the press hit no item, so this operator gives way
                // at once to the exchange operator at a validated logical point.
                if (result.Name == String.Empty)
                {
                    OwnerCtrl.ChangeOperatorToExchange(GetValidLogialPoint(beginPoint.X, beginPoint.Y));
                    return;
                }

                // Pressing an unselected item without Ctrl first clears the old selection. With
                // Ctrl held, or on an already selected item, the existing selection is kept so the
                // drag carries all of it.
                if (result.Selected == false)
                {
                    if (PressedControlKey == false)
                    {
                        UnselectItem();
                    }
                }

                SelectItem(this.beginLogicalY);
                // Queried after the selection update so it reflects the items actually being
                // dragged.
                this.canMove = OwnerCtrl.CanMoveSelectedItem();
                DragDropEffects dragDropEffects = DragDropEffects.None;
                // Copy and Link are always offered. Move is offered only when this.canMove is true.
                dragDropEffects |= DragDropEffects.Copy;
                dragDropEffects |= DragDropEffects.Link;

                if (this.canMove)
                {
                    dragDropEffects |= DragDropEffects.Move;
                }

                // The parameterless marker and rubber-band calls come before the drag.
                // DragMarker() runs again once TrackDragDrop returns, and only then does control
                // return to the exchange operator at the press point.
                OwnerCtrl.CaretMarker();
                OwnerCtrl.RubberBand();
                OwnerCtrl.TrackDragDrop(dragDropEffects);
                OwnerCtrl.DragMarker();
                OwnerCtrl.ChangeOperatorToExchange(beginPoint);
            }

            protected internal override bool OnMouseDown(MouseEventArgs e)
            {
                return true;
            }

            protected internal override bool OnMouseUp(MouseEventArgs e)
            {
                OwnerCtrl.ChangeOperatorToExchange(Control.MousePosition);

                return true;
            }

            protected internal override void OnDragDrop(DragEventArgs e)
            {
                if (this.canMove == false)
                {
                    return;
                }

                // Drag event coordinates are in screen space, so they are converted to client
                // space before the hit test.
                Point point = OwnerCtrl.PointToClient(new Point(e.X, e.Y));
                var collision = OwnerCtrl.CollisionForDrag(point.X, point.Y);
                if (collision.Item == null)
                {
                    return;
                }

                MoveItem(collision.Info, collision.InPosition);
            }

            protected internal override void OnDragOver(DragEventArgs e)
            {
                // When moving is not allowed, the drop is refused and the parameterless
                // DragMarker() is used instead of placing a marker.
                if (this.canMove == false)
                {
                    e.Effect = DragDropEffects.None;
                    OwnerCtrl.DragMarker();
                    return;
                }

                Point point = OwnerCtrl.PointToClient(new Point(e.X, e.Y));
                OwnerCtrl.DragScroll(point.X, point.Y);
                var collision = OwnerCtrl.CollisionForDrag(point.X, point.Y);
                // With no item under the pointer, the parameterless overload is used. Otherwise
                // the marker goes at the hit item's upper, lower or center position.
                if (collision.Item == null)
                {
                    OwnerCtrl.DragMarker();
                }
                else
                {
                    OwnerCtrl.DragMarker(collision.Item, collision.InPosition);
                }

                OwnerCtrl.Invalidate();
                e.Effect = DragDropEffects.Copy;
            }
            
            protected internal override void OnEventLoop(MouseEventArgs e)
            {
                OwnerCtrl.DragScroll(e.X, e.Y);
            }

            /// <summary>
            /// Upper places the selected items as the previous sibling of the target and Lower as
            /// the next sibling. Center or any other value moves nothing and returns false.
            /// </summary>
            protected bool MoveItem(IListItemInfo info, ListItemInPosition inPosition)
            {
                switch (inPosition)
                {
                case ListItemInPosition.Upper:
                    return OwnerCtrl.MoveSelectedItemToPreviousSibling(info.Item);
                case ListItemInPosition.Lower:
                    return OwnerCtrl.MoveSelectedItemToNextSibling(info.Item);
                case ListItemInPosition.Center:
                    return false;
                }

                return false;
            }
        }

        private enum RubberBandKinds
        {
            None,
            Item,
            SubItem,
        }
    }
}
