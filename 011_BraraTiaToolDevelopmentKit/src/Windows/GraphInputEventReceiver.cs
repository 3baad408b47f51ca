/*
 * Relays input events from one FrameworkElement to subscribers. RegisterEvent attaches handlers
 * for mouse move, down, up and wheel, key down and up, and size change, and Dispose detaches them.
 * Each handler first raises its specific typed event with the original sender and args, then
 * raises a coarse MouseEvent or KeyEvent with null sender and args. The coarse events let a
 * listener react to any input without inspecting it. The drag handlers are not attached to the
 * element here and must be driven by a subclass. Handlers are virtual so derived classes can
 * intercept each step.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    /// <summary>
    /// グラフのインプット イベントを受け付けるクラスです。
    /// </summary>
    internal class GraphInputEventReceiver : IDisposable
    {
        #region Dispose Pattern

        /// <summary>
        /// リソースを破棄しているかどうかを取得します。
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// リソースを破棄します。
        /// </summary>
        public virtual void Dispose()
        {
            // 既に呼ばれている場合は終了します。
            if (this.isDisposed)
            {
                // The flag makes a second Dispose a no-op, so handlers are detached at most once
                // through this path.
                return;
            }

            // 破棄しているかどうかを更新します。
            this.isDisposed = true;

            // マネージリソースを破棄する
            this.InternalDispose();
        }

        #endregion

        #region Public Event

        /// <summary>
        /// マウス操作の発生を設定確認するデリゲート型の宣言
        /// </summary>
        public event EventHandler MouseEvent;

        /// <summary>
        /// キー入力の発生を設定確認するデリゲート型の宣言
        /// </summary>
        public event EventHandler KeyEvent;

        /// <summary>
        /// Raised only through the OnMouseDrag* methods, which nothing in this class wires to the
        /// element.
        /// </summary>
        public event MouseButtonEventHandler MouseDragBeginEvent;
        public event MouseButtonEventHandler MouseDragEndEvent;
        public event MouseEventHandler MouseDraggingEvent;

        /// <summary>
        /// Raised from the element's own MouseDown, MouseUp and MouseMove, passing the element's
        /// sender and args unchanged.
        /// </summary>
        public event MouseButtonEventHandler MouseDownEvent;
        public event MouseButtonEventHandler MouseUpEvent;
        public event MouseEventHandler MouseMoveEvent;

        /// <summary>
        /// KeyDownEvent fires for every key press including auto-repeats, while the coarse KeyEvent
        /// skips repeats (see OnKeyDown).
        /// </summary>
        public event KeyEventHandler KeyDownEvent;
        public event KeyEventHandler KeyUpEvent;

        public event MouseWheelEventHandler MouseWheelEvent;

        /// <summary>
        /// Size changes are forwarded here and also notify MouseEvent, not KeyEvent.
        /// </summary>
        public event SizeChangedEventHandler SizeChangedEvent;

        #endregion

        #region Public Member

        /// <summary>
        /// <see cref="GraphInputEventReceiver"/> クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="target"></param>
        public GraphInputEventReceiver(FrameworkElement target)
        {
            // The element is stored only; nothing is attached until RegisterEvent is called, and
            // calling RegisterEvent twice attaches every handler twice.
            this.UIElement = target;
        }

        /// <summary>
        /// イベントの登録を実行するメソッド
        /// </summary>
        public void RegisterEvent()
        {
            // Each handler is added once per call; InternalDispose removes the same seven
            // handlers.
            this.UIElement.MouseMove += this.OnMouseMove;
            this.UIElement.MouseDown += this.OnMouseDown;
            this.UIElement.MouseUp += this.OnMouseUp;
            this.UIElement.MouseWheel += this.OnMouseWheel;
            this.UIElement.KeyDown += this.OnKeyDown;
            this.UIElement.KeyUp += this.OnKeyUp;
            this.UIElement.SizeChanged += this.OnSizeChanged;
        }

        /// <summary>
        /// マウスホイール操作時のイベント
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">MouseWheelEventArgs</param>
        protected virtual void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (this.MouseWheelEvent != null)
            {
                this.MouseWheelEvent(sender, e);
            }

            this.NotifyMouseEventChanged();
        }

        /// <summary>
        /// キー操作が離されたときのイベント
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">KeyEventArgs</param>
        protected virtual void OnKeyUp(object sender, KeyEventArgs e)
        {
            if (this.KeyUpEvent != null)
            {
                this.KeyUpEvent(sender, e);
            }

            this.NotifyKeyEventChanged();
        }

        /// <summary>
        /// キー操作時のイベント
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">KeyEventArgs</param>
        protected virtual void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (this.KeyDownEvent != null)
            {
                this.KeyDownEvent(sender, e);
            }

            // Holding a key produces repeated KeyDown events. Filtering them here sends KeyEvent
            // once per physical press, while KeyDownEvent subscribers still see each repeat.
            if (e.IsRepeat == false)
            {
                this.NotifyKeyEventChanged();
            }
        }

        /// <summary>
        /// マウスドラッグの開始
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">MouseEventArgs</param>
        protected virtual void OnMouseDragBegin(object sender, MouseButtonEventArgs e)
        {
            // The sender here is whatever the caller passes; when driven by GraphMouse it is the
            // GraphMouse instance, not the UI element.
            if (this.MouseDragBeginEvent != null)
            {
                this.MouseDragBeginEvent(sender, e);
            }

            this.NotifyMouseEventChanged();
        }

        /// <summary>
        /// マウスドラッグの終了
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">MouseEventArgs</param>
        protected virtual void OnMouseDragEnd(object sender, MouseButtonEventArgs e)
        {
            if (this.MouseDragEndEvent != null)
            {
                this.MouseDragEndEvent(sender, e);
            }

            this.NotifyMouseEventChanged();
        }

        /// <summary>
        /// マウスドラッグ
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">MouseEventArgs</param>
        protected virtual void OnMouseDragging(object sender, MouseEventArgs e)
        {
            if (this.MouseDraggingEvent != null)
            {
                this.MouseDraggingEvent(sender, e);
            }

            this.NotifyMouseEventChanged();
        }

        /// <summary>
        /// マウスが押されたとき
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">MouseButtonEventArgs</param>
        protected virtual void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (this.MouseDownEvent != null)
            {
                this.MouseDownEvent(sender, e);
            }

            this.NotifyMouseEventChanged();
        }

        /// <summary>
        /// マウスが移動したとき
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">MouseEventArgs</param>
        protected virtual void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (this.MouseMoveEvent != null)
            {
                this.MouseMoveEvent(sender, e);
            }

            this.NotifyMouseEventChanged();
        }

        /// <summary>
        /// マウスが離されたとき
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">MouseButtonEventArgs</param>
        protected virtual void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (this.MouseUpEvent != null)
            {
                this.MouseUpEvent(sender, e);
            }

            this.NotifyMouseEventChanged();
        }

        /// <summary>
        /// サイズが変更されたとき
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">SizeChangedEventArgs</param>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this.SizeChangedEvent != null)
            {
                this.SizeChangedEvent(sender, e);
            }

            // A resize counts as a mouse-side change, so MouseEvent listeners redraw or recompute
            // on resize as well.
            this.NotifyMouseEventChanged();
        }

        /// <summary>
        /// マウスイベントの変更を通知します。
        /// </summary>
        private void NotifyMouseEventChanged()
        {
            if (this.MouseEvent != null)
            {
                // Listeners get null for both sender and args; they must read state elsewhere,
                // such as from GraphMouse, rather than from these arguments.
                this.MouseEvent(null, null);
            }
        }

        /// <summary>
        /// キーイベント変更を通知します。
        /// </summary>
        private void NotifyKeyEventChanged()
        {
            if (this.KeyEvent != null)
            {
                this.KeyEvent(null, null);
            }
        }

        #endregion

        #region Protected Member

        /// <summary>
        /// マウスなどのイベント検知対象の <see cref="FrameworkElement"/> の値を設定 or 取得します。
        /// </summary>
        protected FrameworkElement UIElement { get; set; }

        #endregion

        #region Private Member

        /// <summary>
        /// 内部用のリソースを破棄します。
        /// </summary>
        private void InternalDispose()
        {
            // イベント登録を解除する
            this.UIElement.MouseMove -= this.OnMouseMove;
            // Removing a handler that was never added is a no-op in C#, so disposing without a
            // prior RegisterEvent does not fail.
            this.UIElement.MouseDown -= this.OnMouseDown;
            this.UIElement.MouseUp -= this.OnMouseUp;
            this.UIElement.MouseWheel -= this.OnMouseWheel;
            this.UIElement.KeyDown -= this.OnKeyDown;
            this.UIElement.KeyUp -= this.OnKeyUp;
            this.UIElement.SizeChanged -= this.OnSizeChanged;
        }

        #endregion
    }
}
