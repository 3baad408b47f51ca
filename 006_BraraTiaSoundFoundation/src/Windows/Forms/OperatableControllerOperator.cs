/*
 * Base for the input handlers an OperatableController forwards its events to through
 * CurrentOperator. Every hook does nothing by default, and those returning bool return true, so a
 * derived operator overrides only the events it needs. PointToClient maps screen points into the
 * owning controller's client coordinates.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace BraraTia.SoundFoundation.Windows.Forms
{
	/// <summary>
	/// Summary description for OperatableControllerOperator.
	/// </summary>
	public class OperatableControllerOperator
	{
		protected OperatableController OperatableController;

		/// <summary>
		/// Private so that an operator is always built with the controller it serves.
		/// </summary>
		private OperatableControllerOperator()
		{
		}

		public OperatableControllerOperator(OperatableController control)
		{
			this.OperatableController = control;
		}

		protected OperatableController OwnerController
		{
			get
			{
				return this.OperatableController;
			}
		}

		/// <summary>
		/// Converts screen coordinates, such as a position read from Control.MousePosition, to the
		/// owning controller's client coordinates.
		/// </summary>
		protected Point PointToClient(int x, int y)
		{
			return this.OperatableController.PointToClient(new Point(x, y));
		}

		protected Point PointToClient(Point point)
		{
			return this.OperatableController.PointToClient(point);
		}
		
		#region Defination for MouseDown, MouseUp, MouseMove, MouseWheel, KeyDown, KeyUp, KeyPress, DragDrop, DragOver, DragEnter, GiveFeedback

		protected internal virtual void Initialize(Point beginPoint)
		{
			return;
		}

		/// <summary>
		/// OperatableController discards the returned value.
		/// </summary>
		protected internal virtual bool OnMouseDown(MouseEventArgs e)
		{
			return true;
		}

		protected internal virtual bool OnMouseUp(MouseEventArgs e)
		{
			return true;
		}

		protected internal virtual bool OnMouseMove(MouseEventArgs e)
		{
			return true;
		}
		
		protected internal virtual bool OnMouseWheel(MouseEventArgs e)
		{
			return true;
		}

		protected internal virtual void OnDoubleClick(MouseEventArgs e)
		{
			return;
		}

		protected internal virtual void OnKeyDown(KeyEventArgs e)
		{
			return;
		}

		protected internal virtual void OnKeyUp(KeyEventArgs e)
		{
			return;
		}

		protected internal virtual void OnKeyPress(KeyPressEventArgs e)
		{
			return;
		}


		protected internal virtual void OnDragDrop(DragEventArgs e)
		{
			return;
		}

		protected internal virtual void OnDragOver(DragEventArgs e)
		{
			return;
		}

		protected internal virtual void OnDragEnter(DragEventArgs e)
		{
			return;
		}

		protected internal virtual void OnDragLeave(EventArgs e)
		{
			return;
		}

		/// <summary>
		/// Called on every pass of BeginEventLoop, about once per millisecond, with the last
		/// mouse-up button and the current cursor position.
		/// </summary>
		protected internal virtual void OnEventLoop(MouseEventArgs e)
		{
			return;
		}

		protected internal virtual void OnGiveFeedback(GiveFeedbackEventArgs e)
		{
			return;
		}

		protected internal virtual bool OnLostFocus(EventArgs e)
		{
			return true;
		}


		/// <summary>
		/// ReDefination for OwnerController.OnTimer
		/// </summary>
		protected internal virtual void OnTimer(EventArgs e)
		{
			return;
		}
		#endregion
	}
}
