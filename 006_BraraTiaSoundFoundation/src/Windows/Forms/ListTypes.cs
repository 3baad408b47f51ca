/*
 * Defines the model of the list control. Rows expose cell values by column name, and a sub-item
 * turns one cell into parts. Each part names the drawer that paints it and the editors that edit
 * it. ListDrawDescriptor carries the graphics, font, images and per-cell state to the drawers, and
 * GetFittedLength sums DrawWidth over a cell's parts to size a column. ListSubItem and its
 * subclasses give single-part cells whose drawer and editor names are fixed by each subclass.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using BraraTia.SoundFoundation.Core.Parameters;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    // List control types, used by ListCtrl, ListCtrlCore, the list adapters.

    public delegate void OperationExecutedEventHandler(object sender, OperationExecutedEventArgs e);

    public enum ListItemInPosition { None, Upper, Center, Lower }

    public enum DropPosition { None, Upper, Center, Lower }

    public enum CaretMove
    {
        Left, Right, Up, Down, LeftWithoutNewLine, RightWithoutNewLine, TabLeft, TabRight,
        MostLeft, MostRight, MostUp, MostDown, PageUp, PageDown,
        MostLeftInClient, MostRightInClient, MostUpInClient, MostDownInClient,
        Home, End, ControlLeft, ControlRight, ControlUp, ControlDown, ControlHome, ControlEnd,
    }

    /// <summary>A row; its cells are read by column (parameter) name.</summary>
    public interface IListItem
    {
        int Length { get; set; }
        bool Enabled { get; }
        bool CanEdit { get; }
        /// <summary>
        /// GetValue returns an IParameterValue, while GetConstValue returns an IConstParameterValue
        /// for the same column name. Drawing and measuring use the const form.
        /// </summary>
        IParameterValue GetValue(string name);
        IConstParameterValue GetConstValue(string name);
    }

    public interface IListItemCollection : IList<IListItem>, INotifyCollectionChanged
    {
    }

    public interface IListItemsSource
    {
        event EventHandler Updated;
        IListItemCollection Items { get; }
        void Sort(string name, Type type, SortOrder sortOrder);
        void BeginTransaction();
        void EndTransaction();
    }

    public interface IListItemInfo
    {
        IListItem Item { get; }
        int Index { get; }
        int Y { get; }
    }

    /// <summary>How a column's cells are laid out in parts and edited (ListColumnStyle.SubItemName).</summary>
    public interface IListSubItem
    {
        string Name { get; }
        Dictionary<string, object> PartParameters { get; }
        bool EditByKey { get; }
        /// <summary>
        /// The descriptor is passed in so that a sub-item can choose its parts from the value and
        /// bounds being drawn.
        /// </summary>
        IListPart[] GetParts(ListDrawDescriptor desc);
        string RepresentativeEditorName(bool immediateEdit);
    }

    public interface IListSubItemArgument
    {
        IListDrawerArgument DrawerArgument { get; }
        IInplaceEditorArgument EditorArgument { get; }
    }

    /// <summary>A part of a cell; Bounds are relative to the cell, Empty fills it.</summary>
    public interface IListPart
    {
        Rectangle Bounds { get; }
        string DrawerName { get; }
        string EditorName { get; }
        string EditorNameByDoubleClick { get; }
        bool EditByClick { get; }
        bool EditByClickOnCaret { get; }
        bool EditByDoubleClick { get; }
        bool DoubleClickable { get; }
        bool ItemDragable { get; }
        bool ItemSelectable { get; }
    }

    public interface IListPartDrawer
    {
        string Name { get; }
        void Draw(ListDrawDescriptor desc);
        /// <summary>
        /// GetFittedLength adds up this width over every part whose drawer is registered. If the
        /// total is 0, the column keeps the length passed in.
        /// </summary>
        int DrawWidth(ListDrawDescriptor desc);
    }

    public interface IListBackgroundDrawer
    {
        void Draw(ListDrawDescriptor desc);
    }

    public interface IListDrawerArgument
    {
    }

    /// <summary>What the background and part drawers get for one cell.</summary>
    public class ListDrawDescriptor
    {
        /// <summary>
        /// Only the graphics, font and images are fixed here. PartParameters starts as a new empty
        /// dictionary, and callers set Bounds, Part, Parameter and the brushes for each cell before
        /// drawing.
        /// </summary>
        public ListDrawDescriptor(Graphics gc, Font font, ListImageDictionary images)
        {
            this.Gc = gc;
            this.Font = font;
            this.Images = images;
            this.PartParameters = new Dictionary<string, object>();
        }

        public Graphics Gc { get; private set; }
        public Font Font { get; private set; }
        public ListImageDictionary Images { get; private set; }
        public Rectangle Bounds { get; set; }
        public IListItem Item { get; set; }
        public int Index { get; set; }
        public string Name { get; set; }
        public IConstParameterValue Parameter { get; set; }
        public IListPart Part { get; set; }
        public Dictionary<string, object> PartParameters { get; set; }
        public IListDrawerArgument DrawerArgument { get; set; }
        public ListContentDrawer ContentDrawer { get; set; }
        public bool Caret { get; set; }
        public bool Enabled { get; set; }
        public bool Focused { get; set; }
        public bool Selected { get; set; }
        public bool SubSelected { get; set; }
        public int Counter { get; set; }
        public Brush TextBrush { get; set; }
        public Brush ItemBackBrush { get; set; }
        public Brush SelectedItemBackBrush { get; set; }
        public Brush SelectedSubItemBackBrush { get; set; }
        public Pen ItemBorderPen { get; set; }
    }

    /// <summary>A cell part; the sub-items below are made of these.</summary>
    public class ListPart : IListPart
    {
        /// <summary>
        /// A null editorName turns off editing by click on the caret and by double click.
        /// EditByClick always starts false, and double-click, drag and select start enabled. For
        /// example, new ListPart("Text", null, Rectangle.Empty) can be selected and dragged but not
        /// edited.
        /// </summary>
        public ListPart(string drawerName, string editorName, Rectangle bounds)
        {
            this.DrawerName = drawerName;
            this.EditorName = editorName;
            this.EditorNameByDoubleClick = editorName;
            this.Bounds = bounds;
            this.EditByClickOnCaret = editorName != null;
            this.EditByDoubleClick = editorName != null;
            this.DoubleClickable = true;
            this.ItemDragable = true;
            this.ItemSelectable = true;
        }

        public Rectangle Bounds { get; set; }
        public string DrawerName { get; set; }
        public string EditorName { get; set; }
        public string EditorNameByDoubleClick { get; set; }
        public bool EditByClick { get; set; }
        public bool EditByClickOnCaret { get; set; }
        public bool EditByDoubleClick { get; set; }
        public bool DoubleClickable { get; set; }
        public bool ItemDragable { get; set; }
        public bool ItemSelectable { get; set; }
    }

    /// <summary>
    /// A cell of one part filling the cell, drawn and edited by the drawer/editor of the same name
    /// (the names ListCtrl registers). The plain ListSubItem ("") draws with the placeholder drawer.
    /// </summary>
    public class ListSubItem : IListSubItem
    {
        private string name;
        private string drawerName;
        private string editorName;

        /// <summary>
        /// The default sub-item has the name "", the drawer "" and no editor, so it cannot be
        /// edited by key.
        /// </summary>
        public ListSubItem() : this(string.Empty, string.Empty, null) { }

        /// <summary>
        /// The constructor is protected, so only subclasses choose the name, drawer and editor. A
        /// null editorName makes the cell read-only for key and part editing.
        /// </summary>
        protected ListSubItem(string name, string drawerName, string editorName)
        {
            this.name = name;
            this.drawerName = drawerName;
            this.editorName = editorName;
            this.PartParameters = new Dictionary<string, object>();
        }

        public string Name { get { return this.name; } }
        public Dictionary<string, object> PartParameters { get; private set; }
        /// <summary>
        /// EditByKey is true exactly when an editor name was given.
        /// </summary>
        public virtual bool EditByKey { get { return this.editorName != null; } }

        public virtual IListPart[] GetParts(ListDrawDescriptor desc)
        {
            // Each call creates a new single part with Rectangle.Empty, which makes it fill the
            // cell. The PartParameters of the sub-item are not copied into it.
            return new IListPart[] { new ListPart(this.drawerName, this.editorName, Rectangle.Empty) };
        }

        public virtual string RepresentativeEditorName(bool immediateEdit)
        {
            // The same editor is returned whether or not immediateEdit is set.
            return this.editorName;
        }
    }

    /// <summary>
    /// The row header draws with the Text drawer and has no editor, so its cells are never edited.
    /// </summary>
    public class ListSubItemRowHeader : ListSubItem { public ListSubItemRowHeader() : base("RowHeader", "Text", null) { } }
    public class ListSubItemText : ListSubItem { public ListSubItemText() : base("Text", "Text", "Text") { } }
    public class ListSubItemInteger : ListSubItem { public ListSubItemInteger() : base("Integer", "Integer", "Integer") { } }
    public class ListSubItemULong : ListSubItem { public ListSubItemULong() : base("ULong", "ULong", "ULong") { } }
    public class ListSubItemDecimal : ListSubItem { public ListSubItemDecimal() : base("Decimal", "Decimal", "Decimal") { } }
    public class ListSubItemDouble : ListSubItem { public ListSubItemDouble() : base("Double", "Double", "Double") { } }
    public class ListSubItemFloat : ListSubItem { public ListSubItemFloat() : base("Float", "Float", "Float") { } }
    public class ListSubItemFilePath : ListSubItem { public ListSubItemFilePath() : base("FilePath", "FilePath", "FilePath") { } }
    public class ListSubItemCheckBox : ListSubItem { public ListSubItemCheckBox() : base("CheckBox", "CheckBox", "CheckBox") { } }
    /// <summary>
    /// The three drop-down kinds all draw with the Text drawer but each opens its own editor.
    /// </summary>
    public class ListSubItemDropDown : ListSubItem { public ListSubItemDropDown() : base("DropDown", "Text", "DropDown") { } }
    public class ListSubItemAssistDropDown : ListSubItem { public ListSubItemAssistDropDown() : base("AssistDropDown", "Text", "AssistDropDown") { } }
    public class ListSubItemDropDownList : ListSubItem { public ListSubItemDropDownList() : base("DropDownList", "Text", "DropDownList") { } }
    /// <summary>
    /// Size cells draw with their own drawer and have no editor.
    /// </summary>
    public class ListSubItemSize : ListSubItem { public ListSubItemSize() : base("Size", "Size", null) { } }
}
