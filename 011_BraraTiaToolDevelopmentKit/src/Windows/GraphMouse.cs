/*
 * Tracks pointer state for one UI element by attaching to its MouseMove, MouseDown, MouseUp and
 * MouseWheel in the constructor. A press of any button starts a drag: it records the start point,
 * captures the mouse and raises MouseDragBeginEvent. Moves while dragging feed GraphMouseDrag, and
 * release ends the drag by releasing capture, raising MouseDragEndEvent and clearing the drag
 * points. Button states, position and wheel delta are refreshed from each event's args, so readers
 * see the values from the last handled event.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    /// <summary>
    /// グラフのマウス情報を保持するクラスです。
    /// </summary>
    internal sealed class GraphMouse : IDisposable
    {
        #region Public Events

        /// <summary>
        /// Both events are raised with this GraphMouse as sender and the original button args.
        /// </summary>
        public event MouseButtonEventHandler MouseDragBeginEvent;
        public event MouseButtonEventHandler MouseDragEndEvent;

        #endregion

        #region Public Member

        /// <summary>
        /// <see cref="GraphMouse"/> クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="target">UIelement</param>
        public GraphMouse(UIElement target)
        {
            this.targetUIElement = target;

            // Handlers are attached immediately; Dispose removes them.
            this.RegisterCaptureMouse();
        }

        /// <summary>
        /// マウスのドラッグの状態を保持するクラスを取得します。
        /// </summary>
        public GraphMouseDrag Drag
        {
            get
            {
                return this.drag;
            }
        }

        /// <summary>
        /// マウスのボタンの状態を保持するクラスを取得します。
        /// </summary>
        public GraphMouseButton Button
        {
            get
            {
                return this.button;
            }
        }

        /// <summary>
        /// WheelDelta
        /// </summary>
        public int WheelDelta
        {
            // Holds the last wheel Delta until the next move or button down resets it to 0; the
            // public setter lets a consumer clear it after handling.
            get
            {
                return this.wheelDelta;
            }

            set
            {
                this.wheelDelta = value;
            }
        }

        /// <summary>
        /// Position
        /// </summary>
        public GraphVector2 Position
        {
            get
            {
                return this.position;
            }
        }

        /// <summary>
        /// ホイール操作中確認
        /// </summary>
        /// <returns></returns>
        public bool IsWheeling()
        {
            // True from a wheel event until the next move or button down clears the delta, for
            // example 120 after one notch, then 0 after any mouse move.
            return (this.wheelDelta != 0);
        }

        /// <summary>
        /// リソースを破棄する。
        /// </summary>
        public void Dispose()
        {
            this.InternalDispose();
        }

        /// <summary>
        /// ドラッグ中か。
        /// </summary>
        /// <returns></returns>
        public bool IsDragging()
        {
            // Set by any button press and cleared by any button release, so pressing a second
            // button during a drag and releasing one of them ends the drag.
            return this.isDragging;
        }

        /// <summary>
        /// 扱っているクラスの情報を表示する。
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("Mouse(");
            // Produces text such as Mouse(IsDragging[True] CurrentPoint[x,y]), using the drag's
            // current point rather than Position.
            sb.AppendFormat("IsDragging[{0}]", this.IsDragging());
            sb.AppendFormat(" CurrentPoint[{0}]", this.drag.CurrentPoint);
            sb.Append(")");

            return sb.ToString();
        }

        #endregion

        #region Private Memeber

        /// <summary>
        /// マウスの移動開始処理
        /// </summary>
        private void RegisterCaptureMouse()
        {
            this.targetUIElement.MouseMove += this.MouseMoveAction;
            this.targetUIElement.MouseDown += this.DragBeginAction;
            this.targetUIElement.MouseUp += this.DragEndAction;
            this.targetUIElement.MouseWheel += this.MouseWheelAction;
        }

        /// <summary>
        /// 内部用のリソースを破棄する。
        /// </summary>
        private void InternalDispose()
        {
            this.targetUIElement.MouseMove -= this.MouseMoveAction;
            this.targetUIElement.MouseDown -= this.DragBeginAction;
            this.targetUIElement.MouseUp -= this.DragEndAction;
            this.targetUIElement.MouseWheel -= this.MouseWheelAction;
        }

        #region MouseAction

        private void MouseMoveAction(object sender, MouseEventArgs e)
        {
            // The drag update runs before the position update, so during the drag callbacks the
            // drag points and Position stay consistent with this move.
            if (this.IsDragging())
            {
                this.DragAction(sender, e);
            }

            this.UpdateMouseMove(e);

            this.UpdateInformation();
        }

        /// <summary>
        /// マウスドラッグ時の挙動定義
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">MouseEventArgs</param>
        void DragAction(object sender, MouseEventArgs e)
        {
            // Positions are taken relative to the target element, and with capture active they can
            // be negative or beyond its size when the pointer leaves it.
            this.drag.Drag(e.GetPosition(this.targetUIElement));
        }

        /// <summary>
        /// マウスドラッグ開始の挙動定義
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">MouseButtonEventArgs</param>
        private void DragBeginAction(object sender, MouseButtonEventArgs e)
        {
            // The flag is set before the begin event is raised, so subscribers already see
            // IsDragging() as true.
            this.isDragging = true;

            this.RaiseDragBeginEvent(sender, e);

            // Button states are taken from the down args after the event is raised, so begin
            // subscribers still see the previous Button values.
            this.UpdateMouseDown(e);

            this.UpdateInformation();
        }

        /// <summary>
        /// マウスドラッグ終了の挙動定義
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">MouseButtonEventArgs</param>
        private void DragEndAction(object sender, MouseButtonEventArgs e)
        {
            // Cleared first, then button states updated, then the end event raised; end
            // subscribers therefore see the post-release buttons and the final drag points, which
            // are zeroed only afterward.
            this.isDragging = false;

            this.UpdateMouseDown(e);

            this.RaiseDragEndEvent(sender, e);
        }

        /// <summary>
        /// ドラッグを開始してドラッグ開始イベントを発行します。
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">MouseButtonEventArgs</param>
        private void RaiseDragBeginEvent(object sender, MouseButtonEventArgs e)
        {
            // Start sets start, relay and current to the same point, so all sizes and rectangles
            // are zero until the first move.
            this.drag.Start(e.GetPosition(this.targetUIElement));

            // Capturing keeps MouseMove and MouseUp routed to this element while the pointer is
            // outside it, so a release outside still ends the drag.
            this.targetUIElement.CaptureMouse();

            if (this.MouseDragBeginEvent != null)
            {
                this.MouseDragBeginEvent(this, e);
            }
        }

        /// <summary>
        /// ドラッグ終了イベントを発行してドラッグ情報をクリアします。
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">MouseButtonEventArgs</param>
        private void RaiseDragEndEvent(object sender, MouseButtonEventArgs e)
        {
            this.targetUIElement.ReleaseMouseCapture();

            if (this.MouseDragEndEvent != null)
            {
                this.MouseDragEndEvent(this, e);
            }

            // Clearing after the event means subscribers can still read the final Rectangle and
            // Size in their handler.
            this.drag.Clear();
        }

        /// <summary>
        /// マウスホイール操作時の挙動定義
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">MouseWheelEventArgs</param>
        private void MouseWheelAction(object sender, MouseWheelEventArgs e)
        {
            // Only the delta changes; button states and position keep their last values.
            this.UpdateMouseWheel(e);
        }

        #endregion

        #region UpdateMouse

        /// <summary>
        /// 受け取った情報をもとに参照しているプロパティを書き換える。
        /// </summary>
        /// <param name="args"><c>MouseButtonEventArgs</c> for data.</param>
        private void UpdateMouseDown(MouseButtonEventArgs args)
        {
            this.button.Set(args);
            // A button press resets any pending wheel delta, so IsWheeling() turns false.
            this.ClearWheelDelta();

            this.UpdateInformation();
        }

        /// <summary>
        /// 受け取った情報をもとに参照しているプロパティを書き換える。
        /// </summary>
        /// <param name="args"><c>MouseEventArgs</c> for data.</param>
        private void UpdateMouseMove(MouseEventArgs args)
        {
            this.button.Set(args);
            this.ClearWheelDelta();
            // Position is updated on every move, dragging or not, and is not touched by button or
            // wheel events.
            this.position.Set(args.GetPosition(this.targetUIElement));

            this.UpdateInformation();
        }

        /// <summary>
        /// 受け取った情報をもとに参照しているプロパティを書き換える。
        /// </summary>
        /// <param name="args"><c>MouseWheelEventArgs</c> for data.</param>
        private void UpdateMouseWheel(MouseWheelEventArgs args)
        {
            this.wheelDelta = args.Delta;

            this.UpdateInformation();
        }

        #endregion

        #region HelperMethod

        /// <summary>
        /// ホイールイベント処理のクリア
        /// </summary>
        private void ClearWheelDelta()
        {
            this.wheelDelta = 0;
        }

        /// <summary>
        /// マウスの情報が更新されたことを通知します。
        /// </summary>
        private void UpdateInformation()
        {
        }

        #endregion

        #endregion

        #region Fields

        /// <summary>
        /// UI要素
        /// </summary>
        private readonly UIElement targetUIElement;

        /// <summary>
        /// マウスのボタンの押下状況
        /// </summary>
        private readonly GraphMouseButton button = new GraphMouseButton();

        /// <summary>
        /// ドラッグの状況
        /// </summary>
        private readonly GraphMouseDrag drag = new GraphMouseDrag();

        /// <summary>
        /// ホイールの状況
        /// </summary>
        private int wheelDelta;

        /// <summary>
        /// ドラッグ中か
        /// </summary>
        private bool isDragging;

        /// <summary>
        /// 座標
        /// </summary>
        private readonly GraphVector2 position = new GraphVector2();

        #endregion
    }
}
