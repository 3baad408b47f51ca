using System.Drawing;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using BraraTia.SoundFoundation.Core.Parameters;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// Fields of ListCtrlCore and its operators that the other pieces share, and the column length that fits a value.
    /// </summary>
    public partial class ListCtrlCore
    {
        // caret marker (the caret to come after a click)
        IListItem caretMarkerItem;
        string caretMarkerName;

        // rubber band: toggling (Ctrl), logical Y range
        bool rubberBandToggle;
        int rubberBandBeginY, rubberBandEndY;

        // in-place edit: item, column
        IListItem editItem;
        string editName;

        // brushes and pens made by CreateGraphicContext
        Brush selectedColumnBrush, unfocusedColumnBrush;
        Pen itemBorderPen;

        // edit reserved by a key: started by the edit key
        bool editByEditBeginKey;

        /// <summary>
        /// The column length that fits the widest value (OnHeaderVSplitDoubleClick): the widths the part drawers
        /// report for the value; the length passed in when nothing can be measured.
        /// </summary>
        int GetFittedLength(string name, IConstParameterValue value, int length)
        {
            IListSubItem subItem = GetSubItemByStyleName(name);
            if (subItem == null || value == null) return length;
            using (Graphics gc = this.CreateGraphics())
            {
                ListDrawDescriptor desc = new ListDrawDescriptor(gc, this.Font, OwnerCtrl.Images);
                desc.Name = name;
                desc.Parameter = value;
                desc.PartParameters = subItem.PartParameters;
                int width = 0;
                IListPartDrawer drawer = null;
                foreach (IListPart part in subItem.GetParts(desc))
                {
                    desc.Bounds = part.Bounds;
                    desc.Part = part;
                    if (OwnerCtrl.PartDrawers.TryGetValue(part.DrawerName, out drawer)) width += drawer.DrawWidth(desc);
                }
                return width > 0 ? width : length;
            }
        }

        private partial class MoveOperator
        {
            private bool canMove;
            private int beginLogicalY;
        }

        private partial class ExchangeOperator
        {
            // whether the row under the press was already selected
            bool pressedItemSelected;
        }
    }
}
