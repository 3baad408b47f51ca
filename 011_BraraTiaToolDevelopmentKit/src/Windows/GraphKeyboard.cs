/*
 * Answers keyboard questions by reading the live WPF Keyboard state at call time rather than
 * storing events. Modifier checks treat the left and right keys of each pair alike.
 */
using System.Windows.Input;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    /// <summary>
    /// グラフのキーボードの状態を保持するクラスです。
    /// </summary>
    internal class GraphKeyboard
    {
        /// <summary>
        /// 指定したキーが押されているかどうかを取得します。
        /// </summary>
        /// <param name="key">System.Windows.Input.Key</param>
        /// <returns>true:押されている</returns>
        public bool IsKeyDown(Key key)
        {
            // The result reflects the state when called, not the state when an event was raised.
            return Keyboard.IsKeyDown(key);
        }

        /// <summary>
        /// Ctrlキーが押されているかどうかを取得します。
        /// </summary>
        /// <returns></returns>
        public bool IsCtrlDown()
        {
            // Ctrlキーが押されていたら
            return Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
        }

        /// <summary>
        /// Shiftキーが押されているかどうかを取得します。
        /// </summary>
        /// <returns></returns>
        public bool IsShiftDown()
        {
            // Shiftキーが押されていたら
            return Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
        }

        /// <summary>
        /// Altキーが押されているかどうかを取得します。
        /// </summary>
        /// <returns></returns>
        public bool IsAltDown()
        {
            // Altキーが押されていたら
            return Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt);
        }

        /// <summary>
        /// 何かキーが押されているかどうかを取得します。
        /// </summary>
        public bool IsKeyBoardDownNothing()
        {
            // Only the Space key is checked, so the method returns false while Space is held and
            // true otherwise, regardless of other keys.
            if (this.IsKeyDown(Key.Space))
            {
                return false;
            }

            return true;
        }
    }
}
