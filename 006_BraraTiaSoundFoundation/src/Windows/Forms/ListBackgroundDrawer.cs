/*
 * Fills a list cell's background with one brush from the descriptor, chosen by selection state. A
 * subitem selection wins over an item selection, and unselected cells get the plain item brush.
 * The interface Draw forwards to the virtual DrawInternal, so subclasses override DrawInternal.
 */
using System.Drawing;

using CWin32;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    public class ListBackgroundDrawer : IListBackgroundDrawer
    {
        #region IListBackgroundDrawer members

        void IListBackgroundDrawer.Draw(ListDrawDescriptor desc)
        {
            this.DrawInternal(desc);
        }

        #endregion

        protected virtual void DrawInternal(ListDrawDescriptor desc)
        {
            Brush brush = null;
            if (desc.SubSelected)
            {
                brush = desc.SelectedSubItemBackBrush;
            }
            else if (desc.Selected)
            {
                brush = desc.SelectedItemBackBrush;
            }
            else
            {
                brush = desc.ItemBackBrush;
            }

            desc.Gc.FillRectangle(brush, desc.Bounds);
        }
    }
}
