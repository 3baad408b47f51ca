/*
 * One layer of an OperatableController's painting: AddDrawer sets OwnerController, and while
 * Enable is true the controller calls Draw in key order with the shared data and enabled flag.
 */
using System.Drawing;

namespace BraraTia.SoundFoundation.Windows.Forms
{
	/// <summary>
	/// Summary description for OperatableControllerDrawer.
	/// </summary>
	public class OperatableControllerDrawer
	{
		private bool m_EnableDraw = true;
		private OperatableController m_OwnerController;

		public OperatableControllerDrawer()
		{
		}

		public bool Enable
		{
			get
			{
				return m_EnableDraw;
			}
			set
			{
				m_EnableDraw = value;
			}
		}

		protected internal virtual OperatableController OwnerController
		{
			get
			{
				return m_OwnerController;
			}
			set
			{
				m_OwnerController = value;
			}
		}
		
		protected internal virtual void Draw(Graphics gc, Rectangle clientRectangle, object data, bool enabled)
		{
		}
	}
}
