using System.Drawing;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using BraraTia.SoundFoundation.Core.Parameters;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// ListCtrlCore.ViewController names the fields of ListCtrlCore.cs by m-names. These properties join those
    /// names to one storage each (the field of ListCtrlCore.cs where it has one).
    /// </summary>
    public partial class ListCtrlCore
    {
        // caret, its marker (the caret to come after a click) and the anchor ("cardinal") of Shift-selection
        IListItem mCaretItem { get { return caretItem; } set { caretItem = value; } }
        string mCaretName { get { return caretSubItemName; } set { caretSubItemName = value; } }
        bool mCaretValid { get { return caretVisible; } set { caretVisible = value; } }
        IListItem caretMarkerItem;
        string caretMarkerName;
        IListItem mCaretMarkerItem { get { return caretMarkerItem; } set { caretMarkerItem = value; } }
        string mCaretMarkerName { get { return caretMarkerName; } set { caretMarkerName = value; } }
        IListItem mCardinalItem { get { return anchorItem; } set { anchorItem = value; } }
        string mCardinalName { get { return anchorSubItemName; } set { anchorSubItemName = value; } }
        bool mCardinalValid { get { return anchorEnabled; } set { anchorEnabled = value; } }

        // rubber band: on, kind, toggling (Ctrl), column range, logical Y range
        bool rubberBandToggle;
        int rubberBandBeginY, rubberBandEndY;

        // in-place edit: editor, item, column
        IListItem editItem;
        string editName;
        InplaceEditor mEditor { get { return editor; } set { editor = value; } }

        // brushes and pens made by CreateGraphicContext
        Brush selectedColumnBrush, unfocusedColumnBrush;
        Pen itemBorderPen;
        Brush mText { get { return textBrush; } set { textBrush = value; } }
        Brush mSelectedText { get { return selectedTextBrush; } set { selectedTextBrush = value; } }
        Brush mSelectedTextBack { get { return selectedBackgroundBrush; } set { selectedBackgroundBrush = value; } }
        Brush mUnselectedCellBack { get { return unfocusedBackgroundBrush; } set { unfocusedBackgroundBrush = value; } }
        Brush mSelectedColumnBack { get { return selectedColumnBrush; } set { selectedColumnBrush = value; } }
        Brush mUnselectedColumnBack { get { return unfocusedColumnBrush; } set { unfocusedColumnBrush = value; } }
        Brush mBack { get { return backgroundBrush; } set { backgroundBrush = value; } }
        Pen mUnselectedParen { get { return itemBorderPen; } set { itemBorderPen = value; } }

        // edit reserved by a key: reserved, started by the edit key, immediate, the key, the typed text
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
