/*
 * Extends the event receiver with a GraphMouse that tracks pointer, button, wheel and drag state,
 * and a GraphKeyboard that queries live key state. The constructor builds the mouse first, which
 * attaches its own handlers to the target. It then routes the mouse's drag begin and end events
 * into OnMouseDragBegin and OnMouseDragEnd. Finally it calls RegisterEvent, so the receiver's
 * per-event and coarse notifications go out.
 */
using System.Windows;
using System.Windows.Input;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    /// <summary>
    /// グラフのインプットを管理するクラスです。
    /// </summary>
    internal class GraphInputManager : GraphInputEventReceiver
    {
        #region Dispose Pattern

        /// <summary>
        /// Detaches this class's drag subscriptions before the base detaches the element handlers.
        /// The drag unsubscribe runs on every call, even after the base flag is set, which is
        /// harmless because removing absent handlers is a no-op.
        /// </summary>
        public override void Dispose()
        {
            this.InternalDispose();
            // The owned GraphMouse is not disposed here, so its handlers on the target element
            // stay attached after this call.
            base.Dispose();
        }

        #endregion

        #region Public Member

        /// <summary>
        /// <see cref="GraphInputManager"/> クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="target"></param>
        public GraphInputManager(FrameworkElement target) : base(target)
        {
            // Created before RegisterEvent, so GraphMouse's handlers are attached to the target
            // element ahead of the receiver's own handlers.
            this.mouse = new GraphMouse(target);
            this.keyboard = new GraphKeyboard();

            // This is the only path by which the base's drag events fire: GraphMouse raises its
            // drag events, which reach OnMouseDragBegin and OnMouseDragEnd and then
            // MouseDragBeginEvent, MouseDragEndEvent and MouseEvent.
            this.InternalRegisterEvent();

            this.RegisterEvent();
        }

        /// <summary>
        /// マウスを取得します。
        /// </summary>
        public GraphMouse Mouse
        {
            get
            {
                return this.mouse;
            }
        }

        /// <summary>
        /// キーボードを取得します。
        /// </summary>
        public GraphKeyboard KeyBoard
        {
            get
            {
                return this.keyboard;
            }
        }

        /// <summary>
        /// The overrides below only forward to the base, so subscribers get the same sequence as in
        /// GraphInputEventReceiver. They are the place to insert manager-specific handling before
        /// or after base.
        /// </summary>
        protected override void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            base.OnMouseWheel(sender, e);
        }

        protected override void OnKeyUp(object sender, KeyEventArgs e)
        {
            base.OnKeyUp(sender, e);
        }

        protected override void OnKeyDown(object sender, KeyEventArgs e)
        {
            base.OnKeyDown(sender, e);
        }

        protected override void OnMouseDragBegin(object sender, MouseButtonEventArgs e)
        {
            base.OnMouseDragBegin(sender, e);
        }

        protected override void OnMouseDragEnd(object sender, MouseButtonEventArgs e)
        {
            base.OnMouseDragEnd(sender, e);
        }

        protected override void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            base.OnMouseDown(sender, e);
        }

        protected override void OnMouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);
        }

        protected override void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            base.OnMouseUp(sender, e);
        }

        #endregion

        #region Private Member

        /// <summary>
        /// イベントを登録
        /// </summary>
        private void InternalRegisterEvent()
        {
            // GraphMouse passes itself as the sender, so handlers of the forwarded drag events
            // receive the GraphMouse, not the element.
            this.mouse.MouseDragBeginEvent += this.OnMouseDragBegin;
            this.mouse.MouseDragEndEvent += this.OnMouseDragEnd;
        }

        /// <summary>
        /// 内部用のリソースを破棄します。
        /// </summary>
        private void InternalDispose()
        {
            // Mirrors InternalRegisterEvent; it hides, rather than overrides, the base's private
            // method of the same name.
            this.mouse.MouseDragBeginEvent -= this.OnMouseDragBegin;
            this.mouse.MouseDragEndEvent -= this.OnMouseDragEnd;
        }

        /// <summary>
        /// マウスの状態を格納します。
        /// </summary>
        private readonly GraphMouse mouse;

        /// <summary>
        /// キーボードの状態を格納します。
        /// </summary>
        private readonly GraphKeyboard keyboard;

        #endregion
    }
}
