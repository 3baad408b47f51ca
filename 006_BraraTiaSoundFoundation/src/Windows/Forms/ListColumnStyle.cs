/*
 * Defines how a list column is shown: its name, the sub-item name and type, an optional argument,
 * and whether the caret can be placed in it or its cells selected. The shorter constructors chain
 * to the full one with defaults. The single-name form uses an empty sub-item name, the string type
 * and no argument, and all forms except the full one allow both caret placement and selection. The
 * dictionaries below index drawers, sub-items and column styles by their own Name, so a lookup by
 * column name returns the matching object.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Core.Parameters;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    public class ListColumnStyle
    {
        private string              name;
        private string              subItemName;
        private IListSubItemArgument argument;
        private Type                subItemType;
        private bool                   canPutCaret;
        private bool                canSelect;

        /// <summary>
        /// Example: new ListColumnStyle("Volume") gives SubItemName "", SubItemType string, a null
        /// Argument, and CanPutCaret and CanSelect both true.
        /// </summary>
        public ListColumnStyle(string name)
            : this(name, String.Empty, typeof(string), null, true, true)
        {
        }

        public ListColumnStyle(string name, string subItemName, Type subItemType)
            : this(name, subItemName, subItemType, null, true, true)
        {
        }

        public ListColumnStyle(string name, string subItemName, Type subItemType, IListSubItemArgument argument)
            : this(name, subItemName, subItemType, argument, true, true)
        {
        }

        /// <summary>
        /// Assigns through the properties rather than the fields. None of the setters validate, so
        /// null names and types are stored as given.
        /// </summary>
        public ListColumnStyle(string name, string subItemName, Type subItemType ,IListSubItemArgument argument, bool canPutCaret, bool canSelect)
        {
            this.Name = name;
            this.SubItemName = subItemName;
            this.Argument = argument;
            this.SubItemType = subItemType;
            this.CanPutCaret = canPutCaret;
            this.CanSelect = canSelect;
        }

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public string SubItemName
        {
            get { return this.subItemName; }
            set { this.subItemName = value; }
        }

        public IListSubItemArgument Argument
        {
            get { return this.argument; }
            set { this.argument = value; }
        }

        public Type SubItemType
        {
            get { return this.subItemType; }
            set { this.subItemType = value; }
        }

        public bool CanPutCaret
        {
            get { return this.canPutCaret; }
            set { this.canPutCaret = value; }
        }

        public bool CanSelect
        {
            get { return this.canSelect; }
            set { this.canSelect = value; }
        }
    } //ListColumnStyle

    public class ListPartDrawerDictionary : Dictionary<string, IListPartDrawer>
    {
        /// <summary>
        /// Uses the drawer's Name as the key. Dictionary.Add throws on a duplicate name or a null
        /// name, and a null drawer fails when Name is read.
        /// </summary>
        public void Add(IListPartDrawer subItemDrawer)
        {
            this.Add(subItemDrawer.Name, subItemDrawer);
        }
    } //ListPartDrawerDictionary

    public class ListSubItemDictionary : Dictionary<string, IListSubItem>
    {
        /// <summary>
        /// Uses the sub-item's Name as the key. Like the other Add helpers, it throws if the name
        /// is null or already present.
        /// </summary>
        public void Add(IListSubItem subItem)
        {
            this.Add(subItem.Name, subItem);
        }
    } //ListSubItemDictionary

    public class ListColumnStyleDictionary : Dictionary<string, ListColumnStyle>
    {
        /// <summary>
        /// Uses the style's Name as the key. Because Name has a public setter, renaming a style
        /// after adding it does not change its key.
        /// </summary>
        public void Add(ListColumnStyle style)
        {
            this.Add(style.Name, style);
        }
    } //ListColumnStyleDictionary

    /// <summary>
    /// A plain string-to-Image map. It has no Add overload, so callers supply the key explicitly.
    /// </summary>
    public class ListImageDictionary : Dictionary<string, Image>
    {
    } //ListImageDictionary

} //BraraTia.SoundFoundation.Windows.Forms
