using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BraraTia.SoundFoundation.Core.Parameters;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    #region ツリーコントロールコア

    /// <summary>
    /// ツリーコントロールのコア部分を表す。
    /// </summary>
    public class TreeCtrlCore : OperatableControl, IInplaceOwner
    {
        #region コントロールオペレータ

        /// <summary>
        /// Base for the three nested operators: gives them typed access to the owning TreeCtrlCore,
        /// the live Ctrl/Shift state, and a clamp that turns a pointer position which may lie
        /// outside the control into a logical point inside it.
        /// </summary>
        public class TreeCtrlCoreOperator : OperatableControlOperator
        {
            #region プロパティ

            /// <summary>
            /// オペレーション対象のコントロールを取得する。
            /// </summary>
            protected TreeCtrlCore OwnerCtrl
            {
                get
                {
                    // The cast holds because the only constructor takes a TreeCtrlCore and passes
                    // it to the base as the operated control.
                    return (TreeCtrlCore)OperatableControl;
                }
            }

            /// <summary>
            /// Ctrlキーが押下されているか否かを取得する。
            /// </summary>
            protected bool PressedControlKey
            {
                get
                {
                    // Recomputed from ModifierKeys on every read rather than stored, so code that
                    // runs repeatedly during a drag, such as SelectOperator.OnEventLoop, sees Ctrl
                    // or Shift being pressed or released mid-drag.
                    return ((ModifierKeys & Keys.Control) != 0);
                }
            }

            /// <summary>
            /// Shiftキーが押下されているかを取得する。
            /// </summary>
            protected bool PressedShiftKey
            {
                get
                {
                    return ((ModifierKeys & Keys.Shift) != 0);
                }
            }

            #endregion

            #region コンストラクタ

            /// <summary>
            /// コンストラクタ。
            /// </summary>
            /// <param name="ctrl"></param>
            public TreeCtrlCoreOperator(
                TreeCtrlCore ctrl
            )
                : base(ctrl)
            {
            }

            #endregion

            #region メソッド

            /// <summary>
            /// 有効な位置にある論理ポイントを取得する。
            /// </summary>
            /// <param name="x">基準の X 座標。</param>
            /// <param name="y">基準の Y 座標。</param>
            /// <returns>有効な位置 (クライアント領域内) にある論理ポイント</returns>
            protected Point GetValidLogialPoint(int x, int y)
            {
                // Clamps each axis into the client area before converting, so a drag that leaves
                // the control still yields a point on its edge: with a 200-pixel-wide client, x =
                // -5 becomes 0 and x = 250 becomes 199.
                var size = OwnerCtrl.ClientSize;
                if (x < 0)
                {
                    x = 0;
                }
                else if (x > size.Width)
                {
                    x = size.Width - 1;
                }
                if (y < 0)
                {
                    y = 0;
                }
                else if (y > size.Height)
                {
                    y = size.Height - 1;
                }
                // The clamped point is still in client pixels; ToLogicalPoint adds the current
                // scroll offsets so the result can be compared with row Y values.
                return OwnerCtrl.ToLogicalPoint(new Point(x, y));
            }

            #endregion
        }

        #endregion
        #region 「複数選択」コントロール オペレータ

        /// <summary>
        /// Rubber-band selection, entered from ExchangeOperator when a left drag starts on a row
        /// background or empty space; it tracks a band from the press point to the pointer and
        /// commits the selection on mouse-up.
        /// </summary>
        private class SelectOperator : TreeCtrlCoreOperator
        {
            #region フィールド

            /// <summary>
            /// Both ends are logical coordinates so the band stays anchored to the tree content
            /// while drag-scrolling moves the view; (-1, -1) only marks them as not yet set.
            /// </summary>
            private Point _mBeginPoint = new Point(-1, -1);
            private Point _mEndPoint = new Point(-1, -1);
            /// <summary>
            /// The Ctrl state last seen by OnEventLoop, passed to RubberBand so the preview draws
            /// either add or toggle; comparing it with the live state detects a change that needs a
            /// repaint.
            /// </summary>
            private bool _mPressedControlKey;

            #endregion

            #region コンストラクタ

            /// <summary>
            /// コンストラクタ。
            /// </summary>
            /// <param name="ctrl">操作対象のコントロール。</param>
            public SelectOperator(
                TreeCtrlCore ctrl
            )
                : base(ctrl)
            {
            }

            #endregion

            #region メソッド

            /// <summary>
            /// オペレータの初期化を行う。
            /// </summary>
            /// <param name="beginPoint"></param>
            protected internal override void Initialize(
                Point  beginPoint
            )
            {
                // beginPoint arrives in client coordinates from ExchangeOperator and is stored as
                // logical; the item directly under it has its selection toggled right away, before
                // any band exists.
                _mBeginPoint = OwnerCtrl.ToLogicalPoint(beginPoint);
                OwnerCtrl.ToggleSelectedItemByLogicalPoint(_mBeginPoint);
                // From here on the operator receives OnEventLoop calls until OnMouseUp ends the
                // loop.
                OwnerCtrl.BeginEventLoop();
            }

            protected internal override bool OnMouseDown(MouseEventArgs e)
            {
                // Further presses during the band are swallowed so they cannot restart selection.
                return true;
            }

            /// <summary>
            /// マウスアップが発生した場合の処理を行う。
            /// </summary>
            /// <param name="e">イベント引数。</param>
            /// <returns></returns>
            protected internal override bool OnMouseUp(
                MouseEventArgs e
            )
            {
                // マウスキャプチャを止める
                _mEndPoint = GetValidLogialPoint(e.X, e.Y);
                // Ending the loop and clearing the band flag come first so the repaint issued
                // below no longer draws the temporary band highlight.
                OwnerCtrl.EndEventLoop();
                OwnerCtrl.RubberBand();

                ITreeItem[] items = null;
                bool selectChanged = false;

                // Without Ctrl or Shift the band replaces the selection; with Shift alone the old
                // selection is kept and band items are added; with Ctrl the band toggles. Clearing
                // always counts as a change even if the band turns out empty.
                if (!PressedControlKey && !PressedShiftKey)
                {
                    OwnerCtrl.UnselectedItem();
                    selectChanged = true;
                }

                // 選択範囲に入っている要素を探す
                Rectangle rect = OwnerCtrl.NormalizedRectangle(_mBeginPoint, _mEndPoint);
                // rect is built from logical points, matching what GetIntersectItems compares
                // against.
                if (!PressedControlKey)
                {
                    items = OwnerCtrl.SelectedItemByLogicalRectangle(rect);
                }
                else
                {
                    items = OwnerCtrl.ToggleSelectedItemByLogicalRectangle(rect);
                }

                // Any item touched counts as a change, even one that was already selected, because
                // SelectedItemByLogicalRectangle returns every hit item and not only newly
                // selected ones.
                if (items.Length > 0)
                {
                    selectChanged = true;
                }

                // A change notifies the owner and defers the repaint through DemandInvalidate;
                // otherwise an immediate Invalidate just erases the band.
                if (selectChanged)
                {
                    OwnerCtrl.OnSelectChanged();
                    OwnerCtrl.DemandInvalidate();
                }
                else
                {
                    OwnerCtrl.Invalidate();
                }
                // Returns to the default operator; ExchangeOperator.Initialize ignores the point
                // and only resets its tracking flags.
                OwnerCtrl.ChangeOperatorToExchange(_mEndPoint);
                return true;
            }

            /// <summary>
            /// マウス移動が発生した場合の処理を行う。
            /// </summary>
            /// <param name="e">イベント引数。</param>
            /// <returns></returns>
            protected internal override bool OnMouseMove(
                MouseEventArgs e
            )
            {
                // Uses the Ctrl state cached by OnEventLoop rather than reading it again, so move
                // and loop agree on the preview mode.
                _mEndPoint = GetValidLogialPoint(e.X, e.Y);
                OwnerCtrl.RubberBand(_mBeginPoint, _mEndPoint, _mPressedControlKey);
                OwnerCtrl.Invalidate();
                return true;
            }

            /// <summary>
            /// イベントループの処理を行う。
            /// </summary>
            /// <param name="e"></param>
            protected internal override void OnEventLoop(
                MouseEventArgs e
            )
            {
                // Each loop pass scrolls when the pointer is outside the control, which keeps the
                // band growing even while the mouse is held still past the edge.
                OwnerCtrl.DragScroll(e.X, e.Y);
                // A Ctrl change flips the preview between add and toggle, so the rows must be
                // repainted even if the band did not move.
                if (_mPressedControlKey != PressedControlKey)
                {
                    OwnerCtrl.Invalidate();
                }
                _mPressedControlKey = PressedControlKey;

                _mEndPoint = GetValidLogialPoint(e.X, e.Y);
                OwnerCtrl.RubberBand(_mBeginPoint, _mEndPoint, _mPressedControlKey);
            }

            #endregion
        }

        #endregion

        #region 「マウスドラッグ移動」コントロール オペレータ

        /// <summary>
        /// Drag-and-drop reordering of the selected items, entered when a left drag starts on an
        /// item's caption or icon; while dragging it shows a drop marker on the row under the
        /// pointer and on mouse-up moves the selection relative to that row.
        /// </summary>
        private class MoveOperator : TreeCtrlCoreOperator
        {
            #region フィールド

            /// <summary>
            /// Set only when Initialize found a caption or icon; while false, mouse moves just
            /// clear the drop marker.
            /// </summary>
            private bool _mTrackingMove;

            #endregion

            #region コンストラクタ

            /// <summary>
            /// コンストラクタ。
            /// </summary>
            /// <param name="ctrl">操作対象のコントロール。</param>
            public MoveOperator(
                TreeCtrlCore ctrl
            )
                : base(ctrl)
            {
            }

            #endregion

            /// <summary>
            /// オペレータの初期化を行う。
            /// </summary>
            /// <param name="beginPoint"></param>
            protected internal override void Initialize(
                Point  beginPoint
            )
            {
                // クリックされた位置を取得し、選択状態を更新する
                Point clientPoint = beginPoint;
                beginPoint = OwnerCtrl.ToLogicalPoint(beginPoint);
                TreeCollisionResult r = null;
                r = OwnerCtrl.Collision(clientPoint.X, clientPoint.Y);
                // Collision takes client coordinates and converts them itself, which is why
                // clientPoint is kept apart from the logical beginPoint.
                switch (r.Name)
                {
                    case "Caption":
                    case "Icon":
                        // 選択されていない部分上でマウスクリックされた場合
                        if (!r.Selected && !PressedControlKey)
                        {
                            // 選択を全て解除する
                            OwnerCtrl.UnselectedItem();
                        }
                        break;

                    default:
                        // Any other part leaves the operator idle: no event loop is started and
                        // _mTrackingMove stays false.
                        return;
                }

                // A zero-size rectangle at the press point selects the item under it, so the
                // pressed item is among those moved.
                OwnerCtrl.SelectedItemByLogicalRectangle(
                    new Rectangle(beginPoint, new Size(0, 0)));
                _mTrackingMove = true;

                // Starts repeated OnEventLoop calls, which this operator uses to drag-scroll.
                OwnerCtrl.BeginEventLoop();
            }

            protected internal override bool OnMouseDown(MouseEventArgs e)
            {
                return true;
            }

            /// <summary>
            /// マウスアップが発生した場合の処理を行う。
            /// </summary>
            /// <param name="e">イベント引数。</param>
            /// <returns></returns>
            protected internal override bool OnMouseUp(
                MouseEventArgs e
            )
            {
                // The loop is ended and the marker cleared before the drop so the next repaint
                // shows no marker, whatever the move outcome.
                OwnerCtrl.EndEventLoop();
                OwnerCtrl.DragMarker();

                // クリックされた位置を取得し、アイテムをドロップする
                TreeCollisionResult r = null;
                // CollisionForDrag splits the row under the pointer into upper, center and lower
                // zones; a point past the last visible row gives no target and nothing moves.
                r = OwnerCtrl.CollisionForDrag(e.X, e.Y);
                if (r.Name != "None")
                {
                    // アイテムの移動を行う。
                    MoveItem(r.Info, r.InPosition);
                }
                OwnerCtrl.Invalidate();
                // Passes the clamped logical point, which ExchangeOperator ignores.
                OwnerCtrl.ChangeOperatorToExchange(
                    GetValidLogialPoint(e.X, e.Y));
                return true;
            }

            /// <summary>
            /// マウス移動が発生した場合の処理を行う。
            /// </summary>
            /// <param name="e">イベント引数。</param>
            /// <returns></returns>
            protected internal override bool OnMouseMove(
                MouseEventArgs e
            )
            {
                // Reached when Initialize did not find a caption or icon.
                if (!_mTrackingMove)
                {
                    OwnerCtrl.DragMarker();
                    OwnerCtrl.Invalidate();
                    return true;
                }

                // スクロール領域外へドラッグした場合は、
                // ドラッグスクロールさせる
                OwnerCtrl.DragScroll(e.X, e.Y);

                // Only a row hit carries an item and zone for the marker; the zone decides whether
                // DrawItem shows it above, inside or below the row.
                TreeCollisionResult r = OwnerCtrl.CollisionForDrag(e.X, e.Y);
                if (r.Name == "Row")
                {
                    // ドラッグマーカーをコントロールに登録する
                    OwnerCtrl.DragMarker(r.Item, r.InPosition);
                }
                else
                {
                    // 「Row」外でマウス移動した場合は、
                    // ドラッグマーカーを消去する
                    OwnerCtrl.DragMarker();
                }

                OwnerCtrl.Invalidate();
                return true;
            }

            /// <summary>
            /// イベントループの処理を行う。
            /// </summary>
            /// <param name="e"></param>
            protected internal override void OnEventLoop(
                MouseEventArgs e
            )
            {
                // Scrolls while the pointer is held outside the control; the marker itself is only
                // updated by OnMouseMove.
                OwnerCtrl.DragScroll(e.X, e.Y);
            }

            /// <summary>
            /// アイテムの移動を行う。
            /// </summary>
            /// <param name="info">移動先のアイテム情報。</param>
            /// <param name="inPosition">移動先位置の種類。</param>
            /// <returns>移動が成功した場合は <c>true</c>、そうでなければ <c>false</c>。</returns>
            protected bool MoveItem(
                ITreeItemInfo info,
                TreeItemInPosition inPosition
            )
            {
                // Maps the drop zone onto a move: Upper inserts the selection before the target,
                // Center appends it to the target's children, and Lower inserts it after the
                // target. Each call rechecks legality and returns false without changes when the
                // move is not allowed.
                switch (inPosition)
                {
                    case TreeItemInPosition.Upper:
                        return OwnerCtrl.MoveSelectedItemToPreviousSibling(info.Item);

                    case TreeItemInPosition.Center:
                        return OwnerCtrl.MoveSelectedItemToChild(info.Item);

                    case TreeItemInPosition.Lower:
                        return OwnerCtrl.MoveSelectedItemToNextSibling(info.Item);
                }
                // None or any other zone moves nothing.
                return false;
            }
        }

        #endregion

        #region 「交換」コントロール オペレータ

        /// <summary>
        /// The idle operator and the one active between drags. A left press records what was hit
        /// and arms a follow-up: a drag switches to MoveOperator or SelectOperator after the
        /// pointer passes the system drag size, and a release on an already selected item starts a
        /// timer that begins in-place editing unless a double-click arrives first. It also handles
        /// the wheel, keys and the context menu.
        /// </summary>
        private class ExchangeOperator : TreeCtrlCoreOperator
        {
            #region フィールド

            /// <summary>
            /// Stored in client coordinates, since OnMouseMove compares it with raw event
            /// coordinates to measure the drag distance.
            /// </summary>
            private Point _mBeginPoint = new Point(-1, -1);
            private bool _mTrackingMove;                 // 移動操作への切り替え待ち
            private bool _mTrackingSelect;               // 選択操作への切り替え待ち
            private bool _mTrackingEdit;                 // 選択済みアイテムのクリックによる編集待ち
            private bool _mTrackingDoubleClick;          // ダブルクリック時間の経過待ち
            private ITreeItem _mEditItem;                // 編集対象のアイテム

            #endregion

            #region コンストラクタ

            /// <summary>
            /// コンストラクタ。
            /// </summary>
            /// <param name="ctrl">操作対象のコントロール。</param>
            public ExchangeOperator(
                TreeCtrlCore ctrl
            )
                : base(ctrl)
            {
            }

            #endregion

            /// <summary>
            /// オペレータの初期化を行う。
            /// </summary>
            /// <param name="beginPoint"></param>
            protected internal override void Initialize(Point beginPoint)
            {
                // Called on every switch back from the other two operators, so no half-started
                // drag or edit survives a finished operation.
                _mTrackingMove = false;
                _mTrackingSelect = false;
                _mTrackingEdit = false;
                _mTrackingDoubleClick = false;
                _mEditItem = null;
            }

            /// <summary>
            /// マウスダウンが発生した場合の処理を行う。
            /// </summary>
            /// <param name="e">イベント引数。</param>
            /// <returns>
            /// 処理を行った場合は <c>true</c>、そうでなければ <c>false</c>
            /// </returns>
            protected internal override bool OnMouseDown(
                MouseEventArgs e
            )
            {
                // Left presses do the hit-test work; right presses update selection here while the
                // menu itself waits for the right button's release; middle presses and other
                // buttons are ignored.
                switch (e.Button)
                {
                    case MouseButtons.Left:
                        return MouseLeftButtonDownOperation(e);

                    case MouseButtons.Right:
                        OnMouseDownRight(e);
                        break;

                    case MouseButtons.Middle:
                        break;
                }
                return true;
            }

            /// <summary>
            /// マウスアップが発生した場合の処理を行う。
            /// </summary>
            /// <param name="e">イベント引数。</param>
            /// <returns>
            /// 処理を行った場合は <c>true</c>、そうでなければ <c>false</c>。
            /// </returns>
            protected internal override bool OnMouseUp(
                MouseEventArgs e
            )
            {
                // The right-button release is where the context menu opens, after OnMouseDownRight
                // already adjusted the selection on press.
                switch (e.Button)
                {
                    case MouseButtons.Left:
                        return OnMouseUpLeft(e);

                    case MouseButtons.Right:
                        OnTrackContextMenu(e);
                        break;

                    case MouseButtons.Middle:
                        break;
                }
                return true;
            }

            /// <summary>
            /// ダブルクリックが発生した場合の処理を行う。
            /// </summary>
            /// <remarks>
            /// マウスダウン -> マウスアップ -> ダブルクリック -> マウスアップ
            /// の順にイベントが発生する
            /// </remarks>
            /// <param name="e">イベント引数。</param>
            protected internal override void OnDoubleClick(
                MouseEventArgs e
            )
            {
                // Only left double-clicks act; any other button leaves pending edit tracking
                // untouched.
                MouseButtons button = e.Button;
                if (button != MouseButtons.Left)
                {
                    return;
                }
                OnDoubleClickedLeft(e);
                // Clearing the edit tracking here stops a pending OnTimer from opening the editor,
                // so a double-click on a selected item does not also trigger a single-click edit.
                _mTrackingEdit = false;
                _mTrackingDoubleClick = false;
                _mEditItem = null;
            }

            /// <summary>
            /// マウス移動が発生した場合の処理を行う。
            /// </summary>
            /// <param name="e">イベント引数。</param>
            /// <returns></returns>
            protected internal override bool OnMouseMove(
                MouseEventArgs e
            )
            {
                // Drag サイズの取得
                Size size = SystemInformation.DragSize;

                // Without an armed drag a move does nothing. Otherwise the pointer must leave a
                // box of SystemInformation.DragSize around the press point on at least one axis:
                // with a 4x4 drag size, moving from (100, 50) to (104, 53) stays put while (105,
                // 50) switches operators.
                if (!_mTrackingMove && !_mTrackingSelect)
                {
                    return true;
                }

                // マウスの移動量が少ない場合は何もしない
                if (Math.Abs(e.X - _mBeginPoint.X) <= size.Width &&
                    Math.Abs(e.Y - _mBeginPoint.Y) <= size.Height)
                {
                    return true;
                }

                // Each left press arms at most one of the two flags, so at most one switch
                // happens. The press point is passed in client coordinates and the new operator
                // converts it.
                if (_mTrackingMove)
                {
                    // 「移動操作」に切り替える
                    OwnerCtrl.ChangeOperatorToMove(_mBeginPoint);
                }

                if (_mTrackingSelect)
                {
                    // 「選択操作」に切り替える
                    OwnerCtrl.ChangeOperatorToSelect(_mBeginPoint);
                }
                return true;
            }

            /// <summary>
            /// マウスホイールが移動した際の処理を行う。
            /// </summary>
            /// <param name="e">イベント引数。</param>
            /// <returns>
            /// 処理を行った場合は <c>true</c>、そうでなければ <c>false</c>。
            /// </returns>
            protected internal override bool OnMouseWheel(
                MouseEventArgs e
            )
            {
                int delta = 0;
                // One wheel notch reports a Delta of 120, so with 3 scroll lines delta = 120 * 3 /
                // 120 = 3; integer division drops partial notches, and a backward notch gives -3.
                delta = e.Delta * SystemInformation.MouseWheelScrollLines / 120;

                // Shift scrolls horizontally by 16 pixels per line, so the example above moves the
                // view 48 pixels; the sign is negated so a forward turn moves toward the start.
                if (PressedShiftKey)
                {
                    if (OwnerCtrl.ScrollHorizontalScrollBarRelative(-delta * 16))
                    {
                        OwnerCtrl.Invalidate();
                    }
                }
                else
                {
                    // Vertically the amount is in rows, since the vertical scroll value is a row
                    // index; the scroll bar is refreshed afterwards because the fully visible row
                    // count, and with it LargeChange, depends on the new top row.
                    if (OwnerCtrl.ScrollVerticalScrollBarRelative(-delta))
                    {
                        OwnerCtrl.UpdateScrollBar();
                        OwnerCtrl.Invalidate();
                    }
                }
                return true;
            }

            /// <summary>
            /// キーダウンが発生した場合の処理を行う。
            /// </summary>
            /// <param name="e">イベント引数。</param>
            protected internal override void OnKeyDown(
                KeyEventArgs e
            )
            {
                Rectangle rect;
                bool performed = false;

                // KeyData carries modifier bits, so only unmodified keys match; Shift+Down, for
                // example, falls through and does nothing.
                Keys keyData = e.KeyData;
                switch (keyData)
                {
                    case Keys.Back:
                        performed = OwnerCtrl.MoveCaretParentItem();
                        break;

                    // Return behaves like a left double-click at the top-left of the caret item's
                    // caption in client coordinates; without a caret the empty rectangle puts the
                    // hit-test at the client origin.
                    case Keys.Return:
                        rect = OwnerCtrl.GetCaretItemClientBounds();
                        OnDoubleClickedLeft(new MouseEventArgs(MouseButtons.None,
                                                    0,
                                                    rect.X,
                                                    rect.Y,
                                                    0));
                        break;

                    case Keys.Prior:
                        performed = OwnerCtrl.MoveCaretPreviousPageItem();
                        break;

                    case Keys.Next:
                        performed = OwnerCtrl.MoveCaretNextPageItem();
                        break;

                    case Keys.End:
                        performed = OwnerCtrl.MoveCaretMostNextItem();
                        break;

                    case Keys.Home:
                        performed = OwnerCtrl.MoveCaretMostPreviousItem();
                        break;

                    // Left first collapses an expanded caret item, if the owner allows expanding
                    // it, and only moves to the parent when the item is already collapsed.
                    // Expansion changes leave performed false, so the Invalidate below is not
                    // issued for them.
                    case Keys.Left:
                        {
                            if (OwnerCtrl.CaretItem != null)
                            {
                                if (OwnerCtrl.CaretItem.Expanded)
                                {
                                    if (OwnerCtrl.CanExpanded(OwnerCtrl.CaretItem))
                                    {
                                        OwnerCtrl.CaretItem.Expanded = !OwnerCtrl.CaretItem.Expanded;
                                        OwnerCtrl.UpdateInfos();
                                    }
                                }
                                else
                                {
                                    performed = OwnerCtrl.MoveCaretParentItem();
                                }
                            }
                            break;
                        }

                    case Keys.Up:
                        performed = OwnerCtrl.MoveCaretPreviousItem();
                        break;

                    // Right mirrors Left: it expands a collapsed caret item that the owner allows
                    // to expand, and moves to the first child only once the item is already
                    // expanded.
                    case Keys.Right:
                        {
                            if (OwnerCtrl.CaretItem != null)
                            {
                                if (!OwnerCtrl.CaretItem.Expanded)
                                {
                                    if (OwnerCtrl.CanExpanded(OwnerCtrl.CaretItem))
                                    {
                                        OwnerCtrl.CaretItem.Expanded = !OwnerCtrl.CaretItem.Expanded;
                                        OwnerCtrl.UpdateInfos();
                                    }
                                }
                                else
                                {
                                    performed = OwnerCtrl.MoveCaretFirstChildItem();
                                }
                            }
                            break;
                        }

                    case Keys.Down:
                        performed = OwnerCtrl.MoveCaretNextItem();
                        break;

                    // The menu key opens the context menu at the caret item's caption, or at the
                    // client origin when there is no caret.
                    case Keys.Apps:
                        {
                            rect = OwnerCtrl.GetCaretItemClientBounds();
                            OnTrackContextMenu(new MouseEventArgs(MouseButtons.None,
                                                    0,
                                                    rect.X,
                                                    rect.Y,
                                                    0));
                            break;
                        }
                }

                // Caret moves may scroll and change the caret highlight, hence the repaint
                // whenever one succeeded.
                if (performed)
                {
                    OwnerCtrl.Invalidate();
                }
            }

            /// <summary>
            /// アニメーションが発生した場合の処理を行う。
            /// </summary>
            /// <param name="e">イベント引数。</param>
            protected internal override void OnAnimation(EventArgs e)
            {
            }

            /// <summary>
            /// タイマーが発生した場合の処理を行う。
            /// </summary>
            /// <param name="e">イベント引数。</param>
            protected internal override void OnTimer(EventArgs e)
            {
                // ダブルクリックされずにダブルクリック時間が経過した場合は、
                // シングルクリックによる編集を開始する
                if (!_mTrackingEdit || !_mTrackingDoubleClick)
                {
                    return;
                }

                // The timer is stopped before editing so it fires once per armed click; the flags
                // are then cleared so a later tick does nothing.
                OwnerCtrl.StopTimer();
                OwnerCtrl.BeginEdit(_mEditItem);
                _mTrackingEdit = false;
                _mTrackingDoubleClick = false;
                _mEditItem = null;
            }

            #region マウスダウンリスナー

            /// <summary>
            /// マウス左ボタンがダウンされた場合の処理を行う。
            /// </summary>
            /// <param name="e">イベント引数。</param>
            /// <returns>処理を行った場合は <c>true</c>、そうでなければ <c>false</c></returns>
            protected bool MouseLeftButtonDownOperation(
                MouseEventArgs e
            )
            {
                // クリックされた位置を取得
                TreeCollisionResult r = OwnerCtrl.Collision(e.X, e.Y);
                // r.Selected reports whether the hit item was selected before this press; the
                // branches below rely on that to tell a fresh click from a click on an already
                // selected item.
                switch (r.Name)
                {
                    case "Caption":
                    case "Icon":
                        // パーツの部分にマウスクリックされた場合
                        if (PressedShiftKey)
                        {
                            // Under Shift the old selection is dropped first unless Ctrl is also
                            // held, and the break leaves the switch so neither drag nor edit is
                            // armed.
                            if (!PressedControlKey)
                            {
                                OwnerCtrl.UnselectedItem();
                            }
                            OwnerCtrl.SelectedCardinalTo(r.Item);
                            OwnerCtrl.Caret(r.Item);
                            break;
                        }

                        // Ctrl toggles only the clicked item and moves the caret to it, keeping
                        // the rest of the selection.
                        if (PressedControlKey)
                        {
                            OwnerCtrl.ToggleSelectedItem(r.Item);
                            OwnerCtrl.Caret(r.Item);
                        }
                        else
                        {
                            // A plain click on an unselected item replaces the selection; on an
                            // already selected item the rest of the selection stays, so the whole
                            // group can be dragged.
                            if (!r.Selected)
                            {
                                // 非選択のアイテムを選択状態にする
                                OwnerCtrl.UnselectedItem();
                            }
                            OwnerCtrl.SelectedItem(r.Item, true);
                            OwnerCtrl.Caret(r.Item);

                            // Only a plain click on an item that was already selected arms
                            // single-click editing; the editor opens on the timer started in
                            // OnMouseUpLeft.
                            if (r.Selected)
                            {
                                // 選択済みのアイテムがクリックされた場合は編集を待つ
                                _mTrackingEdit = true;
                                _mTrackingDoubleClick = false;
                                _mEditItem = r.Item;
                            }
                        }

                        // Dragging a caption or icon is armed only when the owner allows item
                        // drags and is not read-only; otherwise moving the mouse after this press
                        // does nothing.
                        if (OwnerCtrl.AllowDragItem && !OwnerCtrl.ReadOnly)
                        {
                            _mTrackingMove = true;
                        }

                        // The press point is recorded in client coordinates for the drag-distance
                        // test in OnMouseMove.
                        _mBeginPoint.X = e.X;
                        _mBeginPoint.Y = e.Y;
                        OwnerCtrl.Invalidate();
                        break;

                    // The expander toggles immediately and the flattened list is rebuilt through
                    // UpdateInfos, which also drops the caret if it is no longer listed.
                    case "Expander":
                        // 展開状態を切り替える
                        r.Info.Item.Expanded = !r.Info.Item.Expanded;
                        OwnerCtrl.UpdateInfos();
                        break;

                    // Clicking the row background: Shift does nothing; with FullRowSelect the row
                    // is selected like a caption click (Ctrl toggles without moving the caret),
                    // otherwise the selection is cleared unless Ctrl is held. Either way a drag
                    // from here becomes rubber-band selection.
                    case "Row":
                        if (PressedShiftKey)
                        {
                            break;
                        }

                        if (OwnerCtrl.FullRowSelect)
                        {
                            if (PressedControlKey)
                            {
                                OwnerCtrl.ToggleSelectedItem(r.Item);
                            }
                            else
                            {
                                if (!r.Selected)
                                {
                                    OwnerCtrl.UnselectedItem();
                                }
                                OwnerCtrl.SelectedItem(r.Item, true);
                                OwnerCtrl.Caret(r.Item);
                            }
                        }
                        else
                        {
                            if (!PressedControlKey)
                            {
                                OwnerCtrl.UnselectedItem();
                            }
                        }

                        _mTrackingSelect = true;
                        _mBeginPoint.X = e.X;
                        _mBeginPoint.Y = e.Y;
                        break;

                    // Below the last row: Shift does nothing; otherwise rubber-band selection is
                    // armed, and the selection is cleared only when ClickedOutsideUnselectItem is
                    // set and Ctrl is not held.
                    case "None":
                        if (PressedShiftKey)
                        {
                            break;
                        }

                        _mTrackingSelect = true;
                        _mBeginPoint.X = e.X;
                        _mBeginPoint.Y = e.Y;

                        if (OwnerCtrl.ClickedOutsideUnselectItem && !PressedControlKey)
                        {
                            OwnerCtrl.UnselectedItem();
                        }
                        break;
                }

                // Every path, including the expander toggle and Shift presses that changed
                // nothing, ends by notifying a selection change and requesting a deferred repaint;
                // the method therefore always returns true.
                OwnerCtrl.OnSelectChanged();
                OwnerCtrl.DemandInvalidate();
                return true;
            }

            /// <summary>
            /// マウス右ボタンがダウンされた場合の処理を行う。
            /// </summary>
            /// <param name="e">イベント引数。</param>
            /// <returns>
            /// 処理を行った場合は <c>true</c>、そうでなければ <c>false</c>
            /// </returns>
            private bool OnMouseDownRight(MouseEventArgs e)
            {
                // マウスカーソルのある位置のアイテムとパーツを取得
                TreeCollisionResult r = OwnerCtrl.Collision(e.X, e.Y);
                // Right presses adjust selection much like left presses but never arm drag, band
                // or edit tracking and never test the expander. A Ctrl right-click toggles without
                // moving the caret, and a plain right-click on a caption or icon selects it
                // without moving the caret either.
                switch (r.Name)
                {
                    case "Caption":
                    case "Icon":
                        // パーツの部分にマウスクリックされた場合
                        if (PressedShiftKey)
                        {
                            if (!PressedControlKey)
                            {
                                OwnerCtrl.UnselectedItem();
                            }
                            OwnerCtrl.SelectedCardinalTo(r.Item);
                            OwnerCtrl.Caret(r.Item);
                        }
                        else if (PressedControlKey)
                        {
                            OwnerCtrl.ToggleSelectedItem(r.Item);
                        }
                        else
                        {
                            if (!r.Selected)
                            {
                                OwnerCtrl.UnselectedItem();
                            }
                            OwnerCtrl.SelectedItem(r.Item, true);
                        }
                        break;

                    case "Row":
                        if (PressedShiftKey)
                        {
                            break;
                        }

                        if (OwnerCtrl.FullRowSelect)
                        {
                            if (PressedControlKey)
                            {
                                OwnerCtrl.ToggleSelectedItem(r.Item);
                            }
                            else
                            {
                                if (!r.Selected)
                                {
                                    OwnerCtrl.UnselectedItem();
                                }
                                OwnerCtrl.SelectedItem(r.Item, true);
                                OwnerCtrl.Caret(r.Item);
                            }
                        }
                        else if (!PressedControlKey)
                        {
                            OwnerCtrl.UnselectedItem();
                        }
                        break;

                    case "None":
                        if (PressedShiftKey)
                        {
                            break;
                        }

                        if (OwnerCtrl.ClickedOutsideUnselectItem && !PressedControlKey)
                        {
                            OwnerCtrl.UnselectedItem();
                        }
                        break;
                }

                // As with the left button, the owner is notified and a repaint requested on every
                // path.
                OwnerCtrl.OnSelectChanged();
                OwnerCtrl.DemandInvalidate();
                return true;
            }

            #endregion

            #region マウスアップリスナー

            /// <summary>
            /// マウス左ボタンがアップされた場合の処理を行う
            /// </summary>
            /// <param name="e">イベント引数</param>
            /// <returns>
            /// 処理を行った場合は <c>true</c>、そうでなければ <c>false</c>
            /// </returns>
            private bool OnMouseUpLeft(MouseEventArgs e)
            {
                // Editing starts one millisecond after the system double-click time, so with a 500
                // ms setting the timer is set to 501 ms and a double-click within that window
                // cancels it through OnDoubleClick.
                if (_mTrackingEdit)
                {
                    // ダブルクリック時間経過後に編集を開始する
                    OwnerCtrl.StartTimer(SystemInformation.DoubleClickTime + 1);
                    _mTrackingDoubleClick = true;
                }

                // A release without enough movement cancels any armed drag or band; the next press
                // starts fresh.
                _mTrackingMove = false;
                _mTrackingSelect = false;
                return true;
            }

            #endregion

            #region ダブルクリックリスナー

            /// <summary>
            /// マウスがダブルクリックされた場合の処理を行う
            /// </summary>
            /// <param name="e">イベント引数</param>
            private void OnDoubleClickedLeft(
                MouseEventArgs e
            )
            {
                // マウスカーソルのある位置のアイテムとパーツを取得
                TreeCollisionResult r = OwnerCtrl.Collision(e.X, e.Y);
                string name = r.Name;

                // With FullRowDoubleClickedCaption, a double-click anywhere on a row counts as one
                // on the caption.
                if (OwnerCtrl.FullRowDoubleClickedCaption && r.Item != null)
                {
                    name = "Caption";
                }

                // A double-click on a caption or icon selects only that item and hands the part
                // name to OnDoubleClicked, which asks the owner what to do; other parts are
                // ignored.
                switch (name)
                {
                    case "Caption":
                    case "Icon":
                        OwnerCtrl.UnselectedItem();
                        OwnerCtrl.SelectedItem(r.Item, true);
                        OwnerCtrl.OnSelectChanged();
                        OwnerCtrl.DemandInvalidate();
                        OwnerCtrl.OnDoubleClicked(name, r.Item);
                        break;
                }
            }

            #endregion

            #region トラッキング

            /// <summary>
            /// メニューの出力を行う
            /// </summary>
            /// <param name="e">イベント引数</param>
            private void OnTrackContextMenu(
                MouseEventArgs e
            )
            {
                // Opening the menu cancels a pending click-to-edit so the timer cannot open the
                // editor while the menu is shown.
                _mTrackingEdit = false;
                _mTrackingDoubleClick = false;
                _mEditItem = null;
                OwnerCtrl.OnTrackContextMenu(e);
            }

            #endregion
        }

        #endregion

        #region フィールド

        /// <summary>
        /// The three operators are created once and reused; switching only reassigns
        /// CurrentOperator and reinitializes the target.
        /// </summary>
        private ExchangeOperator _exchangeOperator;
        private SelectOperator _selectOperator;
        private MoveOperator _moveOperator;
        /// <summary>
        /// The caret item is independent of selection; UpdateInfos sets it to null when it is no
        /// longer in the flattened list.
        /// </summary>
        private ITreeItem _mCaretItem;
        /// <summary>
        /// Rubber-band state written by RubberBand from SelectOperator and read by DrawItem to
        /// preview temporary selection; the band points below are logical coordinates.
        /// </summary>
        private bool _mTrackingRubberBand;
        private bool _mIsPressedControlKeyInRubberBand;
        /// <summary>
        /// Drop marker state set by DragMarker from MoveOperator; DrawItem draws the marker only on
        /// the row whose item matches _mDragMarkerItem by reference.
        /// </summary>
        private bool _mTrackingDragMarker;
        private ITreeItem _mDragMarkerItem;
        private TreeItemInPosition _mDragMarkerInPosition;
        /// <summary>
        /// Non-null exactly while an in-place editor is stored; BeginEdit refuses to start a second
        /// one and Editing reports this field.
        /// </summary>
        private InplaceEditor _mInplaceEditor;
        private ITreeItem _mInplaceEditItem;
        private Point _mRubberBandBeginPoint = new Point();
        private Point _mRubberBandEndPoint = new Point();
        private TreeCtrl _mOwnerCtrl;
        /// <summary>
        /// Step sizes used by DragScroll: horizontal in pixels, vertical in rows; the constructor
        /// sets both to 1.
        /// </summary>
        private int _mHorizontalScrollBarSmallChange;
        private int _mVerticalScrollBarSmallChange;

        #endregion

        #region コンストラクタ

        public TreeCtrlCore()
        {
            _exchangeOperator = new ExchangeOperator(this);
            _selectOperator = new SelectOperator(this);
            _moveOperator = new MoveOperator(this);
            // The control starts in the idle operator without calling Initialize; its tracking
            // fields start at their default false values.
            CurrentOperator = _exchangeOperator;
            HorizontalScrollBarSmallChange = 1;
            VerticalScrollBarSmallChange = 1;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// コントロールのオーナーを取得、設定する。
        /// </summary>
        public TreeCtrl OwnerCtrl
        {
            // Most members forward to the owner without a null check, so OwnerCtrl must be
            // assigned before the control is painted, scrolled or clicked; ItemsSource and
            // ItemInfos tolerate a null owner.
            get { return _mOwnerCtrl; }
            set { _mOwnerCtrl = value; }
        }


        public void UpdateInfos()
        {
            // After the owner rebuilds the flattened list, a caret item that is no longer in it is
            // dropped so caret moves do not start from a row that is gone.
            OwnerCtrl.UpdateInfos();
            if (GetItemInfo(_mCaretItem) == null)
            {
                _mCaretItem = null;
            }
        }

        /// <summary>
        /// 読み取り専用にするか否かを取得する。
        /// </summary>
        public bool ReadOnly
        {
            // Read-only blocks both item drags and in-place editing.
            get { return OwnerCtrl.ReadOnly; }
        }

        /// <summary>
        /// アイテムのドラッグを許可するか否かを取得する。
        /// </summary>
        public bool AllowDragItem
        {
            get { return OwnerCtrl.AllowDragItem; }
        }

        /// <summary>
        /// アイテム外をクリックされた場合に、
        /// クリック前に選択状態であったアイテムの選択状態を解除するか否かを
        /// 取得する。
        /// </summary>
        public bool ClickedOutsideUnselectItem
        {
            get { return OwnerCtrl.ClickedOutsideUnselectItem; }
        }

        /// <summary>
        /// 展開子アイテムのインデントの長さを取得する。
        /// </summary>
        public int IndentLength
        {
            get { return OwnerCtrl.IndentLength; }
        }
        
        /// <summary>
        /// 行を選択するか否かを取得する。
        /// </summary>
        public bool FullRowSelect
        {
            // Changes both hit-testing and band selection: with it, rows count as inside a band by
            // vertical overlap alone.
            get { return OwnerCtrl.FullRowSelect; }
        }

        /// <summary>
        /// アイテムの行上で、ダブルクリックされた場合に、
        /// 行内のキャプション部分でダブルクリックされたとみなすか否か。
        /// </summary>
        public bool FullRowDoubleClickedCaption
        {
            get { return OwnerCtrl.FullRowDoubleClickedCaption; }
        }

        /// <summary>
        /// キャレットが移動した場合に、選択状態をキャレットに追随させるか否かを
        /// 取得する。
        /// </summary>
        public bool FollowSelectedItemToCaret
        {
            get { return OwnerCtrl.FollowSelectedItemToCaret; }
        }

        /// <summary>
        /// インプレース編集中であるか否かを取得する。
        /// </summary>
        public bool Editing
        {
            // Editing is true from a successful BeginEdit with a permanent editor until EndEdit;
            // non-permanent editors are ended inside BeginEdit, so it never stays true for them.
            get { return (_mInplaceEditor != null); }
        }

        #endregion

        #region スクロールバー制御

        /// <summary>
        /// Sizes both scroll bars from the content: horizontal from the widest part edge in pixels,
        /// vertical from the number of rows. Visibility is decided first, the base update runs, the
        /// current values are pulled back into range, and only then are the ranges and page sizes
        /// written.
        /// </summary>
        public override void UpdateScrollBar()
        {
            bool demandInvalidate = false;
            int itemCount     = 0;
            int visibleCount  = 0;
            int allWidth      = 0;

            var itemInfos = ItemInfos;
            // With no owner or no items source there is nothing to scroll, so both bars are
            // hidden.
            if (itemInfos == null)
            {
                HorizontalScrollBar.Visible = false;
                VerticalScrollBar.Visible   = false;
                return;
            }
            allWidth = HorizontalWidth;
            var rect   = ClientRectangleWithoutScrollBar;
            var width  = rect.Width;
            itemCount = itemInfos.Length;
            // Counts only rows shown in full from the current top row, so a partially cut-off last
            // row still makes the vertical bar visible.
            visibleCount = GetFullyVisibleItemCount(itemInfos, VerticalScrollBar.Value);
            // A client narrower than the scroll bars could give a negative width; it is clamped so
            // LargeChange never goes below zero.
            if (width < 0)
            {
                width = 0;
            }

            // Example: 500 pixels of content in a 300-pixel client shows the horizontal bar; 12
            // rows with 8 fully visible shows the vertical bar.
            HorizontalScrollBar.Visible = (width < allWidth);
            VerticalScrollBar.Visible = (visibleCount < itemCount);
            base.UpdateScrollBar();
            if (AdjustHorizontalScrollBarValue())
            {
                demandInvalidate = true;
            }
            if (AdjustVerticalScrollBarValue())
            {
                // Moving the top row changes how many rows fit, so the page size is recounted from
                // the new top row.
                visibleCount = GetFullyVisibleItemCount(itemInfos, VerticalScrollBar.Value);
                demandInvalidate = true;
            }

            HorizontalScrollBar.Minimum = 0;
            HorizontalScrollBar.Maximum = allWidth;
            HorizontalScrollBar.SmallChange = HorizontalScrollBarSmallChange;
            HorizontalScrollBar.LargeChange = width;

            VerticalScrollBar.Minimum = 0;
            // The vertical range is row indices 0 to itemCount - 1, and LargeChange is the number
            // of fully visible rows, which matches the top-row limit used by
            // ScrollVerticalScrollBarRelative.
            VerticalScrollBar.Maximum = (itemCount == 0) ? 0 : itemCount - 1;
            VerticalScrollBar.SmallChange = VerticalScrollBarSmallChange;
            VerticalScrollBar.LargeChange = visibleCount;

            if (demandInvalidate)
            {
                this.Invalidate();
            }

        }
        #endregion

        #region スクロールバー値設定

        /// <summary>
        /// 水平スクロールバーの小さなスクロールの変化値を取得、設定する。
        /// </summary>
        public int HorizontalScrollBarSmallChange
        {
            get { return _mHorizontalScrollBarSmallChange; }
            set { _mHorizontalScrollBarSmallChange = value; }
        }

        /// <summary>
        /// 垂直スクロールバーの小さなスクロールの変化値を取得、設定する。
        /// </summary>
        public int VerticalScrollBarSmallChange
        {
            get { return _mVerticalScrollBarSmallChange; }
            set { _mVerticalScrollBarSmallChange = value; }
        }

        #endregion

        #region メソッド

        #region パブリックメソッド

        /// <summary>
        /// 編集を開始する。
        /// </summary>
        /// <returns></returns>
        public bool BeginEditBySelectedItem()
        {
            // Editing by selection needs exactly one selected item; none or several returns false
            // without touching anything.
            TreeItemSelectedDictionary itemSelecteds = GetItemSelecteds();
            ITreeItem[] items = null;
            items = itemSelecteds.Keys.ToArray();
            if (items.Length != 1)
            {
                return false;
            }
            return BeginEdit(items[0]);
        }

        /// <summary>
        /// 編集を終了する。
        /// </summary>
        /// <returns></returns>
        public bool EndEdit()
        {
            if (_mInplaceEditor == null)
            {
                return false;
            }
            InplaceEditor inplaceEditor = null;
            inplaceEditor = _mInplaceEditor;
            // The field is cleared before Dispose so Editing already reads false while the editor
            // is torn down.
            _mInplaceEditor = null;
            inplaceEditor.Dispose();
            inplaceEditor = null;
            // The owner is told only when an editor was actually open; a call with no editor
            // returns false silently, which lets OnMouseDown call this on every press.
            OnEditEnded();
            return true;
        }

        /// <summary>
        /// 選択状態のアイテムなどから、キャレットの移動を行う。
        /// </summary>
        /// <param name="direction">キャレットの移動方向。</param>
        /// <returns>移動に成功した場合は <c>true</c>、そうでなければ
        /// <c>false</c>。</returns>
        public bool MoveCaret(
            CaretMove direction
        )
        {
            // The tree is one column, so Left and Right step through rows exactly like Up and
            // Down.
            CaretMove dir = direction;
            switch (dir)
            {
                case CaretMove.Up:
                    return MoveCaretPreviousItem();

                case CaretMove.Down:
                    return MoveCaretNextItem();

                case CaretMove.Left:
                    return MoveCaretPreviousItem();

                case CaretMove.Right:
                    return MoveCaretNextItem();

                default:
                    return false;
            }
        }

        /// <summary>
        /// キャレットの移動を行う。
        /// </summary>
        /// <param name="item">キャレットを移動するアイテム。</param>
        /// <returns>移動に成功した場合は <c>true</c>、そうでなければ
        /// <c>false</c>。</returns>
        public bool MoveCaret(
            ITreeItem item
        )
        {
            // Unlike the protected Caret, this overload also scrolls so the item becomes visible
            // before the caret event is raised.
            if (item == null)
            {
                return false;
            }
            _mCaretItem = item;
            AdjustVerticalScrollBarByItem(_mCaretItem);
            OnCaretMoved(new TreeCaretMovedEventArgs(_mCaretItem));
            return true;
        }

        #endregion

        #region メソッド

        /// <summary>
        /// ツリーアイテム情報ソースを取得する。
        /// </summary>
        protected ITreeItemsSource ItemsSource
        {
            get
            {
                if (OwnerCtrl != null)
                {
                    return OwnerCtrl.ItemsSource;
                }
                return null;
            }
        }

        /// <summary>
        /// ツリーアイテム情報を取得する。
        /// </summary>
        protected ITreeItemInfo[] ItemInfos
        {
            get
            {
                // ItemInfos is null whenever there is no owner or no items source; callers treat
                // null as nothing to show, while an empty array means a source with no rows.
                if (OwnerCtrl == null)
                {
                    return null;
                }
                if (OwnerCtrl.ItemsSource == null)
                {
                    return null;
                }
                return OwnerCtrl.ItemInfos;
            }
        }

        /// <summary>
        /// 再描画待ちにする。
        /// </summary>
        protected void DemandInvalidate()
        {
            OwnerCtrl.DemandInvalidate();
        }

        #region ドラッグ & ドロップリスナー

        /// <summary>
        /// ファイルがドロップ可能であるか否かを取得する。
        /// </summary>
        /// <returns>ドロップが可能な場合は <c>true</c>、そうでなければ
        /// <c>false</c></returns>
        protected override bool CanDropFiles(string[] filePaths, object dropTarget)
        {
            return OwnerCtrl.CanDropFiles(filePaths, (ITreeItem)dropTarget);
        }

        /// <summary>
        /// ファイルがドロップされた場合の処理を行う。
        /// </summary>
        /// <returns>処理を行った場合は <c>true</c>、そうでなければ <c>false</c></returns>
        protected override bool DropFiles(string[] filePaths, object dropTarget)
        {
            return OwnerCtrl.DropFiles(filePaths, (ITreeItem)dropTarget);
        }

        #endregion

        #region アイテムのリスナー

        /// <summary>
        /// 選択状態の管理に用いている辞書を取得する。
        /// </summary>
        /// <returns></returns>
        protected TreeItemSelectedDictionary GetItemSelecteds()
        {
            // Selection is kept by the owner, looked up with this core, so the operators and
            // DrawItem all read and write the same dictionary.
            return OwnerCtrl.GetItemSelecteds(this);
        }

        /// <summary>
        /// 選択状態のアイテムを配列に格納し取得する。
        /// </summary>
        /// <returns></returns>
        protected ITreeItem[] GetSelectedItems()
        {
            // A snapshot of the dictionary keys, so callers can change selection while iterating
            // the result.
            TreeItemSelectedDictionary itemSelecteds = GetItemSelecteds();
            return itemSelecteds.Keys.ToArray();
        }
        #endregion

        #region コントロールオペレータ切り替え

        /// <summary>
        /// 「交換」コントロールオペレータに切り替える。
        /// </summary>
        /// <param name="beginPoint"></param>
        protected void ChangeOperatorToExchange(
            Point beginPoint
        )
        {
            // Every operator switch reinitializes the target: the idle operator clears its
            // tracking flags, while the select and move operators take the press point and start
            // their event loop.
            CurrentOperator = _exchangeOperator;
            CurrentOperator.Initialize(beginPoint);
        }

        /// <summary>
        /// 「選択操作」コントロールオペレータに切り替える。
        /// </summary>
        /// <param name="beginPoint"></param>
        protected void ChangeOperatorToSelect(
            Point beginPoint
        )
        {
            CurrentOperator = _selectOperator;
            CurrentOperator.Initialize(beginPoint);
        }

        /// <summary>
        /// 「移動操作」コントロールオペレータに切り替える。
        /// </summary>
        /// <param name="beginPoint"></param>
        protected void ChangeOperatorToMove(
            Point beginPoint
        )
        {
            CurrentOperator = _moveOperator;
            CurrentOperator.Initialize(beginPoint);
        }
        #endregion

        #region 座標取得メソッド

        /// <summary>
        /// 論理座標系の矩形からクライアント座標の矩形を取得する。
        /// </summary>
        /// <param name="x">X 座標。</param>
        /// <param name="y">Y 座標。</param>
        /// <param name="width">幅。</param>
        /// <param name="height">高さ。</param>
        /// <returns>クライアント座標の矩形</returns>
        protected Rectangle ToClientRectangle(
            int x,
            int y,
            int width,
            int height
        )
        {
            // Client = logical - scroll offset. Example: with a horizontal value of 10 and a top
            // row whose Y is 60, the logical rectangle at (15, 65) lands at client (5, 5).
            int physicalX = x - ScrollLogicalX;
            int physicalY = y - ScrollLogicalY;
            return new Rectangle(physicalX,
                                physicalY,
                                width,
                                height);
        }

        /// <summary>
        /// 論理座標系の矩形からクライアント座標の矩形を取得する。
        /// </summary>
        /// <param name="rect">矩形。</param>
        /// <returns>クライアント座標の矩形</returns>
        protected Rectangle ToClientRectangle(
            Rectangle rect
        )
        {
            // Rectangle is a struct, so adjusting the parameter returns a shifted copy without
            // touching the caller's rectangle.
            rect.X = rect.X - ScrollLogicalX;
            rect.Y = rect.Y - ScrollLogicalY;
            return rect;
        }


        /// <summary>
        /// X 座標に対する論理座標系の座標を取得する。
        /// </summary>
        /// <param name="cx">X 座標。</param>
        /// <returns>論理座標系の座標</returns>
        protected int ToLogicalX(
            int cx
        )
        {
            // The inverse of ToClientRectangle: adds the scroll offset to a client coordinate.
            int logicalX = cx + ScrollLogicalX;
            return logicalX;
        }

        /// <summary>
        /// Y 座標に対する論理座標系の座標を取得する。
        /// </summary>
        /// <param name="cy">Y 座標。</param>
        /// <returns>論理座標系の座標</returns>
        protected int ToLogicalY(
            int cy
        )
        {
            int logicalY = cy + ScrollLogicalY;
            return logicalY;
        }

        /// <summary>
        /// ポイントの位置を論理座標系に沿った位置に変換する。
        /// </summary>
        /// <returns>論理座標系の位置</returns>
        protected Point ToLogicalPoint(
            Point point
        )
        {
            // A point outside the client area still converts, so callers clamp first where needed,
            // as GetValidLogialPoint does.
            point.X = point.X + ScrollLogicalX;
            point.Y = point.Y + ScrollLogicalY;
            return point;
        }

        /// <summary>
        /// ２点から正規化された矩形を取得する。
        /// </summary>
        /// <param name="begin">始点。</param>
        /// <param name="end">終点。</param>
        /// <returns>正規化された矩形。</returns>
        protected Rectangle NormalizedRectangle(
            Point begin,
            Point end
        )
        {
            Point p1 = default(Point);
            Point p2 = default(Point);

            // Orders each axis independently so the band can be dragged in any direction: begin
            // (50, 10) and end (20, 40) give X 20, Y 10, width 30, height 30.
            p1.X = (begin.X <= end.X) ? begin.X : end.X;
            p1.Y = (begin.Y <= end.Y) ? begin.Y : end.Y;
            p2.X = (begin.X >= end.X) ? begin.X : end.X;
            p2.Y = (begin.Y >= end.Y) ? begin.Y : end.Y;
            return new Rectangle(p1.X, p1.Y, p2.X - p1.X, p2.Y - p1.Y);
        }

        #endregion

        #region 座標取得系関数

        /// <summary>
        /// 現在のスクロール位置 X 座標 (論理座標) を取得する。
        /// </summary>
        protected int ScrollLogicalX
        {
            get
            {
                // Horizontal scrolling is in pixels, so the bar value is the logical X offset
                // directly.
                return HorizontalScrollBar.Value;
            }
        }

        /// <summary>
        /// 現在のスクロール位置 Y 座標 (論理座標) を取得する。
        /// </summary>
        protected int ScrollLogicalY
        {
            get
            {
                var itemInfos = ItemInfos;
                if (itemInfos != null && itemInfos.Length > 0)
                {
                    // Vertical scrolling is by rows: the bar value is the index of the top row,
                    // and the offset is that row's Y. An empty or missing list gives 0.
                    return itemInfos[VerticalScrollBar.Value].Y;
                }
                return 0;
            }
        }
        #region 横幅取得メソッド

        /// <summary>
        /// リスト全体の横幅を取得する。
        /// </summary>
        protected int HorizontalWidth
        {
            get
            {
                // Measures the right edge of the widest drawable part over all rows, not just the
                // visible ones; UpdateScrollBar uses this to size the horizontal range.
                int indentLength = OwnerCtrl.IndentLength;
                var rect = ClientRectangleWithoutScrollBar;
                int clientWidth = rect.Width;
                int width = 0;
                int localWidth = 0;
                int localX = 0;
                Rectangle bounds = default(Rectangle);
                Graphics graphics = null;
                try
                {
                    // A Graphics is needed so the sub items can measure their parts; it is
                    // disposed in the finally block.
                    graphics = CreateGraphics();
                    var drawDesc = new TreeItemDrawDescriptor(
                                                graphics,
                                                Font,
                                                OwnerCtrl.Images);
                    ITreeItemInfo[] itemInfos = ItemInfos;

                    foreach (var itemInfo in itemInfos)
                    {
                        ITreeItem item = itemInfo.Item;
                        // Rows whose sub item name has no registered layout contribute nothing to
                        // the width.
                        ITreeSubItem subItem = OwnerCtrl.SubItems[item.SubItemName];
                        if (subItem == null)
                        {
                            continue;
                        }
                        // Each row starts at its indent; bounds.Y is 0 because only horizontal
                        // extents matter here, and the client width is offered to the layout as
                        // the available width.
                        localX = indentLength * item.Depth;
                        bounds.X = localX;
                        bounds.Y = 0;
                        bounds.Width = clientWidth;
                        bounds.Height = item.Length;
                        // The item's values are loaded into the shared descriptor before GetParts,
                        // so each row is measured with its own content.
                        item.GetConstValues(drawDesc.Parameters);
                        drawDesc.Bounds = bounds;
                        var parts = subItem.GetParts(drawDesc);
                        foreach (var p in parts)
                        {
                            // Parts without a drawer are never painted, so they do not widen the
                            // scroll range either.
                            if (OwnerCtrl.PartDrawers[p.Name] == null)
                            {
                                continue;
                            }
                            // Example: indent 16 at depth 2 gives localX 32; a part at X 20 with
                            // width 100 reaches 152, which becomes the width if no earlier part
                            // reached further.
                            localWidth = localX + p.Bounds.X + p.Bounds.Width;
                            if (localWidth <= width)
                            {
                                continue;
                            }
                            width = localWidth;
                        }
                    }
                }
                finally
                {
                    graphics.Dispose();
                }
                return width;
            }
        }
        #endregion

        /// <summary>
        /// 可視クライアントの高さを取得する。
        /// </summary>
        protected virtual int VisibleClientHeight
        {
            get
            {
                return ClientRectangleWithoutScrollBar.Height;
            }
        }
        #endregion

        #region スクロール

        /// <summary>
        /// 水平スクロールバーの値を有効な範囲に調整する。
        /// </summary>
        /// <returns>値を変更した場合は <c>true</c>。</returns>
        protected bool AdjustHorizontalScrollBarValue()
        {
            // Pulls the value back when the view extends past the content's right edge: value 300,
            // client width 200 and maximum 400 give an excess of 100, so the value becomes 200.
            int value = HorizontalScrollBar.Value;
            int minimum = HorizontalScrollBar.Minimum;
            int maximum = HorizontalScrollBar.Maximum;
            var rect = ClientRectangleWithoutScrollBar;
            int localWidth = rect.Width;
            int max = 0;

            if (value + localWidth > maximum)
            {
                // 右端を超えている
                max = value + localWidth - maximum;
                value -= max;
            }

            // No change returns false so UpdateScrollBar does not repaint needlessly.
            if (HorizontalScrollBar.Value == value)
            {
                return false;
            }

            // Content narrower than the client drives the value negative: value 0, width 200 and
            // maximum 150 give -50, which is reset to 0.
            if (value < minimum || value > maximum)
            {
                value = 0;
            }

            HorizontalScrollBar.Value = value;
            return true;
        }

        /// <summary>
        /// 垂直スクロールバーの値を調整する。
        /// </summary>
        /// <returns>値を変更した場合は <c>true</c>。</returns>
        protected bool AdjustVerticalScrollBarValue()
        {
            // Writes the value only when it differs, so the return value tells UpdateScrollBar
            // whether the fully visible count needs recounting.
            int index = GetAdjustVerticalScrollBarValue();
            if (VerticalScrollBar.Value == index)
            {
                return false;
            }
            VerticalScrollBar.Value = index;
            return true;
        }

        /// <summary>
        /// 垂直スクロールに対する、スクロールバーのアジャスト値を取得する。
        /// </summary>
        /// <returns>垂直スクロールのアジャスト値。</returns>
        protected int GetAdjustVerticalScrollBarValue()
        {
            // Moves the top row up while the rows from the one above it to the end still fit in
            // the client, so no blank space is left below the last row. Example with 20-pixel
            // rows, a 100-pixel client, 10 rows and top row 8: the value steps down to 5, where
            // rows 5 to 9 fill exactly 100 pixels, because starting at row 4 would need 120.
            // UpdateScrollBar checks ItemInfos for null before this runs.
            ITreeItemInfo[] itemInfos = ItemInfos;
            int value = VerticalScrollBar.Value;
            int minY = VerticalScrollBar.Minimum;
            int maxY = itemInfos.Length;
            int rectHeight = VisibleClientHeight;
            int localHeight = 0;

            // Stops at the minimum, so a list that fits completely ends with the top row at the
            // first index.
            while (value > minY)
            {
                localHeight = 0;
                for (int i = value - 1; i < maxY; ++i)
                {
                    localHeight += itemInfos[i].Item.Length;
                    if (localHeight > rectHeight)
                    {
                        return value;
                    }
                }
                value--;
            }
            return value;
        }

        /// <summary>
        /// 指定アイテムが表示されるようにスクロールを行う。
        /// </summary>
        protected void AdjustVerticalScrollBarByItem(ITreeItem item)
        {
            // Scrolls the least needed to bring an item into view: one row when it is just above
            // or just below the fully visible rows, a jump when it is further away, nothing when
            // it is already visible or not in the list.
            ITreeItemInfo[] itemInfos = ItemInfos;
            int value = VerticalScrollBar.Value;
            int minY = 0;
            int maxY = 0;
            int index = -1;

            if (itemInfos == null)
            {
                return;
            }
            minY = value;
            // maxY is the first index past the fully visible rows. Example: top 10 with 5 fully
            // visible rows shows rows 10 to 14 and gives maxY 15; index 9 scrolls up one, 15
            // scrolls down one, and 3 or 20 jump directly.
            maxY = value + GetFullyVisibleItemCount(itemInfos, value);

            if ((index = GetIndexOnItem(item)) < 0)
            {
                return;
            }

            if (index == minY - 1)
            {
                // 一つ上へスクロールする
                ScrollVerticalScrollBarRelative(-1);
                return;
            }

            if (index == maxY)
            {
                // 一つ下にスクロールする
                ScrollVerticalScrollBarRelative(1);
                return;
            }

            // A distant item is made the top row, subject to the clamping in
            // ScrollVerticalScrollBarAbsolute.
            if (index < minY - 1 || index > maxY)
            {
                ScrollVerticalScrollBarAbsolute(index);
            }
        }

        /// <summary>
        /// 指定した範囲内での表示可能な行数を取得する。
        /// </summary>
        /// <param name="infos">行情報。</param>
        /// <param name="beginIndex">検索開始の添字。</param>
        /// <returns>表示可能な行数</returns>
        protected int GetVisibleItemCount(
            ITreeItemInfo[] infos,
            int beginIndex
        )
        {
            // Counts rows from beginIndex until the client height is used up, including a last row
            // that is only partly visible. Example with 20-pixel rows and a 50-pixel client: 3
            // rows, the third cut off by 10 pixels.
            var rect = ClientRectangleWithoutScrollBar;
            int clientHeight = rect.Height;
            int visibleCount = 0;

            for (int i = beginIndex; i < infos.Length; ++i)
            {
                visibleCount++;
                clientHeight -= infos[i].Item.Length;
                if (clientHeight <= 0)
                {
                    break;
                }
            }
            return visibleCount;
        }
        /// <summary>
        /// 指定した範囲内での完全に表示可能な行数を取得する。
        /// </summary>
        /// <param name="infos">行情報。</param>
        /// <param name="beginIndex">検索開始の添字。</param>
        /// <returns>表示可能な行数</returns>
        protected int GetFullyVisibleItemCount(
            ITreeItemInfo[] infos,
            int beginIndex
        )
        {
            // Like GetVisibleItemCount but stops before a row that would not fit completely: with
            // 20-pixel rows and a 50-pixel client it returns 2. This count drives page sizes and
            // scroll limits.
            var rect = ClientRectangleWithoutScrollBar;
            int clientHeight = rect.Height;
            int visibleCount = 0;

            for (int i = beginIndex; i < infos.Length; ++i)
            {
                // A row taller than the remaining height ends the count, so a first row taller
                // than the whole client gives 0.
                if (clientHeight - infos[i].Item.Length < 0)
                {
                    break;
                }
                visibleCount++;
                clientHeight -= infos[i].Item.Length;
                if (clientHeight <= 0)
                {
                    // 高さがなくなった場合
                    break;
                }
            }
            return visibleCount;
        }

        /// <summary>
        /// 展開状態の切替を行う。
        /// </summary>
        protected void ToggleExpandItem(
            ITreeItem item
        )
        {
            // Only flips the flag; callers rebuild the flattened list with UpdateInfos, as
            // OnDoubleClicked does.
            item.Expanded = !item.Expanded;
        }

        #endregion

        #region 「選択」制御

        /// <summary>
        /// すべての選択状態を解除する。
        /// </summary>
        protected void UnselectedItem()
        {
            // Clears the shared dictionary without notifying anyone; callers follow up with
            // OnSelectChanged.
            var itemSelecteds = GetItemSelecteds();
            itemSelecteds.Clear();
        }

        /// <summary>
        /// アイテムの選択状態を変更する。
        /// </summary>
        /// <param name="item"></param>
        /// <param name="selected"></param>
        protected void SelectedItem(
            ITreeItem item,
            bool      selected
        )
        {
            var itemSelecteds = GetItemSelecteds();
            itemSelecteds.Selected(item, selected);
        }

        /// <summary>
        /// アイテムの選択、非選択状態をトグルする。
        /// </summary>
        /// <param name="item"></param>
        protected void ToggleSelectedItem(
            ITreeItem item
        )
        {
            var itemSelecteds = GetItemSelecteds();
            itemSelecteds.ToggleSelected(item);
        }

        /// <summary>
        /// 選択されているアイテムから、指定したアイテムまでの範囲を選択する。
        /// </summary>
        protected void SelectedCardinalTo(
            ITreeItem item
        )
        {
        }

        /// <summary>
        /// 指定された論理座標系の矩形内にあるアイテムを選択状態にする。
        /// </summary>
        /// <param name="rect">矩形。</param>
        /// <returns>操作した要素の一覧。</returns>
        protected ITreeItem[] SelectedItemByLogicalRectangle(
            Rectangle rect
        )
        {
            // The result lists every hit item, whether or not it was selected before;
            // SelectOperator uses its length to tell that the band touched something.
            ITreeItem[] allSelecteds = GetIntersectItems(rect);
            for (int i = 0; i < allSelecteds.Length; ++i)
            {
                ITreeItem selected = allSelecteds[i];
                SelectedItem(selected, true);
            }
            return allSelecteds;
        }

        /// <summary>
        /// 指定された論理座標系の矩形内にあるアイテムで、
        /// 選択状態があれば非選択状態に、非選択状態であれば
        /// 選択状態にする。
        /// </summary>
        /// <param name="rect">矩形。</param>
        /// <returns>操作した要素の一覧。</returns>
        protected ITreeItem[] ToggleSelectedItemByLogicalRectangle(
            Rectangle rect
        )
        {
            // Each hit item flips independently, so an item inside the band that was selected ends
            // unselected and vice versa, matching the preview DrawItem shows with Ctrl held.
            ITreeItem[] allSelecteds = GetIntersectItems(rect);
            for (int i = 0; i < allSelecteds.Length; ++i)
            {
                ITreeItem selected = allSelecteds[i];
                ToggleSelectedItem(selected);
            }
            return allSelecteds;
        }

        /// <summary>
        /// 指定した論理座標系の位置にあるアイテムの選択状態を
        /// トグルする。
        /// </summary>
        /// <param name="point">論理座標系の位置</param>
        /// <returns>指定した位置に存在するアイテム</returns>
        protected ITreeItem ToggleSelectedItemByLogicalPoint(
            Point point
        )
        {
            // A 1-by-1 rectangle reuses the band hit test for a single point; because touching
            // edges count, the item returned is the first row in list order that the point
            // reaches.
            Rectangle rect = new Rectangle(point.X, point.Y, 1, 1);
            ITreeItem[] items = ToggleSelectedItemByLogicalRectangle(rect);
            if (items.Length > 0)
            {
                return items[0];
            }
            return null;
        }
        #endregion

        #region キャレットの移動 メソッド

        protected ITreeItem CaretItem
        {
            get { return _mCaretItem; }
        }

        /// <summary>
        /// キャレットを指定したアイテムの位置に移動する。
        /// </summary>
        /// <param name="item">キャレットを移動させるアイテム。</param>
        /// <returns>常に <c>true</c>。</returns>
        protected bool Caret(ITreeItem item)
        {
            // Sets the caret without scrolling; used by the mouse handlers, which act on rows
            // already on screen.
            _mCaretItem = item;
            OnCaretMoved(new TreeCaretMovedEventArgs(item));
            return true;
        }

        /// <summary>
        /// キャレットを指定した位置に移動する。
        /// </summary>
        /// <param name="index">キャレットを移動させる項目の添字。</param>
        /// <returns>移動に成功した場合は <c>true</c>、そうでなければ
        /// <c>false</c>。</returns>
        protected bool MoveCaret(
            int index
        )
        {
            // Moves the caret to a row index in the flattened list; negative or past-the-end
            // indices and a missing list return false and leave the caret alone.
            ITreeItemInfo[] itemInfos = ItemInfos;
            if (0 > index)
            {
                return false;
            }
            if (itemInfos == null)
            {
                return false;
            }
            if (index < itemInfos.Length)
            {
                // The item is scrolled into view before the caret event is raised, so listeners
                // see the final scroll position.
                _mCaretItem = itemInfos[index].Item;
                AdjustVerticalScrollBarByItem(_mCaretItem);

                // キャレットが移動したイベントを発生させる
                OnCaretMoved(new TreeCaretMovedEventArgs(_mCaretItem));
                return true;
            }
            return false;
        }

        protected virtual void OnCaretMoved(TreeCaretMovedEventArgs e)
        {
            // 移動した場合に、選択状態を移動先のアイテムにする
            if (e.Moved && OwnerCtrl.FollowSelectedItemToCaret)
            {
                // With FollowSelectedItemToCaret set, every caret event whose Moved flag is set
                // replaces the whole selection with the caret item, including the events raised by
                // Caret from the mouse handlers.
                UnselectedItem();
                SelectedItem(e.Item, true);
                OnSelectChanged();
                OwnerCtrl.DemandInvalidate();
            }
        }
        #endregion

        #region ペイントに係わるメソッド(ドラッグ、選択係わる制御)

        #region ラバーバンド
        /// <summary>
        /// ラバーバンドの範囲に衝突判定を行う
        /// </summary>
        /// <param name="bounds">判定する矩形</param>
        /// <returns>選択するか否かを返す</returns>
        protected bool CollisionToRubberBand(Rectangle bounds)
        {
            // Only meaningful while SelectOperator is tracking a band; the test compares logical
            // rectangles.
            if (!_mTrackingRubberBand)
            {
                return false;
            }
            Rectangle rubberBand = GetNormalizedRubberBand();
            // With FullRowSelect, only the vertical span decides, so a band anywhere across a
            // row's height range selects it.
            return IntersectBounds(rubberBand, bounds, FullRowSelect);
        }
        #endregion

        #region 衝突判定を行う
        protected TreeCollisionResult CollisionToItem(
            TreeItemDrawDescriptor desc,
            ITreeItemInfo info,
            int lx,
            int ly
        )
        {
            // Hit-tests one row at a logical point. The expander is tested first, then each part
            // in layout order; the first part containing the point names the result, and a point
            // on no part gives Row. It never returns null.
            var itemSelecteds = GetItemSelecteds();
            ITreeSubItem subItem = null;
            ITreeItem item = info.Item;
            int indentLength = OwnerCtrl.IndentLength;
            int localHeight = item.Length;
            int localX = indentLength * item.Depth;
            int localY = info.Y;
            Rectangle bounds;

            if (item.Expander)
            {
                // 展開要素の場合はエキスパンダかどうかを調べる
                bounds = OwnerCtrl.Surveyer.GetExpanderBounds(indentLength, localHeight);
                // The expander sits in the indent column just left of the item's content: at depth
                // 2 with a 16-pixel indent, localX is 32 and the expander box is shifted by 16.
                bounds.X += localX - indentLength;
                bounds.Y += localY;
                if (bounds.Contains(lx, ly))
                {
                    // エキスパンダだった場合は展開要素として扱う
                    return new TreeCollisionResult(info, "Expander");
                }
            }

            // Without a registered sub item there are no parts, so the whole row counts as
            // background.
            if ((subItem = OwnerCtrl.SubItems[item.SubItemName]) == null)
            {
                return new TreeCollisionResult(info, "Row");
            }

            // desc already holds this item's values, loaded by Collision before the call, so the
            // parts match what was drawn.
            ITreePart[] parts = subItem.GetParts(desc);
            for (int i = 0; i < parts.Length; ++i)
            {
                ITreePart part = parts[i];
                bounds = part.Bounds;
                bounds.X += localX;
                bounds.Y += localY;

                // カーソル位置に、要素があるかどうか
                if (bounds.Contains(lx, ly))
                {
                    // The selection state is captured at hit time; the press handlers use it to
                    // decide whether to clear other items.
                    bool isSelected = itemSelecteds.ContainsKey(item);
                    var result = new TreeCollisionResult(info,
                                                            part.Name,
                                                            isSelected);
                    return result;
                }
            }

            return new TreeCollisionResult(info, "Row");
        }
        #endregion

        #region 衝突判定を行う。
        /// <summary>
        /// 衝突しているアイテムと名前を取得する
        /// </summary>
        /// <param name="cx">クライアント座標の X 座標</param>
        /// <param name="cy">クライアント座標の Y 座標</param>
        /// <returns>衝突しているアイテム</returns>
        protected TreeCollisionResult Collision(int cx, int cy)
        {
            // Finds the row under a client point among the visible rows only, then hit-tests its
            // parts. Rows are matched on the half-open span Y to Y + Length, so a point on the
            // boundary belongs to the lower row.
            Graphics graphics = null;
            TreeCollisionResult r = null;
            TreeItemDrawDescriptor desc = null;
            ITreeItemInfo[] itemInfos = GetVisibleItemInfos();
            ITreeItem item = null;
            int lx = ToLogicalX(cx);
            int ly = ToLogicalY(cy);

            try
            {
                graphics = CreateGraphics();
                desc = new TreeItemDrawDescriptor(graphics, this.Font, OwnerCtrl.Images);
                foreach (var info in itemInfos)
                {
                    item = info.Item;
                    if (ly < info.Y)
                    {
                        continue;
                    }
                    if (ly >= info.Y + item.Length)
                    {
                        continue;
                    }
                    item.GetConstValues(desc.Parameters);
                    if ((r = CollisionToItem(desc, info, lx, ly)) != null)
                    {
                        return r;
                    }
                }
            }
            finally
            {
                graphics.Dispose();
            }
            // No row under the point yields the parameterless result.
            return new TreeCollisionResult();
        }

        protected TreeCollisionResult CollisionForDrag(
            int cx,
            int cy
        )
        {
            // Like Collision but only looks at rows and reports where in the row the point falls,
            // for choosing a drop position; parts are not tested.
            var itemInfos = GetVisibleItemInfos();
            ITreeItem item = null;
            TreeItemInPosition inPosition = TreeItemInPosition.None;
            int lx = ToLogicalX(cx);
            int ly = ToLogicalY(cy);
            int upperBorder = 0;
            int centerBorder = 0;
            int lowerBorder = 0;
            int itemY = 0;
            int itemHeight = 0;

            foreach (var itemInfo in itemInfos)
            {
                item = itemInfo.Item;
                itemY = itemInfo.Y;
                itemHeight = item.Length;

                if (ly < itemY)
                {
                    // 上を越えていた場合
                    continue;
                }
                if (ly >= itemY + itemHeight)
                {
                    // 下を越えていた場合
                    continue;
                }

                // ゾーンを分ける
                upperBorder = itemY + itemHeight / 2;
                centerBorder = itemY + itemHeight / 3;
                lowerBorder = itemY + (itemHeight / 3) * 2;

                // Example for a 30-pixel row at Y 0: a leaf splits at 15 into Upper and Lower; a
                // container splits at 10 and 20, so 5 is Upper, 15 is Center and 25 is Lower. Only
                // containers yield the Center zone that makes items children.
                if (!item.Container)
                {
                    // アイテムを含むことのできないアイテムだった場合は
                    // 上・下に分けて判定する
                    if (ly < upperBorder)
                    {
                        // 要素の上部だった場合
                        inPosition = TreeItemInPosition.Upper;
                    }
                    else
                    {
                        // 要素の下部だった場合
                        inPosition = TreeItemInPosition.Lower;
                    }
                    return new TreeCollisionResult(itemInfo, "Row", inPosition);
                }

                if (ly < centerBorder)
                {
                    // 要素の上部だった場合
                    inPosition = TreeItemInPosition.Upper;
                }
                else if (ly >= lowerBorder)
                {
                    // 要素の下部だった場合
                    inPosition = TreeItemInPosition.Lower;
                }
                else
                {
                    // 要素の中央部だった場合
                    inPosition = TreeItemInPosition.Center;
                }
                return new TreeCollisionResult(itemInfo, "Row", inPosition);
            }
            return new TreeCollisionResult();
        }

        #endregion

        #region コントロール関数

        #region 可視な項目を取得する
        /// <summary>
        /// 可視な項目を取得する
        /// </summary>
        /// <returns>可視な項目配列</returns>
        protected ITreeItemInfo[] GetVisibleItemInfos()
        {
            int beginIndex = 0;
            int endIndex = 0;
            var results = new List<ITreeItemInfo>();
            var itemInfos = ItemInfos;

            // Returns the rows from the top index through the last one at least partly visible;
            // Draw and Collision both use this, so rows off screen are neither painted nor hit.
            if (itemInfos == null)
            {
                return results.ToArray();
            }

            // 描画する項目の範囲を取得する
            beginIndex = VerticalScrollBar.Value;
            // Example: with top index 4 and 3 rows fitting, the last cut off, endIndex is 6.
            endIndex = beginIndex + GetVisibleItemCount(itemInfos, beginIndex) - 1;

            for (int index = beginIndex; index <= endIndex; ++index)
            {
                results.Add(itemInfos[index]);
            }
            return results.ToArray();
        }
        #endregion

        #region 矩形同士の衝突判定
        protected bool IntersectBounds(
            Rectangle bounds0,
            Rectangle bounds1,
            bool ignoreWidth
        )
        {
            // Touching edges count as overlapping because only strictly separated rectangles
            // return false: a row from Y 20 to 40 and a band starting at Y 40 intersect.
            if (!ignoreWidth)
            {
                if (bounds0.Right < bounds1.Left)
                {
                    return false;
                }
                if (bounds0.Left > bounds1.Right)
                {
                    return false;
                }
            }

            if (bounds0.Bottom < bounds1.Top)
            {
                return false;
            }
            if (bounds0.Top > bounds1.Bottom)
            {
                return false;
            }

            // 上下が交錯していて、幅を無視しない場合は左右も交錯している場合
            return true;
        }
        #endregion

        protected ITreeItem[] GetIntersectItems(
            Rectangle selectRect
        )
        {
            ITreeItem item = null;
            ITreeSubItem subItem = null;
            int indentLength = OwnerCtrl.IndentLength;
            int absoluteX = 0;
            int absoluteY = 0;
            int absoluteHeight = 0;
            Graphics graphics = null;
            var results = new List<ITreeItem>();
            var itemInfos = ItemInfos;
            Rectangle bounds = new Rectangle();

            if (itemInfos == null)
            {
                return null;
            }

            try
            {
                graphics = CreateGraphics();
                // Walks rows in list order, skipping those wholly above the band and stopping
                // after the first row whose top is at or below the band's bottom, so only the
                // band's vertical span is scanned.
                foreach (var itemInfo in itemInfos)
                {
                    item = itemInfo.Item;
                    absoluteX = item.Depth * indentLength;
                    absoluteY = itemInfo.Y;
                    absoluteHeight = item.Length;

                    // 行の衝突判定を行う
                    if (absoluteY + absoluteHeight < selectRect.Y)
                    {
                        continue;
                    }
                    // With FullRowSelect the width is left at 0 because IntersectBounds ignores
                    // width in that mode; otherwise the sub item's selectable area, moved to the
                    // row's indent and Y, must overlap the band.
                    if (FullRowSelect)
                    {
                        bounds.X = 0;
                        bounds.Y = absoluteY;
                        bounds.Width = 0;
                        bounds.Height = absoluteHeight;
                    }
                    else
                    {
                        if ((subItem = OwnerCtrl.SubItems[item.SubItemName]) == null)
                        {
                            continue;
                        }
                        bounds = subItem.BoundsForSelected;
                        bounds.X += absoluteX;
                        bounds.Y += absoluteY;
                    }

                    // 要素の衝突判定を行う
                    if (IntersectBounds(bounds, selectRect, FullRowSelect))
                    {
                        results.Add(item);
                    }

                    // 下矩形の判定を行う
                    if (absoluteY >= selectRect.Y + selectRect.Height)
                    {
                        break;
                    }
                }
                return results.ToArray();
            }
            catch
            {
            }
            finally
            {
                graphics.Dispose();
            }

            return null;
        }
        #endregion

        /// <summary>
        /// ドラッグ時にスクロールを許可する領域を取得する。
        /// </summary>
        protected Rectangle DragScrollBorderRectangle
        {
            get
            {
                // Both margins are 0, so the scroll border is the control's full bounds and drag
                // scrolling starts only once the pointer leaves the control: with a 200-pixel
                // width, x = -1 scrolls left and x = 201 scrolls right.
                int margin = 0;
                int marginCheck = 0;
                return new Rectangle(margin,
                                     marginCheck,
                                     this.Width - margin * 2,
                                     this.Height - marginCheck * 2);
            }
        }

        /// <summary>
        /// 水平スクロールバーを指定した量だけ相対的にスクロールする。
        /// </summary>
        /// <param name="value">スクロール量。</param>
        /// <returns>値の変更があったら <c>true</c> 戻す。
        /// 無かったら <c>false</c></returns>
        protected bool ScrollHorizontalScrollBarRelative(
            int value
        )
        {
            int localWidth = 0;
            var rect = ClientRectangleWithoutScrollBar;
            localWidth = rect.Width;
            int minValue = HorizontalScrollBar.Minimum;
            // The largest left offset is the scroll maximum minus the client width; a negative
            // value means the content fits and nothing scrolls.
            int maxValue = HorizontalScrollBar.Maximum - localWidth;

            var itemInfos = ItemInfos;
            if (itemInfos == null)
            {
                return false;
            }

            // 領域幅に満たないときは水平スクロールバーの値を更新しない
            if (maxValue < 0)
            {
                return false;
            }

            // Clamps at the left: value 5 with a step of -16 becomes a step of -5, landing exactly
            // on 0.
            if (value < 0 && HorizontalScrollBar.Value + value < minValue)
            {
                // 左端を越えないようにする
                value = minValue - HorizontalScrollBar.Value;
            }

            // Clamps at the right: with maximum 400 and width 200 the limit is 200, so value 190
            // with a step of 16 becomes a step of 11 and the value ends at 201.
            if (value > 0 && HorizontalScrollBar.Value + value >= maxValue)
            {
                // 右端を越えないようにする
                value = maxValue - HorizontalScrollBar.Value + 1;
            }

            if (value == 0)
            {
                // 変更なし
                return false;
            }

            HorizontalScrollBar.Value += value;
            return true;
        }

        /// <summary>
        /// 垂直スクロールバーを指定した量だけ相対的にスクロールする。
        /// </summary>
        /// <param name="value">スクロール量。</param>
        /// <returns>値の変更があったら <c>true</c> 戻す。
        /// 無かったら <c>false</c></returns>
        protected bool ScrollVerticalScrollBarRelative(
            int value
        )
        {
            // Scrolls by whole rows. The highest allowed top row is the last index minus the fully
            // visible count plus one, counted from the current top row: 10 rows (maximum 9) with 4
            // fully visible gives 6, so rows 6 to 9 fill the view.
            var itemInfos = ItemInfos;
            if (itemInfos == null)
            {
                return false;
            }

            int increment = VerticalScrollBar.Value;
            int visibleCount =
                    GetFullyVisibleItemCount(itemInfos, increment);
            int minY = VerticalScrollBar.Minimum;
            int maxY = VerticalScrollBar.Maximum - visibleCount + 1;

            // A negative limit leaves the view where it is.
            if (maxY < 0)
            {
                return false;
            }

            if (value < 0 && VerticalScrollBar.Value + value < minY)
            {
                // 上端を越えないようにする
                value = minY - VerticalScrollBar.Value;
            }

            // A step that would reach or pass the limit stops exactly on it.
            if (value > 0 && VerticalScrollBar.Value + value >= maxY)
            {
                // 下端を越えないようにする
                value = maxY - VerticalScrollBar.Value;
            }

            if (value == 0)
            {
                return false;
            }

            // A final guard keeps the value within the bar's maximum.
            if (VerticalScrollBar.Value + value > VerticalScrollBar.Maximum)
            {
                VerticalScrollBar.Value = VerticalScrollBar.Maximum;
                return true;
            }

            VerticalScrollBar.Value += value;
            return true;
        }

        /// <summary>
        /// 垂直スクロールバーをページ単位でスクロールし、キャレットを移動する。
        /// </summary>
        /// <param name="value">スクロールの方向。</param>
        /// <returns>スクロールした場合は <c>true</c>、
        /// そうでなければ <c>false</c></returns>
        protected bool ScrollPageVerticalScrollBarRelative(
            int value
        )
        {
            // Page up/down that keeps the caret on the same screen line. Example: top row 10, 5
            // rows fully visible and caret on row 12 (offset 2); paging down moves the top to 15
            // and the caret to row 17.
            var itemInfos = ItemInfos;
            int increment = 0;
            int localHeight = VerticalScrollBar.Value;
            ITreeItemInfo info = null;
            int offset = 0;
            bool r = false;

            if (itemInfos == null)
            {
                return false;
            }
            if (_mCaretItem == null)
            {
                return false;
            }
            if (value == 0)
            {
                return false;
            }

            // The page is the fully visible count measured from the current top row, negated for
            // paging up.
            increment = GetFullyVisibleItemCount(itemInfos, localHeight);
            if (value < 0)
            {
                increment = -increment;
            }

            // A caret item no longer in the list stops paging before anything scrolls.
            if ((info = GetItemInfo(_mCaretItem)) == null)
            {
                return false;
            }

            // キャレットの表示位置を維持したまま、垂直スクロールバーの値を更新する
            offset = GetIndexOnItem(info.Item) - localHeight;
            r = ScrollVerticalScrollBarRelative(increment);
            // The caret follows the new top row at the same offset, even when clamping scrolled
            // less than a full page; the index is then clamped to the list.
            localHeight = VerticalScrollBar.Value + offset;

            if (localHeight < 0)
            {
                localHeight = 0;
            }
            if (localHeight > itemInfos.Length - 1)
            {
                localHeight = itemInfos.Length - 1;
            }

            // MoveCaret(int) also runs AdjustVerticalScrollBarByItem and raises the caret event.
            // The result reports only whether the view scrolled, which the page-key methods use to
            // fall back to the first or last row.
            MoveCaret(localHeight);
            return r;
        }
        #region 指定アイテムの位置へ移動させる
        /// <summary>
        /// 垂直スクロールバーの値を指定したインデックスに設定する。
        /// </summary>
        /// <param name="index">設定するインデックス。</param>
        /// <returns>値を設定したら <c>true</c>、できなかったら <c>false</c></returns>
        protected bool ScrollVerticalScrollBarAbsolute(
            int index
        )
        {
            int minY = 0;
            int maxY = 0;
            var infos = ItemInfos;
            if (infos == null)
            {
                return false;
            }
            minY = VerticalScrollBar.Minimum;
            // Clamps the requested top row to the same range as relative scrolling; an index past
            // the limit lands on the limit, so the last rows still fill the view.
            maxY = VerticalScrollBar.Maximum - GetFullyVisibleItemCount(infos, VerticalScrollBar.Value) + 1;

            if (index < minY)
            {
                index = minY;
            }
            if (index >= maxY)
            {
                index = maxY;
            }

            VerticalScrollBar.Value = index;
            return true;
        }
        #endregion

        #region ドラッグスクロール

        /// <summary>
        /// ドラッグスクロールを行う。
        /// </summary>
        /// <param name="cx">マウスの X 座標。</param>
        /// <param name="cy">マウスの Y 座標。</param>
        protected void DragScroll(
            int cx,
            int cy
        )
        {
            // Each axis is checked separately, so dragging past a corner scrolls both ways at once
            // by the small-change steps.
            var rect = DragScrollBorderRectangle;
            bool scrolled = false;

            if (cx < rect.Left)
            {
                // 左枠を越えた場合は、左にスクロールする
                ScrollHorizontalScrollBarRelative(-HorizontalScrollBarSmallChange);
                scrolled = true;
            }
            if (cx > rect.Right)
            {
                // 右枠を越えた場合は、右にスクロールする
                ScrollHorizontalScrollBarRelative(HorizontalScrollBarSmallChange);
                scrolled = true;
            }
            if (cy < rect.Top)
            {
                // 上枠を越えた場合は、上にスクロールする
                ScrollVerticalScrollBarRelative(-VerticalScrollBarSmallChange);
                scrolled = true;
            }
            if (cy > rect.Bottom)
            {
                // 下枠を越えた場合は、下にスクロールする
                ScrollVerticalScrollBarRelative(VerticalScrollBarSmallChange);
                scrolled = true;
            }

            // Repaints whenever the pointer is outside, even if the scroll was already at its
            // limit.
            if (scrolled)
            {
                this.Invalidate();
            }
        }
        #endregion

        /// <summary>
        /// 正規化したラバーバンドの矩形を取得する。
        /// </summary>
        protected Rectangle GetNormalizedRubberBand()
        {
            // Normalized so the band compares correctly with row rectangles whichever way it was
            // dragged.
            return NormalizedRectangle(_mRubberBandBeginPoint,
                                        _mRubberBandEndPoint);
        }

        /// <summary>
        /// ラバーバンドの範囲を設定する。
        /// </summary>
        /// <param name="beginPoint">ドラッグの起点。</param>
        /// <param name="endPoint">ドラッグの終点。</param>
        /// <param name="toggle">選択状態をトグルするか否か。</param>
        protected void RubberBand(
            Point  beginPoint,
            Point  endPoint,
            bool   toggle
        )
        {
            // Only records the band; nothing is repainted here, and DrawItem reads these fields on
            // the next paint.
            _mTrackingRubberBand = true;
            _mIsPressedControlKeyInRubberBand = toggle;
            _mRubberBandBeginPoint = beginPoint;
            _mRubberBandEndPoint = endPoint;
        }

        /// <summary>
        /// ラバーバンドの範囲を一点に設定する。
        /// </summary>
        /// <param name="point">ドラッグの起点及び終着点。</param>
        /// <param name="toggle">選択状態をトグルするか否か。</param>
        protected void RubberBand(
            Point  point,
            bool   toggle
        )
        {
            RubberBand(point, point, toggle);
        }

        /// <summary>
        /// ラバーバンドを停止する。
        /// </summary>
        protected void RubberBand()
        {
            // Turns the preview off without resetting the points; GetNormalizedRubberBand is only
            // consulted while the flag is set.
            _mTrackingRubberBand = false;
        }

        #region ドラッグマーカー

        /// <summary>
        /// ドラッグマーカーをドラッグしたパーツのある位置へ移動する。
        /// </summary>
        /// <param name="item">マーカーを配置するアイテム。</param>
        /// <param name="inPosition">アイテムの位置。</param>
        protected void DragMarker(
            ITreeItem item,
            TreeItemInPosition inPosition
        )
        {
            // Like RubberBand, this only stores state for DrawItem.
            _mTrackingDragMarker = true;
            _mDragMarkerItem = item;
            _mDragMarkerInPosition = inPosition;
        }

        /// <summary>
        /// ドラッグマーカーを停止する。
        /// </summary>
        protected void DragMarker()
        {
            // Clears all three fields so no row matches the marker.
            _mTrackingDragMarker = false;
            _mDragMarkerItem = null;
            _mDragMarkerInPosition = TreeItemInPosition.None;
        }
        #endregion

        #region インデックス、情報取得メソッド

        /// <summary>
        /// アイテム情報の添字を取得する。
        /// </summary>
        /// <param name="item">アイテム。</param>
        /// <returns>アイテムの添字、見つからなければ -1</returns>
        protected int GetIndexOnItem(ITreeItem item)
        {
            // Linear search by reference, not by Equals, over the whole flattened list; a null
            // item or a missing list gives -1.
            int index = 0;
            var infos = ItemInfos;
            if (infos == null)
            {
                return -1;
            }
            if (item == null)
            {
                return -1;
            }
            foreach (var info in infos)
            {
                if ((object)info.Item == (object)item)
                {
                    return index;
                }
                index++;
            }
            return -1;
        }
        #endregion

        #region キャレットの移動に係るメソッド

        /// <summary>
        /// キャレット位置のアイテムに対応したクライアント領域内の矩形を取得する。
        /// </summary>
        /// <returns></returns>
        protected virtual Rectangle GetCaretItemClientBounds()
        {
            // Client rectangle of the caret item's caption, used to place the Return-key
            // double-click and the menu-key context menu; Empty without a caret or a caption part.
            if (_mCaretItem == null)
            {
                return Rectangle.Empty;
            }

            Rectangle bounds =
                        GetPartBounds(_mCaretItem, "Caption");
            return ToClientRectangle(bounds);
        }

        /// <summary>
        /// アイテムのキャレット位置のインデックスを取得する。
        /// </summary>
        protected int IndexOnCaret
        {
            get { return GetIndexOnItem(_mCaretItem); }
        }

        /// <summary>
        /// 親アイテムの位置にキャレットを移動する。
        /// </summary>
        /// <returns>移動に成功した場合は <c>true</c>、そうでなければ
        /// <c>false</c>。</returns>
        protected bool MoveCaretParentItem()
        {
            int index = 0;
            var infos = ItemInfos;
            if (infos == null)
            {
                return false;
            }
            if (_mCaretItem == null)
            {
                return false;
            }

            // The parent must itself be in the flattened list; a null or unlisted parent gives -1.
            var parentItem = _mCaretItem.Parent;
            index = GetIndexOnItem(parentItem);
            // On failure a caret event is still raised for the unchanged caret, built with false
            // as its second argument.
            if (index >= 0)
            {
                MoveCaret(infos[index].Item);
                return true;
            }

            // 親アイテムがなかった場合はキャレットを更新せずに通知する
            OnCaretMoved(new TreeCaretMovedEventArgs(_mCaretItem, false));
            return false;
        }

        /// <summary>
        /// キャレットのある位置のアイテムの最初の子アイテムの位置に
        /// キャレットを移動する。
        /// </summary>
        /// <returns><c>true</c>:移動に成功した場合。
        /// <c>false</c>:移動に失敗した場合。</returns>
        protected bool MoveCaretFirstChildItem()
        {
            int index = 0;
            var infos = ItemInfos;
            if (infos == null)
            {
                return false;
            }
            // The first child is looked up in the flattened list, so a child not present there
            // fails like a childless item.
            if (_mCaretItem.Children.Count <= 0)
            {
                return false;
            }
            index = GetIndexOnItem(_mCaretItem.Children[0]);
            if (index >= 0 && index < infos.Length)
            {
                MoveCaret(infos[index].Item);
                return true;
            }

            OnCaretMoved(new TreeCaretMovedEventArgs(_mCaretItem, false));
            return false;
        }

        /// <summary>
        /// 前のアイテムの位置にキャレットを移動する。
        /// </summary>
        /// <returns><c>true</c>:移動に成功した場合。
        /// <c>false</c>:移動に失敗した場合。</returns>
        protected bool MoveCaretPreviousItem()
        {
            var infos = ItemInfos;
            if (infos == null)
            {
                return false;
            }
            // With no caret IndexOnCaret is -1, which fails the test just as the first row does.
            int index = IndexOnCaret;
            int minY = 0;
            if (index > minY)
            {
                MoveCaret(infos[index - 1].Item);
                return true;
            }

            // 先頭のアイテムのとき
            OnCaretMoved(new TreeCaretMovedEventArgs(_mCaretItem, false));
            return false;
        }

        /// <summary>
        /// 次のアイテムの位置にキャレットを移動する。
        /// </summary>
        /// <returns><c>true</c>:移動に成功した場合。
        /// <c>false</c>:移動に失敗した場合。</returns>
        protected bool MoveCaretNextItem()
        {
            var infos = ItemInfos;
            if (infos == null)
            {
                return false;
            }
            int index = IndexOnCaret;
            int maxY = infos.Length - 1;
            // Fails on the last row and with no caret (index -1).
            if (index >= 0 && index < maxY)
            {
                // アイテムが末尾ではないとき
                MoveCaret(infos[index + 1].Item);
                return true;
            }

            OnCaretMoved(new TreeCaretMovedEventArgs(_mCaretItem, false));
            return false;
        }

        /// <summary>
        /// 前のページの位置にキャレットを移動する。
        /// </summary>
        /// <returns><c>true</c>:移動に成功した場合。
        /// <c>false</c>:移動に失敗した場合。</returns>
        protected bool MoveCaretPreviousPageItem()
        {
            // Paging up that cannot scroll, because the view is already at the top, moves the
            // caret to the first row instead.
            return (ScrollPageVerticalScrollBarRelative(-1) ||
                    MoveCaretMostPreviousItem());
        }

        /// <summary>
        /// 次のページの位置にキャレットを移動する。
        /// </summary>
        /// <returns><c>true</c>:移動に成功した場合。
        /// <c>false</c>:移動に失敗した場合。</returns>
        protected bool MoveCaretNextPageItem()
        {
            // Paging down that cannot scroll moves the caret to the last row instead.
            return (ScrollPageVerticalScrollBarRelative(+1) ||
                    MoveCaretMostNextItem());
        }

        /// <summary>
        /// 最初のアイテムの位置にキャレットを移動する。
        /// </summary>
        /// <returns><c>true</c>:移動に成功した場合。
        /// <c>false</c>:移動に失敗した場合。</returns>
        protected bool MoveCaretMostPreviousItem()
        {
            return MoveCaret(0);
        }

        /// <summary>
        /// 最後のアイテムの位置にキャレットを移動する。
        /// </summary>
        /// <returns><c>true</c>:移動に成功した場合。
        /// <c>false</c>:移動に失敗した場合。</returns>
        protected bool MoveCaretMostNextItem()
        {
            // An empty list asks for index -1, which MoveCaret(int) rejects.
            var itemInfos = ItemInfos;
            if (itemInfos == null)
            {
                return false;
            }
            return MoveCaret(itemInfos.Length - 1);
        }

        /// <summary>
        /// クライアント内の最初のアイテムの位置にキャレットを移動する。
        /// </summary>
        /// <returns><c>true</c>:移動に成功した場合。
        /// <c>false</c>:移動に失敗した場合。</returns>
        protected bool MoveCaretMostPreviousItemInClient()
        {
            // Moves the caret to the top visible row first, and pages up only when the caret is
            // already there.
            ITreeItemInfo info = null;
            int prePos = VerticalScrollBar.Value;

            if ((info = GetItemInfo(prePos)) == null)
            {
                return false;
            }

            if ((object)info.Item != (object)_mCaretItem)
            {
                return Caret(info.Item);
            }

            // 既にクライアント内の最初にキャレットがあればページアップする
            return ScrollPageVerticalScrollBarRelative(-1);
        }

        /// <summary>
        /// クライアント内の最後のアイテムの位置にキャレットを移動する。
        /// </summary>
        /// <returns><c>true</c>:移動に成功した場合。
        /// <c>false</c>:移動に失敗した場合。</returns>
        protected bool MoveCaretMostNextItemInClient()
        {
            var itemInfos = ItemInfos;
            ITreeItemInfo info = null;
            int pos = VerticalScrollBar.Value;
            int increment = 0;

            if (itemInfos == null)
            {
                return false;
            }

            // The last fully visible row is top + count - 1, clamped to the list: top 10 with 5
            // fully visible gives row 14.
            increment = GetFullyVisibleItemCount(itemInfos, pos) - 1;
            if ((pos = pos + increment) >= itemInfos.Length)
            {
                pos = itemInfos.Length - 1;
            }

            if ((info = GetItemInfo(pos)) == null)
            {
                return false;
            }

            if ((object)info.Item != (object)_mCaretItem)
            {
                return Caret(info.Item);
            }

            // 既にクライアント内の最後にキャレットがあればページダウンする
            return ScrollPageVerticalScrollBarRelative(+1);
        }

        /// <summary>
        /// ２つの項目に祖先の関係があるかどうかを取得する。
        /// </summary>
        /// <param name="ancestorItem">祖先と定義される項目。</param>
        /// <param name="item">調査対象の項目</param>
        /// <returns><c>true</c>:祖先関係にあった場合。
        /// <c>false</c>:祖先関係では無い場合。</returns>
        protected bool HasAncestor(ITreeItem ancestorItem, ITreeItem item)
        {
            // Walks up from item itself, so an item counts as its own ancestor.
            while (item != null)
            {
                if ((object)item == (object)ancestorItem)
                {
                    return true;
                }
                item = item.Parent;
            }
            return false;
        }
        #endregion

        #region アイテムの移動(内部)
        /// <summary>
        /// <c>targetItem</c> の位置への
        /// 移動が可能かどうかをチェックする。
        /// </summary>
        /// <param name="targetItem">移動先のアイテム。</param>
        /// <returns>
        /// 移動が可能な場合は <c>true</c>、そうでなければ <c>false</c>
        /// </returns>
        protected bool CanMoveSelectedItem(
            ITreeItem targetItem
        )
        {
            // Rejects a move when there is no items source, nothing is selected, or the target is
            // one of the selected items or below one of them, which would make an item its own
            // descendant.
            ITreeItem[] allSelecteds = null;

            if (ItemsSource == null)
            {
                return false;
            }

            allSelecteds = GetSelectedItems();
            if (allSelecteds.Length <= 0)
            {
                return false;
            }

            foreach (var item in allSelecteds)
            {
                // 移動先が選択アイテム自身かその子孫の場合は移動できない
                if (HasAncestor(item, targetItem))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 子要素への移動が可能かどうかをチェックする。
        /// </summary>
        /// <param name="targetItem">移動先のアイテム。</param>
        /// <returns>
        /// 移動が可能な場合は <c>true</c>、そうでなければ <c>false</c>
        /// </returns>
        protected bool CanMoveSelectedItemToChild(ITreeItem targetItem)
        {
            if (!CanMoveSelectedItem(targetItem))
            {
                return false;
            }
            var itemSelecteds = GetSelectedItems();
            // After the structural checks the owner must also agree; the three CanMove methods
            // differ only in which owner check they call.
            return ((ITreeCtrlContainer)OwnerCtrl).CanMoveSelectedItemToChild(
                targetItem, itemSelecteds);
        }

        /// <summary>
        /// 前の兄弟要素への移動が可能かどうかをチェックする。
        /// </summary>
        /// <param name="targetItem">移動先のアイテム。</param>
        /// <returns>
        /// 移動が可能な場合は <c>true</c>、そうでなければ <c>false</c>
        /// </returns>
        protected bool CanMoveSelectedItemToPreviousSibling(ITreeItem targetItem)
        {
            if (!CanMoveSelectedItem(targetItem))
            {
                return false;
            }

            var itemSelecteds = GetSelectedItems();
            return ((ITreeCtrlContainer)OwnerCtrl).CanMoveSelectedItemToPreviousSibling(
                targetItem, itemSelecteds);
        }

        /// <summary>
        /// 次の兄弟要素への移動が可能かどうかをチェックする。
        /// </summary>
        /// <param name="targetItem">移動先のアイテム。</param>
        /// <returns>
        /// 移動が可能な場合は <c>true</c>、そうでなければ <c>false</c>
        /// </returns>
        protected bool CanMoveSelectedItemToNextSibling(ITreeItem targetItem)
        {
            if (!CanMoveSelectedItem(targetItem))
            {
                return false;
            }
            var itemSelecteds = GetSelectedItems();
            return ((ITreeCtrlContainer)OwnerCtrl).CanMoveSelectedItemToNextSibling(
                targetItem, itemSelecteds);
        }
        /// <summary>
        /// 要素を展開できるか否かを取得する。
        /// </summary>
        /// <param name="targetItem">展開しようとするアイテム。</param>
        /// <returns>アイテムを展開できる場合は <c>true</c>、そうでなければ
        /// <c>false</c>。</returns>
        protected bool CanExpanded(ITreeItem targetItem)
        {
            return ((ITreeCtrlContainer)OwnerCtrl).CanExpanded(targetItem);
        }

        /// <summary>
        /// 選択アイテムを <c>targetItem</c> の
        /// 子要素として移動する。
        /// </summary>
        /// <param name="targetItem">移動先のアイテム。</param>
        protected bool MoveSelectedItemToChild(ITreeItem targetItem)
        {
            // Each selected item is detached from its current parent and appended to the target's
            // children, in the order the selection dictionary yields its keys.
            var itemSelecteds = GetItemSelecteds();
            if (!CanMoveSelectedItemToChild(targetItem))
            {
                return false;
            }

            // The owner hears about all moved items once, before EndTransaction closes the batch
            // on the items source.
            ItemsSource.BeginTransaction();
            var allSelecteds = itemSelecteds.Keys.ToArray();
            foreach (var item in allSelecteds)
            {
                ITreeItem prevParentItem = item.Parent;
                prevParentItem.Children.Remove(item);
                targetItem.Children.Add(item);
            }
            ((ITreeCtrlContainer)OwnerCtrl).MovedItems(allSelecteds);
            ItemsSource.EndTransaction();
            return true;
        }

        /// <summary>
        /// 選択アイテムを <c>targetItem</c> の
        /// 前の兄弟要素として移動する。
        /// </summary>
        /// <param name="targetItem">移動先のアイテム。</param>
        protected bool MoveSelectedItemToPreviousSibling(ITreeItem targetItem)
        {
            var itemSelecteds = GetItemSelecteds();
            ITreeItem targetParentItem = null;
            ITreeItem prevParentItem = null;
            int index = -1;

            if (!CanMoveSelectedItemToPreviousSibling(targetItem))
            {
                return false;
            }

            targetParentItem = targetItem.Parent;
            // Items are inserted before the target one by one, re-reading its index each time
            // because removing an item from the same parent can shift it. With children [A, T] and
            // B, C moved in that order: B goes to 1 giving [A, B, T], then C goes before T at 2
            // giving [A, B, C, T].
            index = targetParentItem.Children.IndexOf(targetItem);
            ItemsSource.BeginTransaction();
            var allSelecteds = itemSelecteds.Keys.ToArray();
            foreach (var item in allSelecteds)
            {
                prevParentItem = item.Parent;
                prevParentItem.Children.Remove(item);
                index = targetParentItem.Children.IndexOf(targetItem);
                targetParentItem.Children.Insert(index, item);
            }
            ((ITreeCtrlContainer)OwnerCtrl).MovedItems(allSelecteds);
            ItemsSource.EndTransaction();
            return true;
        }

        /// <summary>
        /// 選択アイテムを <c>targetItem</c> の
        /// 次の兄弟要素として移動する。
        /// </summary>
        /// <param name="targetItem">移動先のアイテム。</param>
        protected bool MoveSelectedItemToNextSibling(ITreeItem targetItem)
        {
            var itemSelecteds = GetItemSelecteds();
            ITreeItem targetParentItem = null;
            ITreeItem prevParentItem = null;
            int index = -1;

            if (!CanMoveSelectedItemToNextSibling(targetItem))
            {
                return false;
            }

            targetParentItem = targetItem.Parent;
            index = targetParentItem.Children.IndexOf(targetItem);
            ItemsSource.BeginTransaction();
            var allSelecteds = itemSelecteds.Keys.ToArray();
            foreach (var item in allSelecteds)
            {
                prevParentItem = item.Parent;
                prevParentItem.Children.Remove(item);
                // Each item is inserted right after the target, so later items land ahead of
                // earlier ones: children [T] with B then C moved gives [T, B] and then [T, C, B].
                index = targetParentItem.Children.IndexOf(targetItem) + 1;
                targetParentItem.Children.Insert(index, item);
            }
            ITreeCtrlContainer itemsContainer =
                (ITreeCtrlContainer)OwnerCtrl;
            itemsContainer.MovedItems(allSelecteds);
            ItemsSource.EndTransaction();
            return true;
        }
        #endregion

        #region アイテムの描画

        #region 指定アイテムのキャレットを更新する
        /// <summary>
        /// キャレットのあるアイテムを描画する。
        /// </summary>
        protected void DrawCaretItem()
        {
            DrawItem(_mCaretItem);
        }
        #endregion

        #region 指定アイテムを描画する。
        /// <summary>
        /// 指定アイテムを描画する。
        /// </summary>
        /// <param name="item">描画するアイテム。</param>
        protected void DrawItem(ITreeItem item)
        {
            // Repaints one item at once on its own Graphics, outside the normal paint pass;
            // nothing happens for a null item or one not in the flattened list.
            Graphics gc = null;
            TreeDrawDescriptor drawDesc = null;
            TreeItemDrawDescriptor itemDrawDesc = null;
            ITreeItemInfo info = null;
            int clientWidth = 0;

            if (item == null)
            {
                return;
            }

            Rectangle rect = ClientRectangleWithoutScrollBar;
            clientWidth = rect.Width;

            try
            {
                gc = CreateGraphics();
                drawDesc = new TreeDrawDescriptor(gc);
                drawDesc.ClientWidth = clientWidth;

                itemDrawDesc = new TreeItemDrawDescriptor(gc, Font, OwnerCtrl.Images);
                itemDrawDesc.Focused = Focused;
                itemDrawDesc.Counter = AnimationCounter;

                if ((info = GetItemInfo(item)) != null)
                {
                    DrawItem(gc, info, drawDesc, itemDrawDesc);
                }
            }
            finally
            {
                gc.Dispose();
            }
        }
        #endregion

        /// <summary>
        /// 指定アイテムを描画する。
        /// </summary>
        /// <param name="gc">描画先。</param>
        /// <param name="info">アイテム。</param>
        /// <param name="drawDesc">描画記述。</param>
        /// <param name="itemDrawDesc">アイテム描画記述。</param>
        protected void DrawItem(
            Graphics gc,
            ITreeItemInfo info,
            TreeDrawDescriptor drawDesc,
            TreeItemDrawDescriptor itemDrawDesc)
        {
            // Paints one row in three layers: the item background through the item drawer, each
            // part through its part drawer, then the indent column with tree lines, expander and
            // any drop marker through the tree drawer. The descriptors are shared between rows, so
            // every per-row field is overwritten here.
            TreeItemSelectedDictionary itemSelecteds = GetItemSelecteds();
            ITreePart[] parts = null;
            ITreePartDrawer partDrawer = null;
            int indentLength = OwnerCtrl.IndentLength;
            int localWidth = ClientRectangleWithoutScrollBar.Width;
            int localHeight = 0;
            ITreeItem item = null;
            ITreeSubItem subItem = null;
            TreeItemInPosition dragMarkerInPosition = TreeItemInPosition.None;
            Rectangle rect = default(Rectangle);
            int localX = 0;
            int localY = 0;
            item = info.Item;
            localX = indentLength * item.Depth;
            localY = info.Y;
            localHeight = item.Length;

            // A row without a registered sub item is not painted at all, not even its indent
            // lines.
            if ((subItem = OwnerCtrl.SubItems[item.SubItemName]) == null)
            {
                return;
            }

            // アイテム全体の矩形をクライアント座標に変換する
            rect.X = localX;
            rect.Y = localY;
            rect.Width = localWidth;
            rect.Height = localHeight;
            rect = ToClientRectangle(rect);
            // When horizontal scrolling pushes the row start left of the client edge, the hidden
            // amount is added to the width: localX 32 with a horizontal value of 50 gives X -18
            // and 18 extra pixels.
            if (rect.X < 0)
            {
                rect.Width += -rect.X;
            }

            item.GetConstValues(itemDrawDesc.Parameters);
            itemDrawDesc.Bounds = rect;
            // Caret and selection are matched by reference to the item; TemporarySelected starts
            // false and only the band can set it.
            itemDrawDesc.Caret = ((object)item == (object)_mCaretItem);
            itemDrawDesc.Enabled = item.Enabled;
            itemDrawDesc.Selected = itemSelecteds.ContainsKey(item);
            itemDrawDesc.TemporarySelected = false;

            // ラバーバンド内に存在したら
            if (_mTrackingRubberBand)
            {
                // The band test uses the same rectangles as GetIntersectItems, so the preview
                // matches what mouse-up will select.
                if (FullRowSelect)
                {
                    rect.X = localX;
                    rect.Y = localY;
                    rect.Width = 0;
                    rect.Height = localHeight;
                }
                else
                {
                    rect = subItem.BoundsForSelected;
                    rect.X += localX;
                    rect.Y += localY;
                }

                itemDrawDesc.TemporarySelected = CollisionToRubberBand(rect);

                // With Ctrl held, a row inside the band is shown with its selection inverted: a
                // selected row shows as unselected and an unselected one as temporarily selected;
                // Selected is cleared so the drawer shows only the temporary state.
                if (_mIsPressedControlKeyInRubberBand && itemDrawDesc.TemporarySelected)
                {
                    // トグル選択の場合は選択状態を反転して表示する
                    itemDrawDesc.TemporarySelected = !itemDrawDesc.Selected;
                    itemDrawDesc.Selected = false;
                }
            }

            // アイテムを描画する
            OwnerCtrl.ItemDrawer.Draw(itemDrawDesc);

            // 構成要素を取得する
            parts = subItem.GetParts(itemDrawDesc);
            // Parts are laid out from the item's values in itemDrawDesc and drawn in order, each
            // with its bounds converted to client coordinates.
            for (int j = 0; j < parts.Length; ++j)
            {
                ITreePart part = parts[j];

                // Parts without a registered drawer are skipped, matching HorizontalWidth.
                if ((partDrawer = OwnerCtrl.PartDrawers[part.Name])
                    == null)
                {
                    // 要素に対応した描画機能がなければ描画しない
                    continue;
                }

                // クライアント座標に変更する
                rect = part.Bounds;
                rect.X += localX;
                rect.Y += localY;
                rect = ToClientRectangle(rect);
                itemDrawDesc.Bounds = rect;

                // アイテムの要素のパーツを描画する
                partDrawer.Draw(itemDrawDesc);
            }

            // ツリーのインデント部分を描画する
            rect.X = 0;
            // The indent column runs from logical X 0 to the item's indent; at depth 0 its width
            // is 0.
            rect.Y = info.Y;
            rect.Width = indentLength * item.Depth;
            rect.Height = localHeight;
            rect = ToClientRectangle(rect);
            drawDesc.Rectangle = rect;
            drawDesc.IndentLength = indentLength;
            dragMarkerInPosition = TreeItemInPosition.None;

            // The drop marker appears only on the row whose item is the marker item, by reference;
            // every other row gets None.
            if (_mTrackingDragMarker && (object)_mDragMarkerItem == (object)item)
            {
                dragMarkerInPosition = _mDragMarkerInPosition;
            }

            drawDesc.DragItemInPosition = dragMarkerInPosition;
            // The surveyer gives the tree-line branch point and expander box for this row's indent
            // and height; CollisionToItem uses the same expander bounds for hit-testing.
            drawDesc.DivergePoint = OwnerCtrl.Surveyer.GetDivergePoint(indentLength, localHeight);
            drawDesc.ExpanderBounds = OwnerCtrl.Surveyer.GetExpanderBounds(indentLength, localHeight);
            OwnerCtrl.Drawer.Draw(drawDesc, item);
        }


        /// <summary>
        /// 描画を行う。
        /// </summary>
        /// <param name="gc">描画先。</param>
        protected override void Draw(
            Graphics gc
        )
        {
            // Paints only the visible rows, from the top scroll index through the last partly
            // visible one.
            TreeDrawDescriptor drawDesc = null;
            TreeItemDrawDescriptor itemDrawDesc = null;
            ITreeItemInfo[] infos = GetVisibleItemInfos();
            int clientWidth = ClientRectangleWithoutScrollBar.Width;
            drawDesc = new TreeDrawDescriptor(gc);
            drawDesc.ClientWidth = clientWidth;

            // Focus and the animation counter are set once for all rows.
            itemDrawDesc = new TreeItemDrawDescriptor(gc, Font, OwnerCtrl.Images);
            itemDrawDesc.Focused = Focused;
            itemDrawDesc.Counter = AnimationCounter;
            foreach(var info in infos)
            {
                DrawItem(gc, info, drawDesc, itemDrawDesc);
            }
        }
        #endregion

        #region ドラッグドロップ
        /// <summary>
        /// トラッキングドラッグドロップを行う
        /// </summary>
        protected void TrackDragDrop(DragDropEffects effects)
        {
            DataObject dataObject = null;
            dataObject = new DataObject();
            // Starts a drag-and-drop with an empty data object; DoDragDrop blocks until the drop
            // finishes.
            DoDragDrop(dataObject, effects);
        }
        #endregion

        #region 値の取得/設定

        /// <summary>
        /// 指定したアイテム情報を取得する。
        /// </summary>
        /// <param name="item">アイテム。</param>
        /// <returns>指定したアイテム情報</returns>
        protected ITreeItemInfo GetItemInfo(
            ITreeItem item
        )
        {
            var itemInfos = ItemInfos;
            if (itemInfos == null)
            {
                return null;
            }
            try
            {
                // Matches by reference and returns the first match, or null when the item is not
                // in the flattened list.
                var w = from i in itemInfos
                        where (object)i.Item == (object)item
                        select i;
                return w.FirstOrDefault();
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// 指定したアイテム情報を取得する。
        /// </summary>
        /// <param name="index">アイテムのインデックス。</param>
        /// <returns>指定したアイテム情報</returns>
        protected ITreeItemInfo GetItemInfo(
            int    index
        )
        {
            // Bounds-checked index lookup: a negative or past-the-end index, or no list, gives
            // null.
            var itemInfos = ItemInfos;
            if (itemInfos == null)
            {
                return null;
            }

            if (index < 0)
            {
                return null;
            }

            if (index >= itemInfos.Length)
            {
                return null;
            }

            return itemInfos[index];
        }

        #endregion

        #region パーツ領域取得オペレーション
        /// <summary>
        /// 指定したアイテムの指定した名前のパーツの領域を取得する。
        /// </summary>
        /// <param name="item">アイテム。</param>
        /// <param name="partName">取得するパーツの名前。</param>
        /// <returns>指定したアイテムの指定した名前のパーツの論理座標系の領域</returns>
        protected Rectangle GetPartBounds(
          ITreeItem item, string partName
        )
        {
            // Computes a part's rectangle in logical coordinates by laying out the item's sub item
            // and offsetting the named part by the row's indent and Y; Empty when the item is not
            // listed, has no sub item, or has no such part.
            Graphics gc = null;
            TreeItemDrawDescriptor itemDrawDesc = null;
            ITreeSubItem subItem = null;
            ITreeItemInfo info = null;
            ITreePart[] parts = null;
            Rectangle rect;
            int indentLength = 0;
            int localY = 0;

            if ((info = GetItemInfo(item)) == null)
            {
                return Rectangle.Empty;
            }

            // indentLength here holds the full offset, indent times depth, not the indent of one
            // level.
            indentLength = IndentLength * item.Depth;
            localY = info.Y;

            try
            {
                gc = CreateGraphics();
                itemDrawDesc = new TreeItemDrawDescriptor(
                    gc,
                    Font,
                    OwnerCtrl.Images);
                // Item values are loaded before the layout so the part bounds match the drawn row.
                item.GetConstValues(itemDrawDesc.Parameters);

                if ((subItem = OwnerCtrl.SubItems[item.SubItemName]) == null)
                {
                    return Rectangle.Empty;
                }
                parts = subItem.GetParts(itemDrawDesc);

                // パーツを探る
                foreach (var part in parts)
                {
                    if (part.Name != partName)
                    {
                        continue;
                    }

                    rect = part.Bounds;
                    rect.X += indentLength;
                    rect.Y += localY;
                    return rect;
                }
                return Rectangle.Empty;
            }
            finally
            {
                gc.Dispose();
            }
        }
        #endregion

        #region インプレース編集

        /// <summary>
        /// キャプションのインプレース編集を開始させる
        /// </summary>
        /// <param name="item">アイテム</param>
        protected bool BeginEdit(ITreeItem item)
        {
            // Shorthand for a plain edit of the caption part, with no initial text, not started by
            // a key and not immediate.
            return BeginEdit(item, "Caption", null, false, false, Keys.None);
        }

        /// <summary>
        /// インプレース編集を開始させる
        /// </summary>
        /// <param name="item">アイテム</param>
        /// <param name="name">名</param>
        /// <param name="text">文字列</param>
        /// <param name="beginByEditBeginKey">編集開始キーによって開始されたか否か</param>
        /// <param name="immediateEdit">即座にそのまま編集するか否か</param>
        /// <param name="immediateEditKey">編集開始キー</param>
        protected bool BeginEdit(
            ITreeItem item,
            string name,
            string text,
            bool beginByEditBeginKey,
            bool immediateEdit,
            Keys immediateEditKey
        )
        {
            InplaceEditor editor = null;
            Rectangle rect;
            IParameterValue val = null;

            // Refuses while another editor is open, in read-only mode, or without an item; each
            // refusal returns false with nothing stored.
            if (_mInplaceEditor != null)
            {
                return false;
            }

            if (ReadOnly)
            {
                return false;
            }

            if (item == null)
            {
                return false;
            }

            // クライアント座標での位置の割り出し
            rect = GetPartBounds(item, name);
            // The part rectangle is turned into client coordinates so the editor opens over the
            // row on screen.
            rect = ToClientRectangle(rect);

            // Editors are looked up by part name on the owner; a part without one cannot be
            // edited.
            if ((editor = OwnerCtrl.InplaceEditors[name]) == null)
            {
                return false;
            }

            // 値の設定
            if ((val = item.GetValue(name)) != null)
            {
                editor.InitialValue = val;
            }
            // The item's value for the part serves as both the editor's initial value and its
            // manipulator; an item without a value for this part stops at the check below.
            editor.ParameterManipulator = val;

            if (val == null)
            {
                return false;
            }

            // An immediate edit is refused when the editor cannot do one.
            if (immediateEdit && !editor.CanImmediateEdit)
            {
                return false;
            }

            // The editor is pointed back at this core through both OwnerCtrl and Owner.
            editor.OwnerCtrl = this;
            editor.Owner = this;
            editor.BeginByEditBeginKey = beginByEditBeginKey;

            // The editor receives the client rectangle, the starting text and the read-only flag;
            // if it declines, no state is stored.
            if (!editor.BeginEdit(rect, text, ReadOnly))
            {
                return false;
            }

            // Stored before the permanent check so EndEdit below can dispose it.
            _mInplaceEditor = editor;
            _mInplaceEditItem = item;

            // A permanent editor stays open and the owner is told editing began; a non-permanent
            // one is ended straight away through EndEdit, which disposes it and reports the end,
            // and the call still returns true.
            if (editor.Permanent)
            {
                OnEditBegan();
            }
            else
            {
                EndEdit();
            }
            return true;
        }

        #endregion

        #region 各コントロールメソッドのハンドラ

        /// <summary>
        /// <c>TreeCtrl</c> に選択の変更を通知する。
        /// </summary>
        protected void OnSelectChanged()
        {
            OwnerCtrl.OnSelectChanged();
        }

        /// <summary>
        /// <c>TreeCtrl</c> に編集の開始を通知する。
        /// </summary>
        protected void OnEditBegan()
        {
            OwnerCtrl.OnEditBegan();
        }

        /// <summary>
        /// <c>TreeCtrl</c> に編集の終了を通知する。
        /// </summary>
        protected void OnEditEnded()
        {
            OwnerCtrl.OnEditEnded();
        }

        /// <summary>
        /// <c>TreeCtrl</c> にダブルクリックを通知し、
        /// 返されたアクションを実行する。
        /// </summary>
        protected void OnDoubleClicked(string name, ITreeItem item)
        {
            // The owner decides what a double-click does: nothing, toggle expansion or start
            // editing. Toggling only applies to items that have an expander, and is followed by
            // UpdateInfos to rebuild the flattened list.
            var action = OwnerCtrl.OnDoubleClicked(item, name);
            switch (action)
            {
                case TreeDoubleClickedAction.None:
                    // なにもしない
                    break;

                case TreeDoubleClickedAction.ToggleExpand:
                    if (!item.Expander)
                    {
                        break;
                    }

                    // 折りたたみ状態を切り替える
                    ToggleExpandItem(item);
                    OwnerCtrl.UpdateInfos();
                    break;

                // Editing starts on the caret item, not on the item argument.
                case TreeDoubleClickedAction.Edit:
                    // 編集を開始する
                    BeginEdit(_mCaretItem);
                    break;
            }
        }
        #endregion

        #region コントロールメソッド

        protected void OnTrackContextMenu(
            MouseEventArgs e
        )
        {
            // 編集中はメニューを表示しない
            if (_mInplaceEditor != null)
            {
                return;
            }

            // No menu while editing or when the owner has none attached; otherwise it opens at the
            // given client point.
            ContextMenuStrip menu = OwnerCtrl.AttachedContextMenuStrip;
            if (menu == null)
            {
                return;
            }
            menu.Show(this, new Point(e.X, e.Y));
        }
        #endregion

        #region その他のハンドラ
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Any mouse press closes an open in-place editor before the base handling runs; with
            // no editor EndEdit simply returns false.
            EndEdit();
            base.OnMouseDown(e);
        }

        protected override void OnResize(EventArgs e)
        {
            // Resizing changes how many rows fit, so the whole control is repainted.
            base.OnResize(e);
            Invalidate();
        }

        protected override void OnLeave(EventArgs e)
        {

            // Repainted on losing focus, since each row is drawn with the control's Focused state.
            base.OnLeave(e);
            Invalidate();
        }
        #endregion

        #endregion

        #endregion

        #endregion
    }
    #endregion
}
