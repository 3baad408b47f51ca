/*
 * Paints one key region into drawDesc.Bounds. It picks a fill from the selection and focus state,
 * fills the rectangle, then overlays a translucent brush when Modify or Drop is set, and finally
 * outlines it in black. A Blank region gets only the drop overlay, or nothing at all.
 */
using System.Drawing;

namespace BraraTia.SoundFoundation.Windows.Forms
{
	public class KeyRegionDrawer : IKeyRegionDrawer
	{
		public void Draw(SampleMapDrawDescriptor drawDesc)
		{
			Rectangle	rect			= drawDesc.Bounds;
			SolidBrush	BrushHilight	= new SolidBrush(Color.FromArgb(255, 0, 255, 255));
			// Alpha 80 over the average of two system colours gives a see-through overlay for
			// modify and drop states.
			SolidBrush	BrushLowlight	= new SolidBrush(
				Color.FromArgb(
				80,
				(SystemColors.WindowText.R + SystemColors.HighlightText.R) / 2,
				(SystemColors.WindowText.G + SystemColors.HighlightText.G) / 2,
				(SystemColors.WindowText.B + SystemColors.HighlightText.B) / 2
				));
			// Blends 160/255 of ControlDark with 95/255 of white per channel. For example, a
			// channel of 160 gives 25600/255 = 100, plus 95, making 195. Even 255 gives 160 + 95 =
			// 255, so the result never exceeds the byte range.
			SolidBrush	brushModifyArea	= new SolidBrush(Color.FromArgb(
				(SystemColors.ControlDark.R*160)/255 + (Color.White.R*95)/255,
				(SystemColors.ControlDark.G*160)/255 + (Color.White.G*95)/255,
				(SystemColors.ControlDark.B*160)/255 + (Color.White.B*95)/255));	

			if(drawDesc.Selected)
			{
				if(drawDesc.Focused)
				{
					BrushHilight = (SolidBrush)SystemBrushes.Highlight;
				}
				else
				{
					BrushHilight = brushModifyArea;
				}
			}
			if(!drawDesc.Blank)
			{
				drawDesc.Gc.FillRectangle(BrushHilight,  rect.X, rect.Y, rect.Width, rect.Height);
			}
			if(drawDesc.Modify || drawDesc.Drop)
			{
				BrushHilight = BrushLowlight;
			}
			if(!drawDesc.Blank || drawDesc.Drop)
			{
				// The second fill is painted over the first; with Blank and Drop both set, only
				// this translucent fill is drawn.
				drawDesc.Gc.FillRectangle(BrushHilight,  rect.X, rect.Y, rect.Width, rect.Height);
			}
			if(!drawDesc.Blank)
			{
				// Width and Height minus 1 keep the outline inside Bounds.
				drawDesc.Gc.DrawRectangle(new Pen(Color.Black), rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
			}
		}
	}
}
