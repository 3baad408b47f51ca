/*
 * Draws cell text on the descriptor's graphics. Part drawers send their text through
 * desc.ContentDrawer, so overriding DrawString changes how they render it.
 */
using System.Drawing;

using CWin32;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    public class ListContentDrawer
    {
        public virtual void DrawString(ListDrawDescriptor desc, string text, Font font, Brush brush, Rectangle bounds, StringFormat format)
        {
            desc.Gc.DrawString(text,
                font,
                brush,
                bounds,
                format
            );
        }
    }
}
