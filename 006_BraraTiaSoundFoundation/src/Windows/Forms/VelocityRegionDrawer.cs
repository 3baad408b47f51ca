/*
 * Paints one velocity region in the same order as the key drawer: base fill, then a translucent
 * overlay for Modify or Drop, then the text and a black outline. Its unselected fill is the window
 * colour, and the text colour follows the selection.
 */
using System.Drawing;

namespace BraraTia.SoundFoundation.Windows.Forms
{
	public class VelocityRegionDrawer : IVelocityRegionDrawer
	{
		public void Draw(SampleMapDrawDescriptor drawDesc)
		{
			Rectangle	rect			= drawDesc.Bounds;
			// Unselected fill; a selected region replaces it below.
			SolidBrush	BrushHilight	= new SolidBrush(SystemColors.Window);
			SolidBrush	BrushLowlight	= new SolidBrush(
				Color.FromArgb(
				80,
				(SystemColors.WindowText.R + SystemColors.HighlightText.R) / 2,
				(SystemColors.WindowText.G + SystemColors.HighlightText.G) / 2,
				(SystemColors.WindowText.B + SystemColors.HighlightText.B) / 2
				));
			SolidBrush	brushModifyArea	= new SolidBrush(Color.FromArgb(
				(SystemColors.ControlDark.R*160)/255 + (Color.White.R*95)/255,
				(SystemColors.ControlDark.G*160)/255 + (Color.White.G*95)/255,
				(SystemColors.ControlDark.B*160)/255 + (Color.White.B*95)/255));	

			if(drawDesc.Selected)
			{
				BrushHilight = (SolidBrush)SystemBrushes.Highlight;
				// Selected but unfocused regions use the blended ControlDark fill instead of the
				// system highlight.
				if(!drawDesc.Focused)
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
				drawDesc.Gc.FillRectangle(BrushHilight,  rect.X, rect.Y, rect.Width, rect.Height);
			}
			if(!drawDesc.Blank)
			{
				Graphics gc = drawDesc.Gc;
				string text = drawDesc.Text;
				Font font = drawDesc.Font;
				// HighlightText matches the highlight fill used when the region is selected.
				Brush brush = drawDesc.Selected ? SystemBrushes.HighlightText : SystemBrushes.WindowText;
				// Rectangle converts to RectangleF here, so the text wraps within Bounds.
				gc.DrawString(text, font, brush, rect);

				// The outline is drawn last so it stays visible over the fills and the text.
				drawDesc.Gc.DrawRectangle(new Pen(Color.Black), rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
			}
		}
	}
}
