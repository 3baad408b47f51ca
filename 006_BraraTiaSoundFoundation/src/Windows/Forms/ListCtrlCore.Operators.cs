namespace BraraTia.SoundFoundation.Windows.Forms
{
    using BraraTia.SoundFoundation.Core;
    using BraraTia.SoundFoundation.Core.Parameters;

    using System;
    using System.Drawing;
    using System.Security;
    using System.Windows.Forms;

    /// <summary>
    /// Implements the basic functions regarding the ListControl.
    /// 
    /// ListControl関連の基本的な処理を実装したクラス
    /// </summary>
    public partial class ListCtrlCore : OperatableControl, IInplaceOwner
    {
        /// <summary>
        /// Calculates the width of the item at the specified style name.
        /// 
        /// 指定したスタイル名を介して、アイテムの幅を計算します。
        /// </summary>
        /// <param name="styleName">The style name that calls the calcuration routine of the item with.
        ///                         計算するアイテムの呼出スタイル</param>
        /// <param name="parameter">The parameter in the state where the currently value is reflected.
        ///                         現在の値が反映された状態のパラメータ</param>
        /// <param name="height">The height of the item.
        ///                      アイテムの高さ</param>
        /// <returns>The width of the item.
        ///          アイテムの幅</returns>
        private int CalcItemWidth(string styleName, IConstParameterValue parameter, int height)
        {
            ////////////////////////////////
            // 呼出スタイルの情報を取得する。
            IListSubItem styleOwner = GetSubItemByStyleName(styleName);

            // A Graphics object is created only for measuring and is disposed when the width has
            // been computed.
            using (Graphics graphics = CreateGraphics())
            {
                ////////////////////////////////
                // パスの情報を取得する。
                ListDrawDescriptor info = new ListDrawDescriptor(
                    graphics, Font, OwnerCtrl.Images);
                // Parts are requested in the selected state, so the width measured is the one for
                // selected drawing.
                info.Selected = true;
                info.Parameter = parameter;
                info.Bounds = new Rectangle(0, 0, 0, height);

                ////////////////////////////////
                // 各パーツを取得する。
                IListPart[] parts = styleOwner.GetParts(info);

                // The item width is the sum of its part widths. For example, parts of 16 and 40
                // give 56, and an item with no parts gives 0.
                int width = 0;
                foreach (IListPart part in parts)
                {
                    ////////////////////
                    // パーツの幅を計算する。
                    IListPartDrawer drawer = OwnerCtrl.PartDrawers[part.DrawerName];
                    // Each drawer measures with its own part's bounds, replacing the bounds used
                    // to obtain the parts.
                    info.Bounds = part.Bounds;
                    width += drawer.DrawWidth(info);
                }

                return width;
            }
        }

        #region columninfo
        /// <summary>
        /// The column infomation in the list control.
        /// 
        /// リストコントロールのカラム情報
        /// </summary>
        protected class ColumnInfo
        {
            /// <summary>
            /// Gets or sets the name of the column to handle.
            /// 
            /// 処理対象のカラム名を設定または取得します。
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// Gets or sets the position of the clients in the column to handle.
            /// 
            /// 処理対象のクライアント位置を設定または取得します。
            /// </summary>
            public int ClientPosition { get; set; }

            /// <summary>
            /// Gets or sets the length of the column to handle.
            /// 
            /// 処理対象のカラムの長さを設定または取得します。
            /// </summary>
            public int Length { get; set; }
        }
        #endregion

        #region listctrl
        /// <summary>
        /// Provides an abstract operator for the ListCtrl.
        /// 
        /// ListCtrlの抽象操作クラスを提供します。
        /// </summary>
        private class ListCtrlCoreOperator : OperatableControlOperator
        {
            /// <summary>
            /// Initializes a new instance of the ListCtrlCoreOperator class for the specified object.
            /// 
            /// 指定したコントロールの ListCtrlCoreOperator クラスの
            /// 新しいインスタンスを初期化します。
            /// </summary>
            /// <param name="ctrl">The Control to operate.
            ///                    操作するコントロール</param>
            public ListCtrlCoreOperator(ListCtrlCore ctrl) : base(ctrl) { }

            /// <summary>
            /// Gets the control to operate.
            /// 
            /// 操作対象のコントロールを取得します。
            /// </summary>
            protected ListCtrlCore OwnerCtrl
            {
                // The cast always succeeds because the only constructor accepts a ListCtrlCore.
                get { return (ListCtrlCore)OperatableControl; }
            }

            /// <summary>
            /// Gets a value indicating whether the control key is pressed.
            /// 
            /// CTRLキーが押下されているかどうかを取得します。
            /// </summary>
            protected bool PressedControlKey
            {
                // This is true whenever the Control bit is set, whatever other modifiers are also
                // held.
                get { return ((ModifierKeys & Keys.Control) != 0) ? true : false; }
            }

            /// <summary>
            /// Gets a value indicating whether a shift key is pressed.
            /// 
            /// SHIFTキーが押下されているかどうかを取得します。
            /// </summary>
            protected bool PressedShiftKey
            {
                get { return ((ModifierKeys & Keys.Shift) != 0) ? true : false; }
            }

            /// <summary>
            /// Gets the logical index corresponding to the clients position.
            /// 
            /// クライアント位置に対応したカラム位置のインデックスを取得します。
            /// </summary>
            /// <param name="cx">The clients x coordinate.
            ///                  クライアント座標のx座標</param>
            /// <returns>The logical index.
            ///          論理インデックス</returns>
            protected int GetLogicalIndex(int cx)
            {
                string columnName;
                // The result is -1 when the x coordinate lies outside every column.
                if ((columnName = OwnerCtrl.GetColumnNameByClientX(cx)) == null)
                {
                    return -1;
                }
                return OwnerCtrl.ToIndex(columnName);
            }

            /// <summary>
            /// Gets the logical coordinate corresponding to the clients coordinate.
            /// 
            /// クライアント位置に対応したカラム位置の論理座標を取得します。
            /// </summary>
            /// <param name="cy">The client y coordinate.
            ///                  クライアント座標のy座標</param>
            /// <returns>The logical y coordinate.
            ///          論理y座標</returns>
            protected int GetLogicalY(int cy)
            {
                return OwnerCtrl.ToLogicalY(cy);
            }

            /// <summary>
            /// Gets the logical coordinate normalized from the clients coordinate.
            /// 
            /// クライアント位置を正規化した論理座標を取得します。
            /// </summary>
            /// <param name="x">The client x coordinate.
            ///                 クライアント座標のx座標</param>
            /// <param name="y">The client y coordinate.
            ///                 クライアント座標のy座標</param>
            /// <returns>The logical coordinate.
            ///          論理座標</returns>
            protected Point GetValidLogialPoint(int x, int y)
            {
                Size controlSize = OwnerCtrl.ClientSize;
                // Points outside the client area are pulled to the nearest edge before conversion.
                // For example, x = -5 becomes 0, and x = Width + 10 becomes Width - 1.
                if (x < 0) { x = 0; }
                if (x > controlSize.Width) { x = controlSize.Width - 1; }
                if (y < 0) { y = 0; }
                if (y > controlSize.Height) { y = controlSize.Height - 1; }

                return OwnerCtrl.ToLogicalPoint(new Point(x, y));
            }

            /// <summary>
            /// Normalizes the specified value to avoid exceeding the range of the list.
            /// 
            /// リストの範囲を超えないように指定値を正規化します。
            /// </summary>
            /// <param name="minValue">The minimum logical coordinate to normalize.
            ///                        正規化する最小の論理座標</param>
            /// <param name="maxValue">The maximum logical coordinate to normalize.
            ///                        正規化する最大の論理座標</param>
            protected void Normalize(ref int minValue, ref int maxValue)
            {
                OwnerCtrl.Normalize(ref minValue, ref maxValue);
            }

            /// <summary>
            /// Deselects all selected items.
            /// 
            /// すべての選択済みアイテムを非選択状態にします。
            /// </summary>
            protected void UnselectItem()
            {
                OwnerCtrl.UnselectItem();
            }

            /// <summary>
            /// Selects the item at the specified logical y coordinate.
            /// 
            /// 指定した論理y座標のアイテム上の選択ボックスを選択状態に設定します。
            /// </summary>
            /// <param name="logY">The logical y coordinate.
            ///                    論理y座標</param>
            protected void SelectItem(int logY)
            {
                OwnerCtrl.SelectItem(logY, true);
            }

            /// <summary>
            /// Selects the item at the specified interval of logical y coordinates.
            /// 
            /// 指定した論理y座標の間のアイテム上の選択ボックスを選択状態に設定します。
            /// </summary>
            /// <param name="beginLogY">The beginning logical y coordinate.
            ///                         始点の論理y座標</param>
            /// <param name="endLogY">The ending logical y coordinate.
            ///                       終点の論理y座標</param>
            /// <returns>The selected items.
            ///          選択したアイテム</returns>
            protected IListItem[] SelectItem(int beginLogY, int endLogY)
            {
                return OwnerCtrl.SelectItem(beginLogY, endLogY, true);
            }

            /// <summary>
            /// Toggles the selection at the specified rectangle.
            /// 
            /// 指定した矩形範囲で選択部分の選択状態／非選択状態を切り替えます。
            /// </summary>
            /// <param name="beginLogY">The beginning logical y coordinate.
            ///                         始点の論理y座標</param>
            /// <param name="endLogY">The ending logical y coordinate.
            ///                       終点の論理y座標</param>
            /// <returns>The toggle selected items.
            ///          選択状態を切り替えたアイテム</returns>
            protected IListItem[] ToggleSelectItem(int beginLogY, int endLogY)
            {
                return OwnerCtrl.ToggleSelectItem(beginLogY, endLogY);
            }

            /// <summary>
            /// Selects the sub item in the specified interval.
            /// 
            /// 指定した範囲内のサブアイテムを選択状態に設定します。
            /// </summary>
            /// <param name="beginIndex">The beginning logical index.
            ///                          始点の論理インデックス</param>
            /// <param name="endIndex">The ending logical index.
            ///                        終点の論理インデックス</param>
            /// <param name="beginLogY">The beginning logical y coordinate.
            ///                         始点の論理y座標</param>
            /// <param name="endLogY">The ending logical y coordinate.
            ///                       終点の論理y座標</param>
            /// <returns>The selected items.
            ///          選択したアイテム</returns>
            protected IListItem[] SelectSubItem(int beginIndex, int endIndex, int beginLogY, int endLogY)
            {
                return OwnerCtrl.SelectSubItem(beginIndex, endIndex, beginLogY, endLogY, true);
            }

            /// <summary>
            /// toggles the sub item.
            /// 
            /// サブアイテム上の選択部分の選択状態／非選択状態を切り替えます。
            /// </summary>
            /// <param name="beginIndex">The beginning logical index.
            ///                          始点の論理インデックス</param>
            /// <param name="endIndex">The ending logical index.
            ///                        終点の論理インデックス</param>
            /// <param name="beginLogY">The beginning logical y coordinate.
            ///                         始点の論理y座標</param>
            /// <param name="endLogY">The ending logical y coordinate.
            ///                       終点の論理y座標</param>
            /// <returns>The toggle selected items.
            ///          選択状態を切り替えたアイテム</returns>
            protected IListItem[] ToggleSelectSubItem(int beginIndex, int endIndex, int beginLogY, int endLogY)
            {
                return OwnerCtrl.ToggleSelectSubItem(beginIndex, endIndex, beginLogY, endLogY);
            }

            /// <summary>
            /// Returns a value indicating whether to get a caret at the specified column name.
            /// 
            /// 指定したカラムにキャレットを取得可能かを返します。
            /// </summary>
            /// <param name="name">The name of the column to check to get a caret.
            ///                    キャレット取得可能かを調べるカラム名</param>
            /// <returns>true if a column can get a caret; otherwise, false.
            ///          列がキャレットを取得できる場合は true。それ以外は false</returns>
            protected bool CanPutCaret(string name)
            {
                ListColumnStyle style = null;
                // A column without a style can never take the caret.
                if ((style = OwnerCtrl.GetColumnStyle(name)) == null) { return false; }
                return style.CanPutCaret;
            }
        }
        #endregion

        #region exchangeoperator
        /// <summary>
        /// Provides an operator for the ListCtrl.
        /// 
        /// ListCtrlの操作クラスを提供します。
        /// </summary>
        private partial class ExchangeOperator : ListCtrlCoreOperator
        {
            /// <summary>
            /// Whether the selection box can be moved.
            /// 
            /// 選択ボックスを移動可能か
            /// </summary>
            private bool moveSelectBoxEnable = false;
            /// <summary>
            /// Whether the sub-selection box can be moved.
            /// 
            /// サブ選択ボックスを移動可能か
            /// </summary>
            private bool movesubSelectBoxEnable = false;
            /// <summary>
            /// Whether the controls enabled.
            /// 
            /// コントロールが有効状態か
            /// </summary>
            private bool controlEnable = false;
            /// <summary>
            /// Whether the operator will begin edit.
            /// 
            /// 操作によりテキストボックスを表示するか
            /// </summary>
            private bool doEdit = false;
            /// <summary>
            /// The artical item to edit.
            /// 
            /// 編集するサブアイテム
            /// </summary>
            private IListItem editItem = null;

            /// <summary>
            /// The name of the column to edit.
            /// 
            /// 編集するカラム名
            /// </summary>
            private string editColumnName = null;

            /// <summary>
            /// The name of the parameter to edit.
            /// 
            /// 編集するパラメータ名
            /// </summary>
            private string editParameterName = null;

            private bool editReserved = false;

            // SubItemから編集開始キーを受け渡された場合、以降のサブアイテムへの編集開始を行っては
            // ならないための制御変数
            private bool immediateEdit = false;
            /// <summary>
            /// Both this flag and immediateEdit must be set before OnTimer begins an edit.
            /// </summary>
            private bool doneImmediateEdit = false;

            /// <summary>
            /// (-1, -1) marks that no press has been recorded yet.
            /// </summary>
            private Point mouseDownPoint = new Point(-1, -1);           // マウス押下時の座標
            private ListItemSelectedDictionary reserveSelect = null;    // 選択情報の予約領域

            // 更新系
            private int updateLogicalY = -1;
            private int updateIndex = -1;
            private int updateTop = -1;
            private int updateBottom = -1;

            /// <summary>
            /// Initializes a new instance of the ExchangeOperator class for the specified object.
            /// 
            /// 指定したコントロールで ExchangeOperator クラスの新しいインスタンスを
            /// 初期化します。
            /// </summary>
            /// <param name="ctrl">The ListCtrl to operate.
            ///                    操作する ListCtrl</param>
            public ExchangeOperator(ListCtrlCore ctrl) : base(ctrl) { }

            /// <summary>
            /// Initializes the control into the state immediately after the event handler.
            /// 
            /// イベントハンドラ直後の状態にコントロールを初期化する。
            /// </summary>
            /// <param name="beginPoint">The point at which the operation was started.
            ///                          操作を開始した位置</param>
            protected internal override void Initialize(Point beginPoint)
            {
                // Per-gesture flags are reset so nothing armed by an earlier press affects the new
                // operation. The press point and the reserved selection are not reset here.
                moveSelectBoxEnable = false;
                movesubSelectBoxEnable = false;
                controlEnable = false;
                doEdit = false;
                editItem = null;
                editColumnName = null;
                editParameterName = null;
                doneImmediateEdit = false;
                immediateEdit = false;
            }

            /// <summary>
            /// Handles the MouseDown event.
            /// 
            /// MouseDownイベントを処理します。
            /// </summary>
            /// <param name="e">The MouseEventArgs that contains the event data.
            ///                 イベント データを格納している MouseEventArgs</param>
            protected internal override bool OnMouseDown(MouseEventArgs e)
            {
                ////////////////////////////////
                // ボタンごとの処理
                switch (e.Button)
                {
                // Left and right presses share one path. The flag is true for the left button.
                case MouseButtons.Left:
                    return MouseDownProc(e, true);

                case MouseButtons.Right:
                    return MouseDownProc(e, false);

                case MouseButtons.Middle:
                    break;
                }

                // Middle and any other button presses are reported as handled without action.
                return true;
            }

            /// <summary>
            /// Handles the MouseUp event.
            /// 
            /// MouseUpイベントを処理します。
            /// </summary>
            /// <param name="e">A MouseEventArgs that contains the event data.
            ///                 イベント データを格納している MouseEventArgs</param>
            protected internal override bool OnMouseUp(MouseEventArgs e)
            {
                ////////////////////////////////
                // ボタンごとの処理
                switch (e.Button)
                {
                case MouseButtons.Left:
                    return MouseUpProc(e);

                case MouseButtons.Right:
                    // The right-button release is processed before the context menu is shown.
                    ApplySelectionProc(e);
                    ShowContextMenu(e);
                    break;

                case MouseButtons.Middle:
                    break;
                }
                return true;
            }

            /// <summary>
            /// Handles the MouseDoubleClick event.
            /// 
            /// MouseDoubleClickイベントを処理します。
            /// </summary>
            /// <param name="e">A MouseEventArgs that contains the event data.
            ///                 イベント データを格納している MouseEventArgs</param>
            protected internal override void OnDoubleClick(MouseEventArgs e)
            {
                MouseButtons button = e.Button;
                // Only left double-clicks start editing. Other buttons return before the
                // immediate-edit flags are cleared.
                if (button != MouseButtons.Left) { return; }

                DoubleClickProc(e);

                // The immediate-edit flags are cleared after the double-click is handled, so a
                // pending timer tick cannot start a second edit.
                doneImmediateEdit = false;
                immediateEdit = false;
            }

            /// <summary>
            /// Handles the MouseMove event.
            /// 
            /// MouseMoveイベントを処理します。
            /// </summary>
            /// <param name="e">A MouseEventArgs that contains the event data.
            ///                 イベント データを格納している MouseEventArgs</param>
            protected internal override bool OnMouseMove(MouseEventArgs e)
            {
                Size dragSize = SystemInformation.DragSize;

                // Mouse moves matter only after a press has set one of these flags. Otherwise they
                // are ignored.
                if (!moveSelectBoxEnable && !movesubSelectBoxEnable && !controlEnable)
                { return true; }

                ////////////////////////////////
                // マウスボタン押下位置チェック分の距離を移動したか
                if (Math.Abs(e.X - mouseDownPoint.X) <= dragSize.Width &&
                    Math.Abs(e.Y - mouseDownPoint.Y) <= dragSize.Height)
                { return true; }

                ////////////////////////////////
                // 操作を切り替える。
                if (moveSelectBoxEnable)
                { OwnerCtrl.ChangeOperatorToMove(mouseDownPoint); }

                if (movesubSelectBoxEnable)
                { OwnerCtrl.ChangeOperatorToSelectItem(mouseDownPoint); }

                if (controlEnable)
                { OwnerCtrl.ChangeOperatorToSelectSubItem(mouseDownPoint); }

                ////////////////////
                // キャレットを更新する。
                OwnerCtrl.CaretMarkerTo(false);

                // With Shift held, the existing anchor is kept, so the rubber band extends from
                // the earlier selection start instead of restarting at the caret.
                if (!PressedShiftKey)
                { OwnerCtrl.SetCardinalItemByCaret(); }

                OwnerCtrl.CaretMarker();
                OwnerCtrl.RubberBand();

                return true;
            }

            /// <summary>
            /// Handles the MouseWheel event.
            /// 
            /// MouseWheelイベントを処理します。
            /// </summary>
            /// <param name="e">A MouseEventArgs that contains the event data.
            ///                 イベント データを格納している MouseEventArgs</param>
            protected internal override bool OnMouseWheel(MouseEventArgs e)
            {
                int delta = 0;

                ////////////////////////////////
                // ホイールの変化量を計算する。
                delta = e.Delta * SystemInformation.MouseWheelScrollLines / 120;

                ////////////////////////////////
                // 垂直／水平方向のスクロールバーをスクロールする。
                if (PressedShiftKey == false)
                {
                    // The delta is negated because a positive Delta means the wheel turned away
                    // from the user, which should scroll toward the top.
                    if (OwnerCtrl.ScrollVerticalScrollBarRelative(-delta))
                    {
                        // The scroll bar is refreshed and the control redrawn only when the scroll
                        // position actually changed. Only the vertical branch refreshes the scroll
                        // bar.
                        OwnerCtrl.UpdateScrollBar();
                        OwnerCtrl.Invalidate();
                    }
                }
                else
                {
                    // With Shift held the wheel scrolls horizontally at 16 units per line. For
                    // example, a delta of 3 moves the horizontal bar by 48.
                    if (OwnerCtrl.ScrollHorizontalScrollBarRelative(-delta*16))
                    {
                        OwnerCtrl.Invalidate();
                    }
                }

                return true;
            }

            /// <summary>
            /// Handles the KeyDown event.
            /// 
            /// KeyDownイベントを処理します。
            /// </summary>
            /// <param name="e">A KeyEventArgs that contains the event data.
            ///                 イベント データを格納している KeyEventArgs</param>
            protected internal override void OnKeyDown(KeyEventArgs e)
            {
                Keys keyCode = e.KeyCode;
                bool isControl = e.Control;
                bool isShift = e.Shift;

                bool caretMoved = false;
                bool extendSelection = false;
                bool isTabMove = false;

                Keys keyCodeTemp = keyCode;

                // TABキーによる左右移動
                if (keyCodeTemp == Keys.Tab)
                {
                    // Ctrl+Tab returns before any caret move, selection change or edit-key check.
                    if (e.Control) { return; }
                    // Tab becomes a right move and Shift+Tab a left move, using the Tab-specific
                    // caret moves. Shift is cleared so Shift+Tab does not extend the selection;
                    // the anchor then follows the caret, as for a plain move.
                    keyCode = e.Shift ? Keys.Left : Keys.Right;
                    isShift = false;
                    isTabMove = true;
                }
                else if (keyCodeTemp == Keys.F12)   // ソート変更
                {
                    // F12 only changes the sort. It returns before the caret, selection and
                    // edit-key handling below.
                    OwnerCtrl.OnSortChanged();
                    return;
                }

                // キー操作
                switch (keyCode)
                {
                case Keys.Up:
                    caretMoved = OwnerCtrl.MoveCaret(isControl ? CaretMove.ControlUp : CaretMove.Up);
                    extendSelection = isShift;
                    break;

                case Keys.Down:
                    caretMoved = OwnerCtrl.MoveCaret(isControl ? CaretMove.ControlDown : CaretMove.Down);
                    extendSelection = isShift;
                    break;

                case Keys.Left:
                    caretMoved = OwnerCtrl.MoveCaret(isControl ? CaretMove.ControlLeft : (isTabMove ? CaretMove.TabLeft : CaretMove.Left));
                    extendSelection = isShift;
                    break;

                case Keys.Right:
                    caretMoved = OwnerCtrl.MoveCaret(isControl ? CaretMove.ControlRight : (isTabMove ? CaretMove.TabRight : CaretMove.Right));
                    extendSelection = isShift;
                    break;

                case Keys.PageUp:
                    caretMoved = OwnerCtrl.MoveCaret(CaretMove.PageUp);
                    extendSelection = isShift;
                    break;

                case Keys.PageDown:
                    caretMoved = OwnerCtrl.MoveCaret(CaretMove.PageDown);
                    extendSelection = isShift;
                    break;

                case Keys.Home:
                    caretMoved = OwnerCtrl.MoveCaret(isControl ? CaretMove.ControlHome : CaretMove.Home);
                    extendSelection = isShift;
                    break;

                case Keys.End:
                    caretMoved = OwnerCtrl.MoveCaret(isControl ? CaretMove.ControlEnd : CaretMove.End);
                    extendSelection = isShift;
                    break;

                case Keys.Return:   // 現在のサブアイテムを再編集させる為に、編集開始流用
                    Rectangle rect = OwnerCtrl.GetCaretItemClientBounds();
                    // Enter reuses the double-click path to start editing the caret's sub-item
                    // again. The synthetic event has no button and points at the top-left corner
                    // of the caret item's client bounds, so the handler sees the position as if
                    // that corner had been clicked.
                    DoubleClickProc(new MouseEventArgs(MouseButtons.None, 0, rect.X, rect.Y, 0));
                    break;

                default: break;
                }

                // 編集開始キー（SHIFT、CTRLキー非押下時）
                if (!isShift && !isControl)
                {
                    if (OwnerCtrl.ContainsEditBeginKey(keyCode))
                    {
                        OwnerCtrl.PreparationBeginEditByKey(false);
                    }

                    if (OwnerCtrl.ContainsImmediateEditBeginKey(keyCode))
                    {
                        // The key is stored before immediate editing is prepared, so it is
                        // available when editing begins.
                        OwnerCtrl.ReserveImmediateEditKey(keyCode);
                        OwnerCtrl.PreparationBeginEditByKey(true);
                    }
                }

                // SHIFTキーを押しながらキャレットを移動した場合
                if (extendSelection)
                {
                    // サブアイテムの選択の対象となるのは、ここまで。
                    OwnerCtrl.SelectSubItemCardinalToCaret();
                }
                else if (!isShift)
                {
                    // キャレット位置を選択の起点にする
                    OwnerCtrl.SetCardinalItemByCaret();
                }

                // キャレットを移動した場合は、再描画スタート
                if (caretMoved)
                { OwnerCtrl.Invalidate(); }
            }

            /// <summary>
            /// Handles the KeyPress event.
            /// 
            /// KeyPressイベントを処理します。
            /// </summary>
            /// <param name="e">A KeyPressEventArgs that contains the event data.
            ///                 イベント データを格納している KeyPressEventArgs</param>
            protected internal override void OnKeyPress(KeyPressEventArgs e)
            {
                ////////////////////
                // 文字入力による編集開始する。
                if (OwnerCtrl.ContainsEditBeginKey((Keys)e.KeyChar))
                { return; }

                OwnerCtrl.PreparationBeginEditByKey(e.KeyChar);
            }
            /// <summary>
            /// Handles the KeyUp event.
            /// 
            /// KeyUpイベントを処理します。
            /// </summary>
            /// <param name="e">A KeyEventArgs that contains the event data.
            ///                 イベント データを格納している KeyEventArgs</param>
            protected internal override void OnKeyUp(KeyEventArgs e)
            {
                Keys keyCode = e.KeyCode;

                switch (keyCode)
                {
                // The Apps key opens the context menu at the top-left corner of the caret item,
                // with no mouse button set.
                case Keys.Apps:
                    Rectangle rect = OwnerCtrl.GetCaretItemClientBounds();
                    ShowContextMenu(new MouseEventArgs(MouseButtons.None, 0, rect.X, rect.Y, 0));
                    break;

                default:
                    // Every other key release tries to begin the edit prepared during KeyDown or
                    // KeyPress.
                    OwnerCtrl.BeginEditByKey();
                    break;
                }
            }

            /// <summary>
            /// Handles the Animation event.
            /// 
            /// Animationイベントを処理します。
            /// </summary>
            /// <param name="e">An EventArgs that contains the event data.
            ///                 イベント データを格納している EventArgs</param>
            protected internal override void OnAnimation(EventArgs e) { }

            /// <summary>
            /// Handles the Timer event.
            /// 
            /// Timerイベントを処理します。
            /// </summary>
            /// <param name="e">An EventArgs that contains the event data.
            ///                 イベント データを格納している EventArgs</param>
            protected internal override void OnTimer(EventArgs e)
            {
                // Editing starts only when both immediate-edit flags are set. Both are cleared
                // afterwards, so one preparation starts at most one edit.
                if (!doneImmediateEdit || !immediateEdit)
                { return; }

                // The timer is stopped before the edit begins so it cannot fire again while the
                // edit is starting.
                OwnerCtrl.StopTimer();
                OwnerCtrl.BeginEdit(editItem, editColumnName, editParameterName);
                doneImmediateEdit = false;
                immediateEdit = false;
            }

            /// <summary>
            /// Handles the DragOver event.
            /// 
            /// DragOverイベントを処理します。
            /// </summary>
            /// <param name="e">A DragEventArgs that contains the event data.
            ///                 イベント データを格納している DragEventArgs</param>
            protected internal override void OnDragOver(DragEventArgs e)
            {
                ListCollisionResult result = null;
                int logY = 0;
                bool dropEnabled = false;

                ////////////////////
                // クライアント座標に変換する
                Point point = OwnerCtrl.PointToClient(new Point(e.X, e.Y));

                ////////////////////
                // ドラッグ位置への自動スクロールを開始する
                OwnerCtrl.DragScroll(point.X, point.Y);

                result = OwnerCtrl.CollisionForDrag(point.X, point.Y);

                // File drops are always accepted here without asking the owner. Other data is
                // accepted only if QueryDragOver leaves a non-None effect.
                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    dropEnabled = true;
                }
                else
                {
                    ////////////////////
                    // ファイル以外のデータは受け入れ可能かを問い合わせる
                    OwnerCtrl.QueryDragOver(e, result.Item, ToDropPosition(result.InPosition));
                    if (e.Effect != DragDropEffects.None) { dropEnabled = true; }
                }

                // A refused drop leaves the indicators and the display untouched.
                if (!dropEnabled) { return; }

                // In file-drop-position mode, the row under the pointer is shown as a one-row
                // rubber band instead of the drag marker.
                if (OwnerCtrl.DecideFileDropPosition)
                {
                    ////////////////////
                    // ドロップ位置のラバーバンドを表示する
                    logY = GetLogicalY(point.Y);
                    OwnerCtrl.RubberBand(logY, logY, false);
                }
                else if (result.Item != null)
                {
                    ////////////////////
                    // ドラッグマーカーの表示位置を調整する
                    OwnerCtrl.DragMarker(result.Item, result.InPosition);
                }
                else
                {
                    // Over empty space the drag marker is cleared.
                    OwnerCtrl.DragMarker();
                }

                ////////////////////
                // 描画更新
                OwnerCtrl.Invalidate();
            }

            /// <summary>
            /// Handles the DragLeave event.
            /// 
            /// DragLeaveイベントを処理します。
            /// </summary>
            /// <param name="e">An EventArgs that contains the event data.
            ///                 イベント データを格納している EventArgs</param>
            protected internal override void OnDragLeave(EventArgs e)
            {
                // Only the indicator used by the current mode is cleared. The rubber band is
                // cleared in file-drop-position mode, the drag marker otherwise.
                if (OwnerCtrl.DecideFileDropPosition)
                {
                    ////////////////////
                    // ラバーバンドを無効にする
                    OwnerCtrl.RubberBand();
                }
                else
                {
                    ////////////////////
                    // ドラッグマーカーを無効にする
                    OwnerCtrl.DragMarker();
                }

                ////////////////////
                // 描画更新
                OwnerCtrl.Invalidate();
            }

            /// <summary>
            /// Handles the DragDrop event.
            /// 
            /// DragDropイベントを処理します。
            /// </summary>
            /// <param name="e">A DragEventArgs that contains the event data.
            ///                 イベント データを格納している DragEventArgs</param>
            protected internal override void OnDragDrop(DragEventArgs e)
            {
                string[] fileNames;
                ListCollisionResult result = null;

                ////////////////////
                // クライアント座標に変換する
                Point point = OwnerCtrl.PointToClient(new Point(e.X, e.Y));

                ////////////////////
                // ドラッグ位置への自動スクロールを開始する
                OwnerCtrl.DragScroll(point.X, point.Y);

                result = OwnerCtrl.CollisionForDrag(point.X, point.Y);

                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    ////////////////////
                    // ファイル名をアルファベット順に並べる
                    fileNames = (string[])e.Data.GetData(DataFormats.FileDrop);
                    // Names are ordered with the default string comparer, which is
                    // culture-sensitive. Drop order therefore does not depend on the order the
                    // shell supplied.
                    Array.Sort<string>(fileNames);

                    // In file-drop-position mode only the target item is passed, and no upper,
                    // lower or center position. The list gets the files only here, with the row
                    // under the pointer: ListCtrlCore does not override DropFiles, so the drop that
                    // OperatableControl hands on without a target does not reach the list again.
                    if (OwnerCtrl.DecideFileDropPosition)
                    {
                        OwnerCtrl.OwnerCtrl.DropFiles(fileNames, result.Item);
                    }
                    else
                    {
                        OwnerCtrl.DropFiles(fileNames, result.Item, ToDropPosition(result.InPosition));
                    }
                }
                else
                {
                    ////////////////////
                    // 一般ドロップデータ受け入れ
                    OwnerCtrl.ExecuteDragDrop(result.Item, ToDropPosition(result.InPosition));
                }

                ////////////////////
                // ラバーバンドを消去する
                OwnerCtrl.RubberBand();

                ////////////////////
                // ドラッグマーカーを消去する
                OwnerCtrl.DragMarker();

                ////////////////////
                // 描画更新
                OwnerCtrl.Invalidate();
            }

            /// <summary>
            /// Converts the ListItemInPosition to the DropPosition.
            /// 
            /// ListItemInPositionをDropPositionへ変換する。
            /// 
            /// </summary>
            /// <param name="position">The ListItemInPosition which will be converted.
            ///                        変換するListItemInPosition</param>
            /// <returns>The DropPosition enum.
            ///          変換後のDropPosition列挙子</returns>
            protected DropPosition ToDropPosition(ListItemInPosition position)
            {
                switch (position)
                {
                // Upper, Lower and Center map one to one. Any other value becomes
                // DropPosition.None.
                case ListItemInPosition.Upper: return DropPosition.Upper;
                case ListItemInPosition.Lower: return DropPosition.Lower;
                case ListItemInPosition.Center: return DropPosition.Center;
                default: break;
                }

                return DropPosition.None;
            }
        }
        #endregion
    }
}
