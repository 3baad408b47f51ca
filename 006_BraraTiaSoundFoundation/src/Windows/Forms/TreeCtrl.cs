using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// The tree control: a UserControl holding one TreeCtrlCore, as ListCtrl holds its ListCtrlCore.
    /// It gives TreeCtrlCore what that asks of its owner.
    /// </summary>
    public class TreeCtrl : UserControl, ITreeCtrlContainer
    {
        private TreeCtrlCore core;
        private ITreeItemsSource itemsSource;
        private TreeItemInfo[] infos;
        /// <summary>
        /// One shared instance. GetItemSelecteds hands this same dictionary to the core, so the
        /// core's changes show up in SelectedItems.
        /// </summary>
        private TreeItemSelectedDictionary itemSelecteds = new TreeItemSelectedDictionary();

        public event EventHandler SelectChanged;
        public event EventHandler EditBegan;
        public event EventHandler EditEnded;

        public TreeCtrl()
        {
            Images = new TreeImageDictionary();
            PartDrawers = new TreeNameDictionary<ITreePartDrawer>();
            // Icon and Caption parts are drawn by default. The name Caption also picks the text
            // inplace editor and decides what OnDoubleClicked does.
            PartDrawers["Icon"] = new TreePartIconDrawer();
            PartDrawers["Caption"] = new TreePartCaptionDrawer();
            SubItems = new TreeNameDictionary<ITreeSubItem>();
            // The default sub item is registered under the empty-string key. TreeNameDictionary
            // gives null for any name with no entry.
            SubItems[string.Empty] = new TreeSubItem();
            InplaceEditors = new TreeNameDictionary<InplaceEditor>();
            InplaceEditors["Caption"] = new TextInplaceEditor();
            Drawer = new TreeDrawer();
            ItemDrawer = new TreeItemDrawer();
            Surveyer = new TreeSurveyer();
            IndentLength = 16;
            AllowDragItem = true;
            FollowSelectedItemToCaret = true;

            // The core is made last and fills the client area. OwnerCtrl points it back at this
            // control.
            core = new TreeCtrlCore();
            core.OwnerCtrl = this;
            core.Dock = DockStyle.Fill;
            Controls.Add(core);
        }

        public TreeImageDictionary Images { get; private set; }
        public TreeNameDictionary<ITreePartDrawer> PartDrawers { get; private set; }
        public TreeNameDictionary<ITreeSubItem> SubItems { get; private set; }
        public TreeNameDictionary<InplaceEditor> InplaceEditors { get; private set; }
        public ITreeDrawer Drawer { get; set; }
        public ITreeItemDrawer ItemDrawer { get; set; }
        public ITreeSurveyer Surveyer { get; set; }
        public ContextMenuStrip AttachedContextMenuStrip { get; set; }
        public int IndentLength { get; set; }
        public bool ReadOnly { get; set; }
        public bool AllowDragItem { get; set; }
        public bool ClickedOutsideUnselectItem { get; set; }
        public bool FollowSelectedItemToCaret { get; set; }
        public bool FullRowSelect { get; set; }
        public bool FullRowDoubleClickedCaption { get; set; }

        /// <summary>The core that draws and handles input.</summary>
        public TreeCtrlCore CoreCtrl { get { return core; } }

        public ITreeItemsSource ItemsSource
        {
            get { return itemsSource; }
            set
            {
                // Unsubscribing from the old source keeps its later Updated events from rebuilding
                // this control's rows. Setting null leaves the rows null.
                if (itemsSource != null) { itemsSource.Updated -= Src_Updated; }
                itemsSource = value;
                if (itemsSource != null) { itemsSource.Updated += Src_Updated; }
                UpdateInfos();
            }
        }

        /// <summary>The shown items: roots and the children of expanded items, depth first.</summary>
        public ITreeItemInfo[] ItemInfos { get { return infos; } }

        /// <summary>
        /// Order follows the dictionary's enumeration, not tree order.
        /// </summary>
        public ITreeItem[] SelectedItems { get { return itemSelecteds.Keys.ToArray(); } }

        public void UpdateInfos()
        {
            // With no source the row array becomes null rather than empty. The core is then
            // neither rescrolled nor repainted.
            if (itemsSource == null)
            {
                infos = null;
                return;
            }
            var list = new List<TreeItemInfo>();
            // Y adds up item lengths. For example, root A (16) expanded with child B (16), then
            // root C (16), gives rows A at 0, B at 16 and C at 32. Children of a collapsed item
            // take no row and no space.
            int y = 0;
            AddInfos(list, itemsSource.Items, ref y);
            infos = list.ToArray();
            // Loops over a copy of the keys because entries are removed inside the loop. A
            // selected item that collapsing hid or the source dropped is deselected with no
            // SelectChanged raised.
            foreach (ITreeItem item in itemSelecteds.Keys.ToArray())
            {
                if (!list.Any(i => i.Item == item)) { itemSelecteds.Remove(item); }
            }
            // The scroll range depends on the new rows, so it is updated before the repaint.
            core.UpdateScrollBar();
            core.Invalidate();
        }

        private static void AddInfos(List<TreeItemInfo> list, ITreeItemCollection items, ref int y)
        {
            foreach (ITreeItem item in items)
            {
                list.Add(new TreeItemInfo { Item = item, Y = y });
                y += item.Length;
                // Recursion shares y by ref, so descendants continue the running offset and the
                // next sibling starts below the last descendant.
                if (item.Expanded) { AddInfos(list, item.Children, ref y); }
            }
        }

        /// <summary>
        /// The ctrl argument is not used; every caller gets the same dictionary.
        /// </summary>
        public TreeItemSelectedDictionary GetItemSelecteds(TreeCtrlCore ctrl)
        {
            return itemSelecteds;
        }

        public void DemandInvalidate()
        {
            core.Invalidate();
        }

        public void OnSelectChanged()
        {
            if (SelectChanged != null) { SelectChanged(this, EventArgs.Empty); }
        }

        public void OnEditBegan()
        {
            if (EditBegan != null) { EditBegan(this, EventArgs.Empty); }
        }

        public void OnEditEnded()
        {
            // The editor has gone, so the control draws the new value; under Mono focus leaves
            // with the editor's box, so the core takes it back for the keys that follow.
            core.Invalidate();
            core.Focus();
            if (EditEnded != null) { EditEnded(this, EventArgs.Empty); }
        }

        /// <summary>A double-click on a caption edits it; elsewhere it opens or closes the item.</summary>
        public virtual TreeDoubleClickedAction OnDoubleClicked(ITreeItem item, string name)
        {
            return name == "Caption" ? TreeDoubleClickedAction.Edit : TreeDoubleClickedAction.ToggleExpand;
        }

        /// <summary>
        /// Both drop hooks refuse here. Derived controls override them to test and accept files
        /// dropped on an item.
        /// </summary>
        public virtual bool CanDropFiles(string[] filePaths, ITreeItem item)
        {
            return false;
        }

        public virtual bool DropFiles(string[] filePaths, ITreeItem item)
        {
            return false;
        }

        #region ITreeCtrlContainer

        /// <summary>An item can't go under itself or its own descendants.</summary>
        private static bool IsInside(ITreeItem target, ITreeItem[] items)
        {
            // Walks from target through itself and each ancestor. For example, dropping A onto A's
            // grandchild finds A two steps up and is refused.
            for (ITreeItem i = target; i != null; i = i.Parent)
            {
                if (items.Contains(i)) { return true; }
            }
            return false;
        }

        public virtual bool CanMoveSelectedItemToChild(ITreeItem targetItem, ITreeItem[] items)
        {
            // Dropping as a child needs the target to be a Container and not to lie within the
            // moved items.
            return targetItem.Container && !IsInside(targetItem, items);
        }

        public virtual bool CanMoveSelectedItemToPreviousSibling(ITreeItem targetItem, ITreeItem[] items)
        {
            // A root has no Parent, so items can't be placed beside a root as its sibling.
            return targetItem.Parent != null && !IsInside(targetItem, items);
        }

        public virtual bool CanMoveSelectedItemToNextSibling(ITreeItem targetItem, ITreeItem[] items)
        {
            return targetItem.Parent != null && !IsInside(targetItem, items);
        }

        public virtual bool CanExpanded(ITreeItem targetItem)
        {
            // By default an item can expand exactly when it reports an expander.
            return targetItem.Expander;
        }

        public virtual void MovedItems(ITreeItem[] items)
        {
            // A move changes the tree's shape, so the rows and their Y offsets are rebuilt.
            UpdateInfos();
        }

        #endregion

        private void Src_Updated(object sender, EventArgs e)
        {
            // Every Updated from the source rebuilds all rows and repaints.
            UpdateInfos();
        }
    }
}
