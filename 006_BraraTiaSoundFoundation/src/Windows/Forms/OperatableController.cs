/*
 * Adds pluggable painting and input handling on top of the scrollable control. Painting walks
 * Drawers in ascending key order between the PastDraw and PostDraw hooks, giving each drawer the
 * data from GetDrawData and the client area minus the scroll bars. Mouse, keyboard, drag, focus
 * and timer events are handled by the base class first and then forwarded to CurrentOperator when
 * one is set, so replacing that field changes how the control reacts. BeginEventLoop runs a
 * blocking loop that feeds the operator the cursor position until EndEventLoop is called.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;

namespace BraraTia.SoundFoundation.Windows.Forms
{
	/// <summary>
	/// Summary description for Controller.
	/// </summary>
	public class OperatableController : FlexibleScrollableControl
	{
		/// <summary>
		/// May be null; every forwarding handler checks it, and the operator's return values are
		/// discarded.
		/// </summary>
		protected OperatableControllerOperator CurrentOperator;
		/// <summary>
		/// SortedList enumerates Values in key order, so a drawer with a higher key paints over
		/// those with lower keys.
		/// </summary>
		protected SortedList Drawers = new SortedList();
		/// <summary>
		/// for event loop
		/// </summary>
		private MouseButtons m_RegistButtons;
		private bool m_EnableEventLoop;
		private Timer m_Timer;

		public OperatableController()
		{
			this.BackColor = SystemColors.Window;
			//Workaround for eliminating the flicker.
			InitializeComponent();

			// Background and content are both drawn during WM_PAINT into an off-screen buffer, so
			// no erased frame is shown between them.
			this.SetStyle(ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
		}

		protected virtual Object GetDrawData()
		{
			return null;
		}

		/// <summary>
		/// SortedList.Add throws ArgumentException for a key already present, so callers of this
		/// overload must choose an unused key.
		/// </summary>
		protected virtual void AddDrawer(int key, OperatableControllerDrawer drawer)
		{
			this.Drawers.Add(key, drawer);
			drawer.OwnerController = this;
		}

		/// <summary>
		/// Takes the smallest free key from 1 upward; with 1, 2 and 4 taken the new drawer gets 3
		/// and paints after the first two and before the last.
		/// </summary>
		public void AddDrawer(OperatableControllerDrawer drawer)
		{
			int key = 1;
			while(this.Drawers.ContainsKey(key))
			{
				key++;
			}
			this.AddDrawer(key, drawer);
		}

		protected virtual void Draw(Graphics gc)
		{
			System.Diagnostics.Debug.Assert(Drawers != null);

			object data = null;
			bool enabled = true;
			Rectangle clientRect = this.ClientRectangleWithoutScrollBar;

			data = GetDrawData();

			// The base GetDrawData returns null, so unless it is overridden every drawer receives
			// enabled as false.
			if (!this.Enabled || data == null)
			{
				enabled = false;
			}

			PastDraw(gc, clientRect, data, enabled);

			foreach (OperatableControllerDrawer drawer in this.Drawers.Values)
			{
				// Drawers with Enable false are skipped, while PastDraw and PostDraw always run.
				if (drawer.Enable)
				{
					drawer.Draw(gc, clientRect, data, enabled);
				}
			}

			PostDraw(gc, clientRect, data, enabled);

		}
		
		protected virtual void PastDraw(Graphics gc, Rectangle clientRectangle, object data, bool enabled)
		{
		}

		protected virtual void PostDraw(Graphics gc, Rectangle clientRectangle, object data, bool enabled)
		{
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground (e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);

			this.Draw(e.Graphics);
		}

		protected virtual void StartTimer()
		{
			this.StartTimer(1000);
		}

		/// <summary>
		/// The Windows Forms Timer ticks on the UI thread; the instance and its Tick handler are
		/// set up once, and later calls only change Interval and start it.
		/// </summary>
		protected virtual void StartTimer(int interval)
		{
			if (m_Timer == null)
			{
				m_Timer = new Timer();
				m_Timer.Tick += new EventHandler(OnTimerTick);
			}
			m_Timer.Interval = interval;
			m_Timer.Start();
		}

		/// <summary>
		/// Restarts at the default 1000 ms, not at an interval given to an earlier StartTimer call.
		/// </summary>
		protected virtual void RestartTimer()
		{
			this.StopTimer();
			this.StartTimer();
		}

		protected virtual void StopTimer()
		{
			m_Timer.Stop();
		}

		/// <summary>
		/// Blocks the caller until the flag is cleared; Application.DoEvents keeps messages
		/// dispatched, so a handler run inside this loop can call EndEventLoop. Each pass hands
		/// CurrentOperator the current cursor position in client coordinates, then sleeps about 1
		/// ms.
		/// </summary>
		public void BeginEventLoop()
		{
			m_EnableEventLoop = true;

			while(m_EnableEventLoop)
			{
				Point point = this.PointToClient(MousePosition);
				CurrentOperator.OnEventLoop(new MouseEventArgs(m_RegistButtons, 0, point.X, point.Y, 0));
				System.Threading.Thread.Sleep(1);
				Application.DoEvents();
			}
		}

		public void EndEventLoop()
		{
			m_EnableEventLoop = false;
		}

		#region ReDefination for MouseDown, MouseUp, MouseMove, MouseWheel, KeyDown, KeyUp, KeyPress, DragDrop, DragOver, DragEnter, GiveFeedback 

		private void OnTimerTick(object sender, EventArgs e)
		{
			if (CurrentOperator != null)
			{
				CurrentOperator.OnTimer(e);
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);
			if (CurrentOperator != null)
			{
				CurrentOperator.OnMouseDown(e);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp (e);
			m_RegistButtons = e.Button;
			if (CurrentOperator != null)
			{
				CurrentOperator.OnMouseUp(e);
			}
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick (e);
			if (CurrentOperator != null)
			{
				Point point = this.PointToClient(MousePosition);
				// EventArgs carries no position, so the cursor position and the last mouse-up
				// button are packed into a MouseEventArgs.
				CurrentOperator.OnDoubleClick(new MouseEventArgs(m_RegistButtons, 0, point.X, point.Y, 0));
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove (e);
			if (CurrentOperator != null)
			{
				CurrentOperator.OnMouseMove(e);
			}
		}
		
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel (e);
			if (CurrentOperator != null)
			{
				CurrentOperator.OnMouseWheel(e);
			}
		}


		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown (e);
			if (CurrentOperator != null)
			{
				CurrentOperator.OnKeyDown(e);
			}
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp (e);
			if (CurrentOperator != null)
			{
				CurrentOperator.OnKeyUp(e);
			}
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress (e);
			if (CurrentOperator != null)
			{
				CurrentOperator.OnKeyPress(e);
			}
		}


		protected override void OnDragDrop(DragEventArgs e)
		{
			base.OnDragDrop (e);
			if (CurrentOperator != null)
			{
				CurrentOperator.OnDragDrop(e);
			}
		}

		protected override void OnDragOver(DragEventArgs e)
		{
			base.OnDragOver (e);
			if (CurrentOperator != null)
			{
				CurrentOperator.OnDragOver(e);
			}
		}

		protected override void OnDragEnter(DragEventArgs e)
		{
			base.OnDragEnter (e);
			if (CurrentOperator != null)
			{
				CurrentOperator.OnDragEnter(e);
			}
		}

		protected override void OnDragLeave(EventArgs e)
		{
			base.OnDragLeave (e);
			if (CurrentOperator != null)
			{
				CurrentOperator.OnDragLeave(e);
			}
		}

		protected override void OnGiveFeedback(GiveFeedbackEventArgs e)
		{
			base.OnGiveFeedback (e);
			if (CurrentOperator != null)
			{
				CurrentOperator.OnGiveFeedback(e);
			}
		}

		
		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus (e);
			if (CurrentOperator != null)
			{
				CurrentOperator.OnLostFocus(e);
			}
		}

		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// OperatableController
			// 
			this.Name = "OperatableController";

		}
		#endregion
	}
}
