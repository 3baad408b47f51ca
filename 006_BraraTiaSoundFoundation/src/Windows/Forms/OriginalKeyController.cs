/*
 * Provides a horizontal strip control that holds one original key position among graduations from
 * Min to Max. It draws the key as a raised button and lets the user move it with the mouse. The
 * controller owns the key value and rebuilds an OriginalKeyInfo snapshot from it; the drawer reads
 * that snapshot to paint the key and any pending drag-target marker. The controller keeps one of
 * two operator objects as its current operator. The exchange operator handles clicks and hover,
 * and hands over to the move-key operator once a press turns into a drag. Both operators commit a
 * move by updating the key, raising KeyChanged, clearing the marker and rebuilding the snapshot,
 * in that order.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    // OriginalKeyInfo (OriginalKeyController 内部情報)
    public class OriginalKeyInfo
    {
        /// <summary>
        /// Logical graduation index of the key; the constructor's -1 means no key has been assigned
        /// yet.
        /// </summary>
        private int _keyPosition;         // 原音キーの位置
        /// <summary>
        /// Created in the constructor, so drawing and drag code can use it without a null check;
        /// the controller replaces the whole info object rather than resetting this marker.
        /// </summary>
        private OriginalKeyDragMarkerInfo _dragMarkerInfo;  // ドラッグ中の移動先マーカー情報

        public int KeyPosition
        {
            get { return _keyPosition; }
            set { _keyPosition = value; }
        }

        public OriginalKeyDragMarkerInfo DragMarkerInfo
        {
            get { return _dragMarkerInfo; }
            set { _dragMarkerInfo = value; }
        }

        public OriginalKeyInfo()
        {
            this.KeyPosition = -1;
            this.DragMarkerInfo = new OriginalKeyDragMarkerInfo();
        }
    }

    // OriginalKeyDragMarkerInfo (ドラッグ中の原音キー移動先マーカー情報)
    public class OriginalKeyDragMarkerInfo
    {
        /// <summary>
        /// None means no target is shown; Key means Position holds the logical graduation the key
        /// would move to.
        /// </summary>
        public enum MarkerType
        {
            None,
            Key
        }

        /// <summary>
        /// Starts as None, the enum's default value, so a new marker stays hidden until Key is
        /// called.
        /// </summary>
        MarkerType _type;
        int _position;

        /// <summary>
        /// Hides the marker; Position is reset to 0, which is not a target while the type is None.
        /// </summary>
        public void None()
        {
            _type = MarkerType.None;
            _position = 0;
        }

        public void Key(int position)
        {
            _type = MarkerType.Key;
            _position = position;
        }

        public bool IsMarkerKey()
        {
            if(_type != MarkerType.Key) {
                return false;
            }
            return true;
        }

        public int Position
        {
            get { return _position; }
        }
    }

    // OriginalKeyDrawer (OriginalKey 描画オブジェクトクラス)
    public class OriginalKeyDrawer : OperatableControllerDrawer
    {
        /// <summary>
        /// Expects information to be an OriginalKeyInfo or null. The key is painted as a raised
        /// button at its graduation. While a drag marker is set, a pushed button is painted at the
        /// target graduation, and a gray frame is drawn last.
        /// </summary>
        protected internal override void Draw(
            System.Drawing.Graphics gc,
            System.Drawing.Rectangle clientRectangle,
            object information,
            bool enabled)
        {
            OriginalKeyInfo info = null;
            int keyPosition = -1;

            int x = clientRectangle.X;
            int width = clientRectangle.Width;
            int y = clientRectangle.Y;
            int height = clientRectangle.Height;

            // A null snapshot is what the controller holds while its key is negative; returning
            // here skips the frame too, so the strip stays blank.
            if ((info = (OriginalKeyInfo)information) != null)
            {
                keyPosition = info.KeyPosition;
                Rectangle dstRect = GetKeyRectangleFromClientRectangle(clientRectangle, keyPosition);

                ControlPaint.DrawButton(gc, dstRect, ButtonState.Normal);

                // The marker is drawn after the key, so when both fall on the same graduation the
                // pushed look is what shows.
                if (info.DragMarkerInfo.IsMarkerKey())
                {
                    int dragMarkerPosition = info.DragMarkerInfo.Position;
                    dstRect = GetKeyRectangleFromClientRectangle(clientRectangle, dragMarkerPosition);

                    ControlPaint.DrawButton(gc, dstRect, ButtonState.Pushed);
                }
            }
            else
            {
                return;
            }

            // Width and height are reduced by one because DrawRectangle covers one pixel more than
            // the given size, keeping the frame inside the client area.
            gc.DrawRectangle(Pens.Gray, x, y, width - 1, height - 1);
        }

        protected OriginalKeyController OwnerController
        {
            get { return (OriginalKeyController)base.OwnerController; }
        }

        /// <summary>
        /// The left edge comes from summing the widths of all earlier graduations. It is relative
        /// to logical position 0 and ignores the rectangle's X and the scroll position; only the
        /// top and height come from the rectangle. Example with no width table: position 5 gives x
        /// = 40 and width 8.
        /// </summary>
        private Rectangle GetKeyRectangleFromClientRectangle(Rectangle clientRectangle, int position)
        {
            int width;
            int height = clientRectangle.Height;

            int x = OwnerController.LogicalToClientPosition(position);
            width = OwnerController.GetGraduationWidth(position);

            return new Rectangle(x, clientRectangle.Top, width, height - 1);
        }
    }

    // OriginalKeyController (OriginalKey 編集物依存コントローラ)
    public class OriginalKeyController : OperatableController
    {
        /// <summary>
        /// Common base for both operators, giving them typed access to the owning controller.
        /// </summary>
        public class MouseOperator : OperatableControllerOperator
        {
            protected OriginalKeyController OwnerController
            {
                get { return (OriginalKeyController)OperatableController; }
            }

            public MouseOperator(OperatableController controller)
                : base(controller)
            {
            }
        }

        // ExchangeMouseOperator (原音キー入れ替え用 MouseOperator)
        public class ExchangeMouseOperator : MouseOperator
        {
            /// <summary>
            /// Set on a left press on the strip while the key is movable; lets OnMouseMove turn the
            /// press into a drag.
            /// </summary>
            private bool _isLeftButtonDown = false;
            /// <summary>
            /// Set only when the press landed away from the key; on release it makes a plain click
            /// jump the key to the release point.
            /// </summary>
            private bool _isLeftButtonDownAndChangeFocus = false;
            /// <summary>
            /// Client point of the left press, used for the drag threshold and handed to the
            /// move-key operator as its starting point.
            /// </summary>
            private Point _leftButtonDownPoint = new Point(-1, -1);

            public ExchangeMouseOperator(OperatableController controller)
                : base(controller)
            {
            }

            /// <summary>
            /// Left presses go to the hit test below; right presses only return true and middle
            /// presses are ignored.
            /// </summary>
            protected internal override bool OnMouseDown(System.Windows.Forms.MouseEventArgs e)
            {
                MouseButtons mb = e.Button;

                if (mb == MouseButtons.Left)
                {
                    return MouseLeftButtonDownOperation(e);
                }
                else if (mb == MouseButtons.Right)
                {
                    return MouseRightButtonDownOperation(e);
                }
                else if (mb == MouseButtons.Middle)
                {
                }

                return true;
            }

            protected internal override bool OnMouseUp(System.Windows.Forms.MouseEventArgs e)
            {
                // The key goes to the graduation under the release point, which can differ from
                // the marker placed on press if the pointer moved less than the drag threshold.
                // MoveKey runs before the event so handlers see the new key. RefreshInnerData runs
                // last so drawing and later hit tests use it.
                if (_isLeftButtonDownAndChangeFocus)
                {
                    int position = OwnerController.ClientToLogicalPosition(e.X);
                    OwnerController.MoveKey(position);
                    OwnerController.ExecuteEventKeyChanged();
                    Cursor.Current = Cursors.Arrow;
                    OwnerController.DragMarkerNone();
                    OwnerController.RefreshInnerData();
                }
                // Flags are cleared on every release, including releases of other buttons.
                _isLeftButtonDown = false;
                _isLeftButtonDownAndChangeFocus = false;
                return true;
            }

            protected internal override bool OnMouseMove(System.Windows.Forms.MouseEventArgs e)
            {
                Size dragSize = SystemInformation.DragSize;

                if (_isLeftButtonDown)
                {
                    // Example: with a 4x4 drag size and a press at (20, 10), a move to (25, 10)
                    // switches to the move-key operator, while (24, 13) does not.
                    if (Math.Abs(e.X - _leftButtonDownPoint.X) > dragSize.Width
                     || Math.Abs(e.Y - _leftButtonDownPoint.Y) > dragSize.Height)
                    {
                        // Passes the press point, not the current point, so the marker first
                        // appears where the press happened; later moves are handled by the new
                        // operator.
                        OwnerController.ChangeOperatorToMoveKey(_leftButtonDownPoint);
                    }
                }
                else
                {
                    // Hover feedback only: the hit test compares graduations along X, so any
                    // pointer over the key's column shows the horizontal resize cursor.
                    CollisionResult colResult = OwnerController.Collision(e.X, e.Y);
                    CollisionResult.HitType hitType = colResult.Type;

                    switch (hitType)
                    {
                        case CollisionResult.HitType.None:
                            break;
                        case CollisionResult.HitType.Key:
                            Cursor.Current = Cursors.Arrow;
                            Cursor.Current = Cursors.SizeWE;
                            break;
                    }
                }
                return true;
            }

            /// <summary>
            /// Clears both flags whenever the controller switches back to this operator. Otherwise
            /// the press that started a drag would still count as held, and the next move would
            /// start dragging again. The begin point is not read.
            /// </summary>
            protected internal override void Initialize(Point beginPoint)
            {
                _isLeftButtonDown = false;
                _isLeftButtonDownAndChangeFocus = false;
            }

            /// <summary>
            /// Does nothing unless CanMoveKey holds. A press away from the key shows the marker at
            /// once and arms both click-to-move and dragging. A press on the key arms only
            /// dragging, so releasing it without moving leaves the key in place.
            /// </summary>
            protected bool MouseLeftButtonDownOperation(System.Windows.Forms.MouseEventArgs e)
            {
                // コントローラ機能有効チェック
                if (OwnerController.CanMoveKey)
                {
                    CollisionResult colResult = OwnerController.Collision(e.X, e.Y);
                    CollisionResult.HitType type = colResult.Type;

                    switch (type)
                    {
                        case CollisionResult.HitType.None:
                            // Example with no width table and scroll value 0: a press at x = 37
                            // gives 37 / 8 = graduation 4, where the marker appears.
                            int position = OwnerController.ClientToLogicalPosition(e.X);
                            Cursor.Current = Cursors.SizeWE;
                            OwnerController.DragMarker(position);
                            // DragMarker only changes data, so a repaint is requested here to show
                            // the marker.
                            OwnerController.Invalidate();
                            _isLeftButtonDownAndChangeFocus = true;
                            _isLeftButtonDown = true;
                            _leftButtonDownPoint.X = e.X;
                            _leftButtonDownPoint.Y = e.Y;
                            break;
                        case CollisionResult.HitType.Key:
                            _isLeftButtonDown = true;
                            _leftButtonDownPoint.X = e.X;
                            _leftButtonDownPoint.Y = e.Y;
                            break;
                    }
                }
                return true;
            }

            protected bool MouseRightButtonDownOperation(System.Windows.Forms.MouseEventArgs e)
            {
                return true;
            }
        }

        // MoveKeyMouseOperator (原音キー移動用 MouseOperator)
        public class MoveKeyMouseOperator : MouseOperator
        {
            public MoveKeyMouseOperator(OperatableController controller)
                : base(controller)
            {
            }

            /// <summary>
            /// Shows the marker at the press point handed over by the exchange operator.
            /// </summary>
            protected internal override void Initialize(Point beginPoint)
            {
                UpdateDragMarker(beginPoint.X);
            }

            /// <summary>
            /// Escape cancels the drag: the marker is cleared and control returns to the exchange
            /// operator without changing the key or raising KeyChanged.
            /// </summary>
            protected internal override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Escape)
                {
                    Cursor.Current = Cursors.Arrow;
                    OwnerController.DragMarkerNone();
                    OwnerController.Invalidate();
                    // The exchange operator's Initialize does not read this point.
                    OwnerController.ChangeOperatorToExchange(new Point(-1, -1));
                }
            }

            /// <summary>
            /// Commits the drag to the graduation under the release point, in the same order as a
            /// click-to-move, then switches back so the next press starts fresh.
            /// </summary>
            protected internal override bool OnMouseUp(System.Windows.Forms.MouseEventArgs e)
            {
                int position = OwnerController.ClientToLogicalPosition(e.X);
                OwnerController.MoveKey(position);
                OwnerController.ExecuteEventKeyChanged();
                OwnerController.DragMarkerNone();
                OwnerController.RefreshInnerData();
                OwnerController.ChangeOperatorToExchange(new Point(e.X, e.Y));
                return true;
            }

            protected internal override bool OnMouseMove(System.Windows.Forms.MouseEventArgs e)
            {
                UpdateDragMarker(e.X);
                return true;
            }

            // 移動先マーカーを更新する
            private void UpdateDragMarker(int x)
            {
                // The pointer X becomes a graduation, clamped to Min..Max-1 only when a width
                // table is set; the repaint makes the pushed marker follow the pointer.
                int position = OwnerController.ClientToLogicalPosition(x);
                Cursor.Current = Cursors.SizeWE;
                OwnerController.DragMarker(position);
                OwnerController.Invalidate();
            }
        }

        // CollisionResult (原音キー当たり判定結果)
        public class CollisionResult
        {
            public enum HitType
            {
                None,
                Key
            }
            HitType _type;
            /// <summary>
            /// A result built while there is no key keeps the default None type and this -1
            /// position.
            /// </summary>
            int _position = -1;

            public void HitToNone(int position)
            {
                _type = HitType.None;
                _position = position;
            }

            public void HitToKey(int position)
            {
                _type = HitType.Key;
                _position = position;
            }

            public HitType Type
            {
                get { return _type; }
            }

            public int Position
            {
                get { return _position; }
            }
        }

        public delegate void KeyChangedEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Add and remove are synchronized on the controller instance; handlers are raised through
        /// ExecuteEventKeyChanged.
        /// </summary>
        public event KeyChangedEventHandler KeyChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _keyChanged += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _keyChanged -= value;
            }
        }

        /// <summary>
        /// Snapshot rebuilt from _originalKey by RefreshInnerData and null while the key is
        /// negative; drawing, hit testing and the drag marker all go through it.
        /// </summary>
        OriginalKeyInfo _originalKeyInfo;
        /// <summary>
        /// Any negative value disables moving, drawing and hit testing.
        /// </summary>
        int _originalKey = -1;
        /// <summary>
        /// Optional pixel widths indexed by logical graduation; positions past its end use
        /// _defaultGraduationWidth, and null means every graduation uses it.
        /// </summary>
        int[] _graduationWidth;
        int _defaultGraduationWidth = 8;
        OriginalKeyDrawer _drawer = new OriginalKeyDrawer();
        ExchangeMouseOperator _exchangeMouseOperator;
        MoveKeyMouseOperator _moveKeyMouseOperator;
        /// <summary>
        /// Set by PreserveDragRegion; -1 until it is called.
        /// </summary>
        long _dragDifferenceId = -1;
        int _dragDifferencePosition = -1;
        KeyChangedEventHandler _keyChanged;
        System.ComponentModel.Container components = null;

        /// <summary>
        /// InitializeComponent runs first to lay out the base class's scroll bars before they are
        /// hidden. Both operators are created once and reused, with the exchange operator current
        /// at start.
        /// </summary>
        public OriginalKeyController()
        {
            InitializeComponent();

            _exchangeMouseOperator = new ExchangeMouseOperator(this);
            _moveKeyMouseOperator = new MoveKeyMouseOperator(this);
            CurrentOperator = _exchangeMouseOperator;

            AllowDrop = true;

            // スクロールバー表示設定
            HorizontalScrollBar.Visible = false;
            VerticalScrollBar.Visible = false;

            // デフォルト描画オブジェクトを追加
            AddDrawer(DefaultDrawer);
        }

        public int OriginalKey
        {
            get { return _originalKey; }
            set
            {
                // Setting the key rebuilds the snapshot, which also drops any drag marker, and
                // repaints.
                _originalKey = value;
                RefreshInnerData();
                Invalidate();
            }
        }

        public virtual OperatableControllerDrawer DefaultDrawer
        {
            get { return _drawer; }
        }

        // 原音キーを移動できるかどうかを取得する
        public bool CanMoveKey
        {
            get { return (_originalKey >= 0) ? true : false; }
        }

        // 目盛りの幅の配列を設定する
        public void MapGraduationWidth(int[] array)
        {
            // Stores the array reference itself; no repaint is requested here.
            _graduationWidth = array;
        }

        // 目盛りの幅を取得する
        public int GetGraduationWidth(int position)
        {
            // Null table gives 8, an empty table gives 0, and a position past the end gives 8.
            // Example with widths {10, 12}: position 1 gives 12 and position 5 gives 8.
            if (_graduationWidth != null)
            {
                if (_graduationWidth.Length > 0)
                {
                    if (position < _graduationWidth.Length)
                    {
                        return _graduationWidth[position];
                    }
                    else
                    {
                        return _defaultGraduationWidth; // 配列の範囲外は既定値
                    }
                }
                else
                {
                    return 0; // 配列が空の場合
                }
            }
            else
            {
                return _defaultGraduationWidth;
            }
        }

        // 論理座標(スクロール可能座標)の最小値を取得する
        public int Min
        {
            get { return 0; }
        }

        // 論理座標(スクロール可能座標)の最大値を取得する
        public int Max
        {
            // Exclusive bound: ClientToLogicalPosition clamps into 0..127 when a width table is
            // set.
            get { return 128; }
        }

        // 現在表示している部分の左端(論理座標)を取得する
        public int LogicalPosition
        {
            // Left edge of the visible part, read from the hidden horizontal scroll bar.
            get { return HorizontalScrollBar.Value; }
        }

        // 論理座標をクライアント座標に変換する
        public int LogicalToClientPosition(int position)
        {
            // Sums the widths of graduations Min..position-1. Example with widths {10, 12}:
            // position 3 gives 10 + 12 + 8 = 30; without a table it is 3 * 8 = 24. The scroll
            // position is not subtracted, and in the table branch a position of 0 or less gives 0.
            int x = 0;

            if (_graduationWidth != null)
            {
                position -= Min;

                int i = 0;
                for (; i < position; i++)
                {
                    if (i < _graduationWidth.Length)
                    {
                        x += _graduationWidth[i];
                    }
                    else
                    {
                        x += _defaultGraduationWidth;
                    }
                }
                return x;
            }
            else
            {
                return position * _defaultGraduationWidth;
            }
        }

        // クライアント座標を論理座標に変換する
        public int ClientToLogicalPosition(int x)
        {
            // With a table, the counter starts at LogicalPosition and the running edge starts at
            // index 0's width; each time x reaches the edge, the counter advances and the next
            // width is added, and the result is clamped to Min..Max-1. Without a table it is a
            // division plus the scroll position, unclamped. Example with widths {10, 12, 9} and
            // scroll 0: x = 15 passes 10 but not 22, giving 1.
            int position = 0;
            int graduationWidth = 0;

            if (_graduationWidth != null)
            {
                // An empty table maps every x to 0.
                if (_graduationWidth.Length <= 0)
                {
                    return 0;
                }

                position = LogicalPosition;
                graduationWidth = _graduationWidth[0];

                // A negative x never enters the loop and yields LogicalPosition.
                while (x >= graduationWidth)
                {
                    position++;
                    if (position < _graduationWidth.Length)
                    {
                        graduationWidth += _graduationWidth[position];
                    }
                    else
                    {
                        graduationWidth += _defaultGraduationWidth;
                    }
                }

                position += Min;

                if (position < Min)
                {
                    position = Min;
                }
                if (position >= Max)
                {
                    position = (Max - 1);
                }
                return position;
            }
            else
            {
                return (x / _defaultGraduationWidth) + LogicalPosition;
            }
        }

        /// <summary>
        /// Creates a fresh info object every time, so any drag marker on the old one is discarded;
        /// this must follow MoveKey for drawing and hit tests to see the new key.
        /// </summary>
        public void RefreshInnerData()
        {
            OriginalKeyInfo info = null;

            if (_originalKey >= 0)
            {
                info = new OriginalKeyInfo();
                info.KeyPosition = _originalKey;
            }
            else
            {
                info = null;
            }

            _originalKeyInfo = info;
            Invalidate();
        }

        /// <summary>
        /// Changes the key only when one is set; the position is not range-checked and the snapshot
        /// is not rebuilt. Returns false when the key is negative.
        /// </summary>
        public bool MoveKey(int position)
        {
           if (_originalKey >= 0)
            {
                _originalKey = position;
                return true;
            }
            return false;
        }

        protected internal void ChangeOperatorToExchange(Point beginPoint)
        {
            // The operator is assigned before its Initialize is called with the given point.
            CurrentOperator = _exchangeMouseOperator;
            CurrentOperator.Initialize(beginPoint);
        }

        protected internal void ChangeOperatorToMoveKey(Point beginPoint)
        {
            CurrentOperator = _moveKeyMouseOperator;
            CurrentOperator.Initialize(beginPoint);
        }

        // 表示グラデュエーション数を取得する
        protected int GetVisibleGraduationCount(int position)
        {
            // Counts graduations from position until their widths cover the client width, so a
            // partly visible last one counts; without a table the integer division counts only
            // whole ones. Example for width 30 and 8-pixel graduations: the table branch gives 4
            // (8, 16, 24, 32), the other 30 / 8 = 3.
            int count = 0;
            int width = 0;

            if (_graduationWidth != null)
            {
                int x = 0;

                position -= Min;
                for (x = 0; x < ClientSize.Width; position++)
                {
                    if (position < _graduationWidth.Length)
                    {
                        width = _graduationWidth[position];
                    }
                    else
                    {
                        width = _defaultGraduationWidth; // 配列の範囲外は既定値
                    }
                    count++;
                    x += width;
                }
                return count;
            }
            else
            {
                width = _defaultGraduationWidth;
            }
            return ClientSize.Width / width;
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);

            Invalidate();
        }

        // 描画要求
        protected override object GetDrawData()
        {
            // Returns the current snapshot, which is null while the key is negative.
            return _originalKeyInfo;
        }

        /// <summary>
        /// Only X matters: the pointer's graduation is compared with the key's. With no snapshot
        /// the result stays None with position -1. Example with no table: key 4 and x = 35 give 35
        /// / 8 = 4, a hit on Key.
        /// </summary>
        protected virtual OriginalKeyController.CollisionResult Collision(int mx, int my)
        {
            CollisionResult colResult = null;
            int keyPosition = -1;
            int markerPosition = -1;

            colResult = new CollisionResult();

            if (_originalKeyInfo != null)
            {
                // マウス位置の論理座標と原音キーの位置を比較する
                keyPosition = _originalKeyInfo.KeyPosition;
                markerPosition = ClientToLogicalPosition(mx);

                if (keyPosition != markerPosition)
                {
                    colResult.HitToNone(markerPosition);
                }
                else
                {
                    // Key をヒットさせる
                    colResult.HitToKey(markerPosition);
                }
            }

            return colResult;
        }

        /// <summary>
        /// Records an id and the graduation under mx; my is ignored. Example: with 40 recorded,
        /// GetDragDifferenceLogicalPosition(43) returns 3.
        /// </summary>
        protected void PreserveDragRegion(long id, int mx, int my)
        {
            _dragDifferenceId = id;
            _dragDifferencePosition = ClientToLogicalPosition(mx);
        }

        protected int GetDragDifferenceLogicalPosition(int position)
        {
            return (position - _dragDifferencePosition);
        }

        protected void DragMarkerNone()
        {
            // Both marker helpers have no effect while there is no snapshot, and neither repaints.
            if (_originalKeyInfo != null)
            {
                _originalKeyInfo.DragMarkerInfo.None();
            }
        }

        protected void DragMarker(int position)
        {
            if (_originalKeyInfo != null)
            {
                _originalKeyInfo.DragMarkerInfo.Key(position);
            }
        }

        protected void ExecuteEventKeyChanged()
        {
            // Raised after an operator has changed the key; handlers read OriginalKey for the new
            // value.
            if (_keyChanged != null)
            {
                _keyChanged(this, new EventArgs());
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the container only on explicit disposal, then defers to the base.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

#region Component Designer generated code
        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // HorizontalScrollBar
            //
            this.HorizontalScrollBar.Location = new System.Drawing.Point(0, 77);
            this.HorizontalScrollBar.Name = "HorizontalScrollBar";
            this.HorizontalScrollBar.Size = new System.Drawing.Size(134, 16);
            //
            // VerticalScrollBar
            //
            this.VerticalScrollBar.Location = new System.Drawing.Point(134, 0);
            this.VerticalScrollBar.Name = "vScrollBar";
            this.VerticalScrollBar.Size = new System.Drawing.Size(16, 77);
            //
            // OriginalKeyController
            //
            this.Name = "OriginalKeyController";
            this.Size = new System.Drawing.Size(150, 93);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
