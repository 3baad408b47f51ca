/*
 * Carries everything a region drawer needs for one paint call. The Graphics and Font are fixed at
 * construction, while bounds, state flags and text are settable. Callers fill it in before handing
 * it to KeyRegionDrawer.Draw or VelocityRegionDrawer.Draw. Those drawers read Bounds, Selected,
 * Focused, Modify, Drop and Blank to choose brushes, and VelocityRegionDrawer also reads Text and
 * Font.
 */
using System.Drawing;

namespace BraraTia.SoundFoundation.Windows.Forms
{
	public class SampleMapDrawDescriptor
	{
		private Graphics                                     _Gc;
		private Font                                         _Font;
		private int                                          _Height;
		private Rectangle                                    _Bounds;
		private bool                                         _Focused;
		private bool                                         _Enabled;
		private bool                                         _Selected;
		/// <summary>
		/// VelocityRegionDrawer passes this to DrawString; it is null until set.
		/// </summary>
		private string                                       _Text;
		private bool                                         _Modify;
		private int                                          _VSplitPosition;
		private int                                          _HSplitPosition;
		/// <summary>
		/// When set, the translucent overlay is drawn even on a Blank region.
		/// </summary>
		private bool                                         _Drop;
		/// <summary>
		/// When true, the drawers skip the base fill, the text and the border.
		/// </summary>
		private bool                                         _Blank;

		/// <summary>
		/// Gc and Font have no setters, so each descriptor stays bound to one Graphics. Every other
		/// member starts at false, 0, Rectangle.Empty or null.
		/// </summary>
		public SampleMapDrawDescriptor(Graphics gc, Font font)
		{
			_Gc = gc;
			_Font = font;
		}
		public Graphics								Gc
		{
			get
			{
				return _Gc;
			}
		}
		public Font									Font
		{
			get
			{
				return _Font;
			}
		}
		public int									Height
		{
			get { return _Height; }
			set { _Height = value; }
		}
		public Rectangle							Bounds
		{
			get { return _Bounds; }
			set { _Bounds = value; }
		}
		public bool									Focused
		{
			get { return _Focused; }
			set { _Focused = value; }
		}
		public bool									Enabled
		{
			get { return _Enabled; }
			set { _Enabled = value; }
		}
		public bool									Selected
		{
			get { return _Selected; }
			set { _Selected = value; }
		}
		public string								Text
		{
			get { return _Text; }
			set { _Text = value; }
		}
		public bool									Modify
		{
			get { return _Modify; }
			set { _Modify = value; }
		}
		public int VSplitPosition
		{
			get { return _VSplitPosition; }
			set { _VSplitPosition = value; }
		}
		public int HSplitPosition
		{
			get { return _HSplitPosition; }
			set { _HSplitPosition = value; }
		}
		public bool									Drop
		{
			get { return _Drop; }
			set { _Drop = value; }
		}
		public bool									Blank
		{
			get { return _Blank; }
			set { _Blank = value; }
		}
	}
}
