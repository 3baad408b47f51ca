/*
 * Keeps a snapshot of the left, middle and right button states copied from the last mouse event
 * passed to Set. The Is*Pressed helpers compare that snapshot against Pressed rather than querying
 * the device.
 */
using System.Windows.Input;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    /// <summary>
    /// グラフのマウスのボタンの状況を保持するクラスです。
    /// </summary>
    public class GraphMouseButton
    {
        #region Public Member

        /// <summary>
        /// 左ボタンのマウスの状態を取得します。
        /// </summary>
        /// <returns></returns>
        public MouseButtonState LeftButton
        {
            get
            {
                return this.leftButton;
            }
        }

        /// <summary>
        /// 中央ボタンのマウスの状態を取得します。
        /// </summary>
        /// <returns></returns>
        public MouseButtonState MiddleButton
        {
            get
            {
                return this.middleButton;
            }
        }

        /// <summary>
        /// 右ボタンのマウスの状態を取得します。
        /// </summary>
        /// <returns></returns>
        public MouseButtonState RightButton
        {
            get
            {
                return this.rightButton;
            }
        }

        /// <summary>
        /// 左ボタンが押されているかどうかを取得します。
        /// </summary>
        /// <returns></returns>
        public bool IsLeftPressed()
        {
            // The snapshot can lag the device: it changes only when Set is called.
            return (this.LeftButton == MouseButtonState.Pressed);
        }

        /// <summary>
        /// 中央ボタンが押されているかどうかを取得します。
        /// </summary>
        /// <returns></returns>
        public bool IsMiddlePressed()
        {
            return (this.MiddleButton == MouseButtonState.Pressed);
        }

        /// <summary>
        /// 右ボタンが押されているかどうかを取得します。
        /// </summary>
        /// <returns></returns>
        public bool IsRightPressed()
        {
            return (this.RightButton == MouseButtonState.Pressed);
        }

        /// <summary>
        /// マウスのボタンの状態を設定します。
        /// </summary>
        public void Set(MouseEventArgs e)
        {
            // Accepts MouseEventArgs, so both move args and button args (which derive from it) can
            // refresh all three states at once.
            this.leftButton = e.LeftButton;
            this.middleButton = e.MiddleButton;
            this.rightButton = e.RightButton;
        }

        #endregion

        #region Private Member

        /// <summary>
        /// 左ボタンマウス状態
        /// </summary>
        private MouseButtonState leftButton;

        /// <summary>
        /// 中央ボタンのマウス状態
        /// </summary>
        private MouseButtonState middleButton;

        /// <summary>
        /// 右ボタンのマウス状態
        /// </summary>
        private MouseButtonState rightButton;

        #endregion
    }
}
