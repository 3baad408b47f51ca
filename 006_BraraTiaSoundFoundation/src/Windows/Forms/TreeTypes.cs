/*
 * Defines the tree control's contracts and small data types. Items carry parent, children, depth,
 * length and expansion state, and the items source raises Updated. Row infos hold an item and its
 * Y, and hit-test results carry an info, a part name and a drop position. The container checks are
 * what the core asks before moving items. Two dictionary helpers are included: a selection set
 * kept as keys, and name lookups that give null for unknown names instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using BraraTia.SoundFoundation.Core.Parameters;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    // Tree control types, used by TreeCtrlCore, TreeDrawer, TreeImplements and the tree adapters.

    public enum TreeItemInPosition { None, Upper, Center, Lower }

    /// <summary>What TreeCtrl.OnDoubleClicked tells TreeCtrlCore to do.</summary>
    public enum TreeDoubleClickedAction { None, ToggleExpand, Edit }

    public interface ITreeItem
    {
        ITreeItem Parent { get; set; }
        ITreeItemCollection Children { get; }
        ITreeItem NextSibling { get; }
        int Depth { get; }
        /// <summary>
        /// Length is what TreeCtrl adds to the running Y for this item's row.
        /// </summary>
        int Length { get; }
        bool Enabled { get; }
        /// <summary>
        /// Only Container items accept moved items as children
        /// (TreeCtrl.CanMoveSelectedItemToChild).
        /// </summary>
        bool Container { get; }
        bool Expanded { get; set; }
        /// <summary>
        /// TreeCtrl.CanExpanded returns this by default.
        /// </summary>
        bool Expander { get; }
        string SubItemName { get; }
        IParameterValue GetValue(string name);
        /// <summary>
        /// Fills a dictionary the caller supplies instead of returning a new one.
        /// </summary>
        void GetConstValues(Dictionary<string, string> parameters);
    }

    /// <summary>
    /// As a list it can be indexed and reordered, and CollectionChanged reports changes to it.
    /// </summary>
    public interface ITreeItemCollection : IList<ITreeItem>, INotifyCollectionChanged
    {
    }

    public interface ITreeItemsSource
    {
        event EventHandler Updated;
        ITreeItemCollection Items { get; }
        void BeginTransaction();
        void EndTransaction();
    }

    public interface ITreeItemInfo
    {
        ITreeItem Item { get; }
        int Y { get; }
    }

    /// <summary>A row of TreeCtrl.ItemInfos: a shown item and its logical Y.</summary>
    public class TreeItemInfo : ITreeItemInfo
    {
        public ITreeItem Item { get; set; }
        public int Y { get; set; }
    }

    public interface ITreeSubItem
    {
        string Name { get; }
        ITreePart[] GetParts(TreeItemDrawDescriptor desc);
        Rectangle BoundsForSelected { get; }
    }

    public interface ITreeSurveyer
    {
        Rectangle GetExpanderBounds(int indentLength, int height);
        Point GetDivergePoint(int indentLength, int height);
    }

    public interface ITreePart
    {
        string Name { get; }
        Rectangle Bounds { get; }
    }

    public interface ITreeDrawer
    {
        void Draw(TreeDrawDescriptor desc, ITreeItem item);
    }

    public interface ITreeItemDrawer
    {
        void Draw(TreeItemDrawDescriptor desc);
    }

    public interface ITreePartDrawer
    {
        string Name { get; }
        void Draw(TreeItemDrawDescriptor desc);
    }

    /// <summary>What TreeCtrlCore asks of its TreeCtrl before and after moving items by drag.</summary>
    public interface ITreeCtrlContainer
    {
        bool CanMoveSelectedItemToChild(ITreeItem targetItem, ITreeItem[] items);
        bool CanMoveSelectedItemToPreviousSibling(ITreeItem targetItem, ITreeItem[] items);
        bool CanMoveSelectedItemToNextSibling(ITreeItem targetItem, ITreeItem[] items);
        bool CanExpanded(ITreeItem targetItem);
        void MovedItems(ITreeItem[] items);
    }

    /// <summary>Result of a tree hit test, like ListCollisionResult.</summary>
    public class TreeCollisionResult
    {
        /// <summary>
        /// The empty hit has no info, an empty name and no selection; Item is then null.
        /// </summary>
        public TreeCollisionResult() : this(null, string.Empty) { }

        public TreeCollisionResult(ITreeItemInfo info, string name) : this(info, name, false) { }

        public TreeCollisionResult(ITreeItemInfo info, string name, bool selected)
        {
            this.Info = info;
            this.Name = name;
            this.Selected = selected;
        }

        /// <summary>
        /// Only this constructor sets InPosition; the others leave it at None, the enum's first
        /// member.
        /// </summary>
        public TreeCollisionResult(ITreeItemInfo info, string name, TreeItemInPosition inPosition) : this(info, name, false)
        {
            this.InPosition = inPosition;
        }

        public ITreeItemInfo Info { get; private set; }
        /// <summary>
        /// Stays null-safe for hits with no info.
        /// </summary>
        public ITreeItem Item { get { return this.Info == null ? null : this.Info.Item; } }
        public string Name { get; private set; }
        public bool Selected { get; private set; }
        public TreeItemInPosition InPosition { get; private set; }
    }

    /// <summary>The selected items; an item is selected while it is a key.</summary>
    public class TreeItemSelectedDictionary : Dictionary<ITreeItem, bool>
    {
        /// <summary>
        /// Selecting stores true and deselecting removes the key, so ContainsKey is the selection
        /// test.
        /// </summary>
        public void Selected(ITreeItem item, bool selected)
        {
            if (selected) { this[item] = true; } else { this.Remove(item); }
        }

        public void ToggleSelected(ITreeItem item)
        {
            // A present item is removed and an absent one is added.
            this.Selected(item, !this.ContainsKey(item));
        }
    }

    public class TreeCaretMovedEventArgs : EventArgs
    {
        public TreeCaretMovedEventArgs(ITreeItem item) : this(item, true) { }

        public TreeCaretMovedEventArgs(ITreeItem item, bool moved)
        {
            this.Item = item;
            this.Moved = moved;
        }

        public ITreeItem Item { get; private set; }
        public bool Moved { get; private set; }
    }

    public class TreeImageDictionary : Dictionary<string, Image>
    {
    }

    /// <summary>A name-keyed dictionary whose indexer gives null for a missing name, as TreeCtrlCore checks.</summary>
    public class TreeNameDictionary<T> : Dictionary<string, T> where T : class
    {
        /// <summary>
        /// new hides the base indexer only when it is called through this type. Through a
        /// Dictionary&lt;string, T&gt; reference, a missing key still throws KeyNotFoundException.
        /// </summary>
        public new T this[string name]
        {
            // A null name gives null without reaching TryGetValue, which would throw on null. The
            // setter still throws for a null name.
            get { T value; return name != null && this.TryGetValue(name, out value) ? value : null; }
            set { base[name] = value; }
        }
    }
}
