/*
 * Carries the states of Ctrl, Shift and Alt for TrackBarCtrl events. The values are fixed at
 * construction and can only be read afterwards, and the parameterless constructor leaves all three
 * false.
 */
using System;
using System.Windows.Forms;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// <see cref="TrackBarCtrl" />のイベントのデータを提供します。
    /// </summary>
    public class TrackBarEventArgs : EventArgs
    {
        /// <summary>
        /// Set only by the constructor; there are no setters.
        /// </summary>
        private bool pressedControl;
        private bool pressedShift;
        private bool pressedAlt;

        /// <summary>
        /// <see cref="TrackBarEventArgs" />クラスの新しいインスタンスを初期化します。
        /// </summary>
        public TrackBarEventArgs() { }

        /// <summary>
        /// <see cref="TrackBarEventArgs" />クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="pressedControl">[CTRL]キーが押されているかどうか</param>
        /// <param name="pressedShift">[SHIFT]キーが押されているかどうか</param>
        /// <param name="pressedAlt">[ALT]キーが押されているかどうか</param>
        public TrackBarEventArgs(bool pressedControl, bool pressedShift, bool pressedAlt)
        {
            // Stored as given, with no check against the actual keyboard state.
            this.pressedControl = pressedControl;
            this.pressedShift = pressedShift;
            this.pressedAlt = pressedAlt;
        }

        /// <summary>
        /// [CTRL]キーが押されているか
        /// </summary>
        public bool PressedControl
        {
            get
            {
                return pressedControl;
            }
        }

        /// <summary>
        /// [SHIFT]キーが押されているか
        /// </summary>
        public bool PressedShift
        {
            get
            {
                return pressedShift;
            }
        }

        /// <summary>
        /// [ALT]キーが押されているか
        /// </summary>
        public bool PressedAlt
        {
            get
            {
                return pressedAlt;
            }
        }
    }
}
