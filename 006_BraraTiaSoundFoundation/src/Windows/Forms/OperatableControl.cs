/*
 * A WinForms control base that handles input and drag-and-drop events itself, then hands each one
 * to the operator object held in CurrentOperator. Subclasses paint through Draw and decide on file
 * drops through CanDropFiles and DropFiles. A 500 ms animation timer runs from construction and
 * raises AnimationCounter. A second timer is created on the first StartTimer call. File drag state
 * lives in m_FilePaths: drag enter sets it when the files are accepted, drag over uses it to pick
 * the cursor effect, drop consumes it and drag leave clears it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    public class OperatableControl : FlexibleScrollableControl
    {
        /// <summary>
        /// Written only in OnMouseUp, so the event loop and double click report the button last
        /// released, not one currently held down.
        /// </summary>
        private MouseButtons m_MouseButton;
        /// <summary>
        /// The loop runs on the UI thread, so code that clears this flag only runs inside a handler
        /// dispatched by the loop's DoEvents call.
        /// </summary>
        private bool m_IsEventLoop;
        private Timer m_Timer;
        private Timer m_AnimationTimer;
        private int m_AnimationCount;
        /// <summary>
        /// Sorted file paths accepted at drag enter; null means there is no acceptable file drop in
        /// progress.
        /// </summary>
        private string[] m_FilePaths;
        private OperatableControlOperator m_Operator;

        public OperatableControl()
        {
            base.BackColor = SystemColors.Window;
            // Double buffering with all painting done in WM_PAINT avoids flicker from a separate
            // background erase.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);

            m_AnimationTimer = new Timer();
            m_AnimationTimer.Tick += new EventHandler(m_AnimationTimer_Tick);
            m_AnimationTimer.Interval = 500;
            // Ticks about twice a second for the whole life of the control.
            m_AnimationTimer.Start();

            this.AllowDrop = true;
        }

        /// <summary>
        /// Blocks the caller until EndEventLoop clears the flag. Each pass calls CurrentOperator
        /// with the cursor position in client coordinates and zero clicks and delta.
        /// CurrentOperator is not null-checked here, so an operator must be set first. Sleep(1)
        /// stops the loop from spinning a core, and DoEvents keeps painting and input running.
        /// </summary>
        public void BeginEventLoop()
        {
            m_IsEventLoop = true;

            while (m_IsEventLoop)
            {
                Point point = this.PointToClient(Control.MousePosition);
                CurrentOperator.OnEventLoop(new MouseEventArgs(m_MouseButton, 0, point.X, point.Y, 0));

                System.Threading.Thread.Sleep(1);
                System.Windows.Forms.Application.DoEvents();
            }
        }
        public void EndEventLoop()
        {
            m_IsEventLoop = false;
        }
        /// <summary>
        /// Rises by one per animation tick, so a value of 6 means about three seconds since
        /// construction.
        /// </summary>
        public int AnimationCounter { get { return m_AnimationCount; } }

        protected virtual void Draw(Graphics gc)
        {
        }

        /// <summary>
        /// The default refuses every file, so OnDragOver shows DragDropEffects.None unless a
        /// subclass overrides this. This class always passes null for dropTarget.
        /// </summary>
        protected virtual bool CanDropFiles(string[] filePaths, object dropTarget)
        {
            return false;
        }
        /// <summary>
        /// OnDragDrop ignores the returned value.
        /// </summary>
        protected virtual bool DropFiles(string[] filePaths, object dropTarget)
        {
            return false;
        }

        #region Operator

        protected OperatableControlOperator CurrentOperator
        {
            get { return m_Operator; }
            set { m_Operator = value; }
        }

        #endregion

        /// <summary>
        /// The operator is notified before the increment, so during OnAnimation the counter still
        /// holds the previous count.
        /// </summary>
        void m_AnimationTimer_Tick(object sender, EventArgs e)
        {
            if (CurrentOperator != null)
                CurrentOperator.OnAnimation(e);
            m_AnimationCount++;
        }

        #region event

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Draw(e.Graphics);
        }

        #region OnTimer

        protected virtual void StartTimer()
        {
            StartTimer(1000);
        }
        /// <summary>
        /// The timer and its Tick handler are created only once. Later calls reuse the timer and
        /// just set a new interval.
        /// </summary>
        protected virtual void StartTimer(int interval)
        {
            if (m_Timer == null)
            {
                m_Timer = new Timer();
                m_Timer.Tick += new EventHandler(m_Timer_Tick);
            }

            m_Timer.Interval = interval;
            m_Timer.Start();
        }
        /// <summary>
        /// This calls the parameterless StartTimer, so an interval set earlier, such as 250, goes
        /// back to 1000 ms.
        /// </summary>
        protected virtual void RestartTimer()
        {
            StopTimer();
            StartTimer();
        }
        /// <summary>
        /// Requires an earlier StartTimer call, because m_Timer stays null until then.
        /// </summary>
        protected virtual void StopTimer()
        {
            m_Timer.Stop();
        }

        void m_Timer_Tick(object sender, EventArgs e)
        {
            if (CurrentOperator != null)
                CurrentOperator.OnTimer(e);
        }

        #endregion

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (CurrentOperator != null)
                CurrentOperator.OnMouseDown(e);
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // The button is recorded before forwarding, so the operator and later synthesized
            // events both see this release.
            m_MouseButton = e.Button;

            if (CurrentOperator != null)
                CurrentOperator.OnMouseUp(e);
        }
        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);

            if (CurrentOperator != null)
            {
                // The double-click args carry no position, so the position comes from the cursor
                // and the button from the last mouse-up.
                Point point = this.PointToClient(Control.MousePosition);
                CurrentOperator.OnDoubleClick(new MouseEventArgs(m_MouseButton, 0, point.X, point.Y, 0));
            }
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (CurrentOperator != null)
                CurrentOperator.OnMouseMove(e);
        }
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            if (CurrentOperator != null)
                CurrentOperator.OnMouseWheel(e);
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            if (CurrentOperator != null)
                CurrentOperator.OnKeyDown(e);
        }
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            if (CurrentOperator != null)
                CurrentOperator.OnKeyUp(e);
        }
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            if (CurrentOperator != null)
                CurrentOperator.OnKeyPress(e);
        }
        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);

            if (m_FilePaths != null)
            {
                DropFiles(m_FilePaths, null);
                // Cleared after use so that a later drop without a fresh drag enter cannot reuse a
                // stale list.
                m_FilePaths = null;
            }

            if (CurrentOperator != null)
                CurrentOperator.OnDragDrop(e);
        }
        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);
            m_FilePaths = null;

            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] filePaths = (string[])e.Data.GetData(DataFormats.FileDrop);
                // Sorted in place with the default string comparer, so CanDropFiles and DropFiles
                // receive paths in alphabetical order.
                Array.Sort(filePaths);

                if (CanDropFiles(filePaths, null))
                {
                    m_FilePaths = filePaths;
                }
            }

            if (CurrentOperator != null)
                CurrentOperator.OnDragEnter(e);
        }
        protected override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave(e);
            m_FilePaths = null;

            if (CurrentOperator != null)
                CurrentOperator.OnDragLeave(e);
        }
        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);

            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // Copy appears only if the files were accepted at drag enter. For non-file data
                // Effect is left as it was, for the operator to set.
                e.Effect = m_FilePaths == null ? DragDropEffects.None : DragDropEffects.Copy;
            }

            if (CurrentOperator != null)
                CurrentOperator.OnDragOver(e);
        }
        protected override void OnGiveFeedback(GiveFeedbackEventArgs e)
        {
            base.OnGiveFeedback(e);

            if (CurrentOperator != null)
                CurrentOperator.OnGiveFeedback(e);
        }
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);

            if (CurrentOperator != null)
                CurrentOperator.OnLostFocus(e);
        }

        #endregion
    }
}
