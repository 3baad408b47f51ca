using System.Drawing;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using BraraTia.SoundFoundation.Core.Parameters;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// ListCtrlCore.CollisionAndScroll, .CaretMoveAndSubItemDraw, .DrawingEditingEvents and ListCtrlCore.Ope.Exchange name the fields of ListCtrlCore.cs by single letters,
    /// ListCtrlCore.ViewController by m-names. These properties join those names to one storage each
    /// (the field of ListCtrlCore.cs where it has one).
    /// </summary>
    public partial class ListCtrlCore
    {
        // caret, its marker (the caret to come after a click) and the anchor ("cardinal") of Shift-selection
        IListItem f { get { return caretItem; } set { caretItem = value; } }
        IListItem mCaretItem { get { return caretItem; } set { caretItem = value; } }
        string g { get { return caretSubItemName; } set { caretSubItemName = value; } }
        string mCaretName { get { return caretSubItemName; } set { caretSubItemName = value; } }
        bool h { get { return caretVisible; } set { caretVisible = value; } }
        bool mCaretValid { get { return caretVisible; } set { caretVisible = value; } }
        IListItem caretMarkerItem;
        string caretMarkerName;
        IListItem i { get { return caretMarkerItem; } set { caretMarkerItem = value; } }
        IListItem mCaretMarkerItem { get { return caretMarkerItem; } set { caretMarkerItem = value; } }
        string j { get { return caretMarkerName; } set { caretMarkerName = value; } }
        string mCaretMarkerName { get { return caretMarkerName; } set { caretMarkerName = value; } }
        IListItem mCardinalItem { get { return anchorItem; } set { anchorItem = value; } }
        string mCardinalName { get { return anchorSubItemName; } set { anchorSubItemName = value; } }
        bool mCardinalValid { get { return anchorEnabled; } set { anchorEnabled = value; } }

        // rubber band: on, kind, toggling (Ctrl), column range, logical Y range
        bool rubberBandToggle;
        int rubberBandBeginY, rubberBandEndY;
        bool n { get { return rubberBanding; } set { rubberBanding = value; } }
        RubberBandKinds o { get { return rubberBandKind; } set { rubberBandKind = value; } }
        bool p { get { return rubberBandToggle; } set { rubberBandToggle = value; } }
        int q { get { return beginColumnIndex; } set { beginColumnIndex = value; } }
        int r { get { return endColumnIndex; } set { endColumnIndex = value; } }
        int s { get { return rubberBandBeginY; } set { rubberBandBeginY = value; } }
        int t { get { return rubberBandEndY; } set { rubberBandEndY = value; } }

        // drag marker
        bool u { get { return dragging; } set { dragging = value; } }
        IListItem v { get { return dropTargetItem; } set { dropTargetItem = value; } }
        ListItemInPosition w { get { return dropPosition; } set { dropPosition = value; } }

        // in-place edit: editor, item, column
        IListItem editItem;
        string editName;
        InplaceEditor x { get { return editor; } set { editor = value; } }
        InplaceEditor mEditor { get { return editor; } set { editor = value; } }
        IListItem y { get { return editItem; } set { editItem = value; } }
        string z { get { return editName; } set { editName = value; } }

        // brushes and pens made by CreateGraphicContext
        Brush selectedColumnBrush, unfocusedColumnBrush;
        Pen itemBorderPen;
        Brush aa { get { return textBrush; } set { textBrush = value; } }
        Brush mText { get { return textBrush; } set { textBrush = value; } }
        Brush ab { get { return selectedTextBrush; } set { selectedTextBrush = value; } }
        Brush mSelectedText { get { return selectedTextBrush; } set { selectedTextBrush = value; } }
        Brush ac { get { return selectedBackgroundBrush; } set { selectedBackgroundBrush = value; } }
        Brush mSelectedTextBack { get { return selectedBackgroundBrush; } set { selectedBackgroundBrush = value; } }
        Brush ad { get { return unfocusedBackgroundBrush; } set { unfocusedBackgroundBrush = value; } }
        Brush mUnselectedCellBack { get { return unfocusedBackgroundBrush; } set { unfocusedBackgroundBrush = value; } }
        Brush ae { get { return selectedColumnBrush; } set { selectedColumnBrush = value; } }
        Brush mSelectedColumnBack { get { return selectedColumnBrush; } set { selectedColumnBrush = value; } }
        Brush af { get { return unfocusedColumnBrush; } set { unfocusedColumnBrush = value; } }
        Brush mUnselectedColumnBack { get { return unfocusedColumnBrush; } set { unfocusedColumnBrush = value; } }
        Brush ag { get { return backgroundBrush; } set { backgroundBrush = value; } }
        Brush mBack { get { return backgroundBrush; } set { backgroundBrush = value; } }
        Pen ah { get { return itemBorderPen; } set { itemBorderPen = value; } }
        Pen mUnselectedParen { get { return itemBorderPen; } set { itemBorderPen = value; } }
        int ai { get { return lastFreeColumnRight; } }

        // edit reserved by a key: reserved, started by the edit key, immediate, the key, the typed text
        bool editByEditBeginKey;
        bool aj { get { return editReserved; } set { editReserved = value; } }
        bool ak { get { return editByEditBeginKey; } set { editByEditBeginKey = value; } }
        bool al { get { return immediateEditReserved; } set { immediateEditReserved = value; } }
        Keys am { get { return reservedKey; } set { reservedKey = value; } }
        StringBuilder an { get { return immediateEditBuffer; } }
        Dictionary<string, ColumnInfo> ao { get { return columnInfos; } }
        ListItemDashLineDictionary ap { get { return dashLines; } }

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

        /// <summary>
        /// ListCtrlCore.Ope.Exchange names the fields of its other half (ListCtrlCore.Operators.cs) by letters.
        /// </summary>
        private partial class ExchangeOperator
        {
            // press point, drag armed, row band armed, cell band armed, click edit armed
            ref Point acy { get { return ref mouseDownPoint; } }
            ListItemSelectedDictionary p { get { return reserveSelect; } set { reserveSelect = value; } }
            bool acz { get { return moveSelectBoxEnable; } set { moveSelectBoxEnable = value; } }
            bool ada { get { return movesubSelectBoxEnable; } set { movesubSelectBoxEnable = value; } }
            bool adb { get { return controlEnable; } set { controlEnable = value; } }
            bool e { get { return doEdit; } set { doEdit = value; } }
            // click edit: item, column, editor; immediate edit on timer
            IListItem f { get { return editItem; } set { editItem = value; } }
            string g { get { return editColumnName; } set { editColumnName = value; } }
            string h { get { return editParameterName; } set { editParameterName = value; } }
            bool n { get { return immediateEdit; } set { immediateEdit = value; } }
            bool o { get { return doneImmediateEdit; } set { doneImmediateEdit = value; } }
            // band: begin/end logical Y, begin/end column, state of the pressed row
            int i { get { return updateTop; } set { updateTop = value; } }
            int k { get { return updateBottom; } set { updateBottom = value; } }
            int j { get { return updateIndex; } set { updateIndex = value; } }
            int l { get { return updateLogicalY; } set { updateLogicalY = value; } }
            bool m;
        }
    }
}
