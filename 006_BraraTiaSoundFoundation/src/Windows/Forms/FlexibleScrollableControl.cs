/*
 * Hosts a horizontal and a vertical scroll bar inside a user control and re-docks them to the
 * bottom and right edges, inset by Padding, on every resize. UpdateScrollBar works out bar
 * positions and lengths from ClientSize, then calls UpdateScrollPanel to cover the bottom-right
 * corner with a panel while a bar is visible. Scroll and ValueChanged events from both bars go to
 * virtual hooks that by default only invalidate the control, so a derived class repaints from the
 * current bar values. ClientSizeWithoutScrollBar tells drawing code how much area is left after
 * the visible bars.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace BraraTia.SoundFoundation.Windows.Forms
{
	/// <summary>
	/// Summary description for FlexibleScrollableControl.
	/// </summary>
	public class FlexibleScrollableControl : UserControl
	{
		/// <summary>
		/// Its Visible flag drives the bar layout in UpdateScrollBar and the corner panel in
		/// UpdateScrollPanel.
		/// </summary>
		private HScrollBar m_HorizontalScrollBar;
		private VScrollBar m_VerticalScrollBar;
		/// <summary>
		/// Fills the corner square near the bars; only UpdateScrollPanel positions it.
		/// </summary>
		private Panel m_ScollPanel = new Panel();


		public FlexibleScrollableControl()
		{
			m_HorizontalScrollBar = new HScrollBar();
			m_VerticalScrollBar = new VScrollBar();
			
			// The fixed Locations set below are overwritten when UpdateScrollBar runs at the end
			// of the constructor.
			this.SuspendLayout();

			// Horizontal ScrollBar
			this.m_HorizontalScrollBar.Parent = this;
			this.m_HorizontalScrollBar.Anchor = AnchorStyles.None;
			this.m_HorizontalScrollBar.Location = new System.Drawing.Point(16, 0);
			this.m_HorizontalScrollBar.Name = "HorizontalScrollBar";
			this.m_HorizontalScrollBar.TabIndex = 0;
			this.m_HorizontalScrollBar.TabStop = false;
			this.m_HorizontalScrollBar.Scroll += new ScrollEventHandler(OnHorizontalScroll);
			this.m_HorizontalScrollBar.ValueChanged += new EventHandler(OnHorizontalScrollValueChanged);

			// Vertical ScrollBar
			this.m_VerticalScrollBar.Parent = this;
			this.m_VerticalScrollBar.Anchor = AnchorStyles.None;
			this.m_VerticalScrollBar.Location = new System.Drawing.Point(0, 16);
			this.m_VerticalScrollBar.Name = "VerticalScrollBar";
			this.m_VerticalScrollBar.TabIndex = 1;
			this.m_VerticalScrollBar.TabStop = false;
			this.m_VerticalScrollBar.Scroll += new ScrollEventHandler(OnVerticalScroll);
			this.m_VerticalScrollBar.ValueChanged += new EventHandler(OnVerticalScrollValueChanged);

			// OuterPanel
			m_ScollPanel.BackColor = SystemColors.Control;
			m_ScollPanel.Parent = this;

			this.Resize += new EventHandler(OnResize);
			this.ResumeLayout(false);

			m_ScollPanel.Focus();

			// UpdateScrollBar is virtual, so a derived override runs here before that class's own
			// constructor body has executed.
			UpdateScrollBar();
			UpdateScrollPanel();
		}

		public HScrollBar HorizontalScrollBar
		{
			get
			{
				return m_HorizontalScrollBar;
			}
		}

		public VScrollBar VerticalScrollBar
		{
			get
			{
				return m_VerticalScrollBar;
			}
		}

		/// <summary>
		/// Each dimension loses the system bar thickness only when that bar is visible, then is
		/// clamped at zero; a 10-pixel-wide client with a visible 17-pixel vertical bar gives 10 -
		/// 17 = -7, returned as 0. Padding is not subtracted.
		/// </summary>
		public virtual Size ClientSizeWithoutScrollBar
		{
			get
			{
				int width = 0;
				if (VerticalScrollBar.Visible)
				{
					width = this.ClientSize.Width - SystemInformation.VerticalScrollBarWidth;
				}
				else
				{
					width = this.ClientSize.Width;
				}

				int height = 0;
				if (HorizontalScrollBar.Visible)
				{
					height = this.ClientSize.Height - SystemInformation.HorizontalScrollBarHeight;
				}
				else
				{
					height = this.ClientSize.Height;
				}

				if (width < 0)
				{
					width = 0;
				}
				if (height < 0)
				{
					height = 0;
				}

				return new Size(width, height);
			}
		}

		public virtual Rectangle ClientRectangleWithoutScrollBar
		{
			get
			{
				Size size = ClientSizeWithoutScrollBar;
				return new Rectangle(0, 0, size.Width, size.Height);
			}
		}

		/// <summary>
		/// Each bar spans its full client edge unless both bars are visible, when each is shortened
		/// by one bar thickness. With a 200x100 client, zero Padding, 17-pixel bars and both
		/// visible, the horizontal bar sits at (0, 83) sized 183x17 and the vertical bar at (183,
		/// 0) sized 17x83.
		/// </summary>
		public virtual void UpdateScrollBar()
		{
			int horizontalWidth = this.ClientSize.Width;
			int horizontalHeight = SystemInformation.HorizontalScrollBarHeight;
			int verticalWidth = SystemInformation.VerticalScrollBarWidth;
			int verticalHeight = this.ClientSize.Height;

			if (HorizontalScrollBar.Visible && VerticalScrollBar.Visible)
			{
				horizontalWidth -= horizontalHeight;
				verticalHeight -= verticalWidth;
			}

			m_HorizontalScrollBar.Location = new Point(this.Padding.Left, (this.ClientSize.Height - horizontalHeight) - this.Padding.Bottom);
			m_VerticalScrollBar.Location = new Point((this.ClientSize.Width - verticalWidth) - this.Padding.Right, this.Padding.Top);
			
			m_VerticalScrollBar.Size = new Size(verticalWidth, verticalHeight - this.Padding.Vertical);
			m_HorizontalScrollBar.Size = new Size(horizontalWidth - this.Padding.Horizontal, horizontalHeight);

			this.UpdateScrollPanel();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
		}

		protected virtual void OnHorizontalScrolled(ScrollEventArgs e)
		{
			this.Invalidate();
		}

		protected virtual void OnHorizontalScrollValueChanged()
		{
			this.Invalidate();
		}

		protected virtual void OnVerticalScrolled(ScrollEventArgs e)
		{
			this.Invalidate();
		}

		protected virtual void OnVerticalScrollValueChanged()
		{
			this.Invalidate();
		}
		
		protected virtual void OnHorizontalScrollValueChanged(object sender, EventArgs e)
		{
			OnHorizontalScrollValueChanged();
		}

		protected virtual void OnVerticalScrollValueChanged(object sender, EventArgs e)
		{
			OnVerticalScrollValueChanged();
		}

		/// <summary>
		/// Only movement types reach OnHorizontalScrolled; ThumbPosition and EndScroll, which
		/// arrive as a scroll finishes, fall to the default case.
		/// </summary>
		protected virtual void OnHorizontalScroll(object sender, ScrollEventArgs e)
		{
			switch (e.Type)
			{
				case ScrollEventType.SmallDecrement:
				case ScrollEventType.SmallIncrement:
				case ScrollEventType.LargeDecrement:
				case ScrollEventType.LargeIncrement:
				case ScrollEventType.ThumbTrack:
				case ScrollEventType.First:
				case ScrollEventType.Last:
					OnHorizontalScrolled(e);
					break;
				default:
					break;
			}
		}

		protected virtual void OnVerticalScroll(object sender, ScrollEventArgs e)
		{
			switch (e.Type)
			{
				case ScrollEventType.SmallDecrement:
				case ScrollEventType.SmallIncrement:
				case ScrollEventType.LargeDecrement:
				case ScrollEventType.LargeIncrement:
				case ScrollEventType.ThumbTrack:
				case ScrollEventType.First:
				case ScrollEventType.Last:
					OnVerticalScrolled(e);
					break;
				default:
					break;
			}
		}
		
		/// <summary>
		/// Tab and the arrow keys are normally consumed by focus navigation before OnKeyDown sees
		/// them, so while this control or a bar has focus they are raised as KeyDown here and
		/// reported as handled.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message m, Keys keyData)
		{
			if (this.Focused || HorizontalScrollBar.Focused || VerticalScrollBar.Focused)
			{
				// The 0xFFFF mask drops the Shift, Control and Alt bits, so 9 and 37 to 40 match
				// Tab, Left, Up, Right and Down with any modifiers.
				long keyValue = (int)keyData & 0xFFFF;

				//workaround for keyPress of KeyDown.
				switch (keyValue)
				{
					case 9:
					case 40:
					case 38:
					case 37:
					case 39:
						KeyEventArgs keyEventArgs = new KeyEventArgs(keyData);
						// Ctrl+Tab leaves the switch and goes to the base handler.
						if (keyValue == 9 && keyEventArgs.Control)
						{
							break;
						}
						OnKeyDown(keyEventArgs);
						return true;
				}
			}

			return base.ProcessCmdKey (ref m, keyData);
		}

		/// <summary>
		/// Shown when either bar is visible, not only when both are; it is one bar thickness square
		/// and ignores Padding.
		/// </summary>
		private void UpdateScrollPanel()
		{
			if (HorizontalScrollBar.Visible || VerticalScrollBar.Visible)
			{
				int width = SystemInformation.VerticalScrollBarWidth;
				int height = SystemInformation.HorizontalScrollBarHeight;
				int x = this.ClientSize.Width - width; 
				int y = this.ClientSize.Height - height;
				m_ScollPanel.Location = new Point(x, y);
				m_ScollPanel.Size = new Size(width, height);
				m_ScollPanel.Show();
			}
			else
			{
				m_ScollPanel.Hide();
			}
		}

		private void OnResize(object sender, EventArgs e)
		{
			UpdateScrollBar();
		}
	}
}
