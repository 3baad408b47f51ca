/*
 * Lets a menu strip choose how a mouse click on it affects activation of the window underneath.
 * WndProc intercepts message 0x21: it first lets the base MenuStrip handle it, then raises
 * MouseActivate, and unless a handler cancels, it overwrites the message result with the MA_ code
 * that matches MouseActivateMode. The only state is the mode field, read fresh on every message,
 * so a change takes effect on the next click.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Security.Permissions;
using System.ComponentModel.Design.Serialization;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// マウスによるアクティブ化の挙動を指定できる MenuStrip クラスです。
    /// </summary>
    public class NMenuStrip : MenuStrip
    {
        /// <summary>
        /// マウスによるアクティブ化の通知を受け取ったときに発生します。
        /// </summary>
        public event CancelEventHandler MouseActivate;

        /// <summary>
        /// マウスオーバーの挙動を取得／設定します。
        /// </summary>
        [DefaultValue(NMenuStripMouseActivateMode.NoActivate)]
        public NMenuStripMouseActivateMode MouseActivateMode
        {
            get { return _mouseActivateMode; }
            set { _mouseActivateMode = value; }
        }

        #region MyRegion

        /// <summary>
        /// OnMouseActivate が発生するときに実行されます。
        /// </summary>
        /// <param name="e">OnMouseActivate のイベントデータを設定します。</param>
        protected virtual void OnMouseActivate(CancelEventArgs e)
        {
            // The handler list is read and tested in one place so that a control with no
            // subscribers raises nothing.
            if (MouseActivate != null)
            {
                MouseActivate(this, e);
            }
        }

        #endregion

        /// <summary>
        /// メッセージを処理します。
        /// </summary>
        /// <param name="m">処理する Windows メッセージ。</param>
        protected override void WndProc(ref Message m)
        {
            // The four return codes for message 0x21, one for each NMenuStripMouseActivateMode
            // member handled below.
            const int MA_ACTIVATE = 1;
            const int MA_ACTIVATEANDEAT = 2;
            const int MA_NOACTIVATE = 3;
            const int MA_NOACTIVATEANDEAT = 4;

            switch (m.Msg)
            {
                case 0x21:

                    // Base handling runs first, so m.Result already holds the base answer; the
                    // cancel and fall-through paths below keep it.
                    base.WndProc(ref m);

                    CancelEventArgs e = new CancelEventArgs();

                    OnMouseActivate(e);

                    // A handler that sets Cancel keeps whatever result the base MenuStrip produced
                    // and skips the mode mapping.
                    if (e.Cancel)
                    {
                        return;
                    }

                    // A mode value outside the four cases leaves m.Result as the base set it and
                    // reaches the final return.
                    switch (_mouseActivateMode)
                    {
                        case NMenuStripMouseActivateMode.Activate:
                            // フォームをアクティブにして、マウスイベントを処理する
                            m.Result = (IntPtr)MA_ACTIVATE;
                            return;

                        case NMenuStripMouseActivateMode.ActivateAndIgnoreEvent:
                            // フォームをアクティブにして、マウスイベントを無視する
                            m.Result = (IntPtr)MA_ACTIVATEANDEAT;
                            return;

                        case NMenuStripMouseActivateMode.NoActivate:

                            // フォームをアクティブにせず、マウスイベントを処理する
                            m.Result = (IntPtr)MA_NOACTIVATE;
                            return;

                        case NMenuStripMouseActivateMode.NoActivateAndIgnoreEvent:
                            // フォームをアクティブにせず、マウスイベントを無視する
                            m.Result = (IntPtr)MA_NOACTIVATEANDEAT;
                            return;

                    }

                    return;
            }
            // Every other message goes straight to the base MenuStrip.
            base.WndProc(ref m);
        }

        /// <summary>
        /// NoActivate by default, which matches the DefaultValue attribute on MouseActivateMode, so
        /// clicks reach the menu without activating the window.
        /// </summary>
        private NMenuStripMouseActivateMode _mouseActivateMode = NMenuStripMouseActivateMode.NoActivate;
    }
}
