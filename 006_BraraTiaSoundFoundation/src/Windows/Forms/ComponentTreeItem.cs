/*
 * Keeps a tree of display items in step with a tree of Component objects, in both directions,
 * through a ComponentTreeAdapter. Each ComponentTreeItem watches two collections: its own
 * Children, where adds and removes are reported to the adapter as component changes, and its
 * Target's Children, where adds and removes are reported to the adapter as item changes. Two
 * per-item flags stop one direction from echoing back into the other while a change is being
 * handled. Parameter access goes through ParameterEditor objects, whose edits are routed back to
 * the adapter's SetValue.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using BraraTia.SoundFoundation;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundFoundation.Controls;
using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Core.Parameters;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    public class ComponentTreeItem : ITreeItem, IDisposable
    {
        #region ITreeItem

        #region ITreeItem プロパティ

        /// <summary>
        /// Assigning any ITreeItem that is not a ComponentTreeItem stores null, because of the `as`
        /// cast.
        /// </summary>
        ITreeItem ITreeItem.Parent
        {
            get { return this.Parent; }
            set { this.Parent = value as ComponentTreeItem; }
        }

        ITreeItemCollection ITreeItem.Children { get { return this.Children; } }

        #endregion

        #endregion

        #region Parent and Children

        public ComponentTreeItem Parent { get; set; }
        public ITreeItemCollection Children { get { return this._children; } }

        /// <summary>
        /// Looks this item up in its parent's Children and returns the item just before it, or null
        /// at the root or at index 0. A sibling that is not a ComponentTreeItem also comes back as
        /// null.
        /// </summary>
        public ITreeItem PreviousSibling
        {
            get
            {
                if (this.Parent == null) return null;

                var index = this.Parent.Children.IndexOf(this);
                if (index - 1 < 0) return null;

                return this.Parent.Children[index - 1] as ComponentTreeItem;
            }
        }

        public ITreeItem NextSibling
        {
            get
            {
                if (this.Parent == null) return null;

                var index = this.Parent.Children.IndexOf(this);
                if (index + 1 >= this.Parent.Children.Count) return null;

                return this.Parent.Children[index + 1] as ComponentTreeItem;
            }
        }

        #endregion

        #region ComponentTreeItem 試験

        /// <summary>
        /// The setter moves the CollectionChanged subscription from the old component to the new
        /// one, so only the current Target's child changes reach Target_CollectionChanged. Null is
        /// allowed and just leaves nothing subscribed.
        /// </summary>
        public virtual Component Target
        {
            get { return this._target; }
            set
            {
                if (this._target != null)
                {
                    this._target.Children.CollectionChanged -= this.Target_CollectionChanged;
                }
                this._target = value;
                if (this._target != null)
                {
                    this._target.Children.CollectionChanged += this.Target_CollectionChanged;
                }
            }
        }

        /// <summary>
        /// An item with no adapter of its own uses its parent's, which recurses up the chain. The
        /// nearest ancestor with a non-null adapter wins, and the result is null if none has one.
        /// </summary>
        public ComponentTreeAdapter Adapter
        {
            get
            {
                if (this._adapter == null && this.Parent != null)return this.Parent.Adapter;

                return this._adapter;
            }
            set
            {
                this._adapter = value;
            }
        }

        public bool Enabled
        {
            get { return this._enabled; }
            set { this._enabled = value; }
        }

        public bool Visible
        {
            get { return this._visible; }
            set { this._visible = value; }
        }

        public bool Container
        {
            get { return this._container; }
            set { this._container = value; }
        }

        public bool Expanded
        {
            get { return this._expanded; }
            set { this._expanded = value; }
        }

        public bool Expander
        {
            get { return this._expander; }
            set { this._expander = value; }
        }

        public string ExpandIconName
        {
            get { return this._expandIconName; }
            set { this._expandIconName = value; }
        }

        public string CollapseIconName
        {
            get { return this._collapseIconName; }
            set { this._collapseIconName = value; }
        }

        public bool CanEdit
        {
            get { return this._canEdit; }
            set { this._canEdit = value; }
        }

        public string SubItemName
        {
            get { return this._subItemName; }
            set { this._subItemName = value; }
        }

        public int Length
        {
            get { return this._length; }
            set { this._length = value; }
        }

        #endregion

        #region Depth

        /// <summary>
        /// Counts the ancestors by walking Parent links. A root gives 0, and a grandchild of a root
        /// gives 2.
        /// </summary>
        public int Depth
        {
            get
            {
                var h = this.Parent;
                var depth = 0;
                while (h != null)
                {
                    h = h.Parent;

                    depth++;
                }

                return depth;
            }
        }

        #endregion

        #region Parameters プロパティ テスト中

        /// <summary>
        /// Returns null when CanEdit is false or when the Target has no parameter under the
        /// adapter-converted name. Otherwise it wraps the value in a new ParameterEditor on every
        /// call, so each returned editor carries its own ValueChanged subscription. Target must be
        /// non-null here.
        /// </summary>
        public IParameterValue GetValue(string name)
        {
            if (!this.CanEdit)
            {
                return null;
            }

            ParameterEditor parameter = null;
            var adapter = this.Adapter;
            if (adapter != null)
            {
                name = adapter.NameConvert(name);
            }

            if (!this.Target.Parameters.ContainsKey(name))
            {
                return null;
            }

            parameter = new ParameterEditor(name, this.GetParameterValue(name));
            parameter.ValueChanged += this.OnParameterValueChanged;

            return parameter;
        }

        /// <summary>
        /// Overwrites the four keys in the caller's dictionary. Expanded is written as
        /// bool.ToString(), which gives "True" or "False", and the icon names may be null.
        /// </summary>
        public virtual void GetConstValues(Dictionary<string, string> parameters)
        {
            parameters["Caption"] = this.Target.Name;
            parameters["Expanded"] = this.Expanded.ToString();
            parameters["ExpandIcon"] = this.ExpandIconName;
            parameters["CollapseIcon"] = this.CollapseIconName;
        }

        /// <summary>
        /// The override point for supplying a parameter's value. The name has already been
        /// converted by the adapter, and its presence in Target.Parameters has been checked.
        /// </summary>
        protected virtual IParameterValue GetParameterValue(string name)
        {
            return this.Target.Parameters[name];
        }

        #endregion

        #region Component 編集 テスト中

        /// <summary>
        /// Only Add and Remove are forwarded to the adapter, and Reset and the other actions do
        /// nothing. Each item is cast to Component, so a non-Component item throws
        /// InvalidCastException.
        /// </summary>
        protected virtual void OnTargetCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var item in e.NewItems)
                    {
                        this.Target_ChildItemAdded((Component)item);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var item in e.OldItems)
                    {
                        this.Target_ChildItemRemoved((Component)item);
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// An empty hook, called after an edited parameter value has been passed to the adapter.
        /// </summary>
        protected virtual void OnValueChanged(EventArgs e)
        {
        }

        #endregion

        /// <summary>
        /// Forwards an editor's new value to the adapter. The value is passed with an `as string`
        /// cast, so any non-string value arrives as null. With no adapter, the edit is dropped and
        /// OnValueChanged is not raised.
        /// </summary>
        private void OnParameterValueChanged(object sender, EventArgs e)
        {
            var parameter = sender as ParameterEditor;
            var adapter = this.Adapter;

            if (adapter == null)
            {
                return;
            }

            adapter.SetValue(this, parameter.Name, parameter.Value as string);

            this.OnValueChanged(e);
        }

        /// <summary>
        /// Reports the new child against the nearest item that has a Target, starting with this
        /// item, since a Target-less item has no component to attach to.
        /// </summary>
        private void Children_ItemAdded(ITreeItem item)
        {
            var adapter = this.Adapter;
            if (adapter == null)
            {
                return;
            }

            adapter.AddComponent(this.FirstParentHavingTarget, item as ComponentTreeItem);
        }

        private void Children_ItemRemoved(ITreeItem item)
        {
            var adapter = this.Adapter;
            if (adapter == null)
            {
                return;
            }

            adapter.RemoveComponent(this.FirstParentHavingTarget, item as ComponentTreeItem);
        }

        /// <summary>
        /// Model-to-tree direction: a component added under Target is handed to the adapter as a
        /// new item to build.
        /// </summary>
        private void Target_ChildItemAdded(Component component)
        {
            var adapter = this.Adapter;
            if (adapter == null)
            {
                return;
            }
            adapter.AddItem(component);
        }

        private void Target_ChildItemRemoved(Component component)
        {
            var adapter = this.Adapter;
            if (adapter == null)
            {
                return;
            }
            adapter.RemoveItem(component);
        }

        /// <summary>
        /// Starts at this item itself, so it returns this item whenever Target is set. Otherwise it
        /// climbs Parent links and returns null if no ancestor has a Target.
        /// </summary>
        private ComponentTreeItem FirstParentHavingTarget
        {
            get
            {
                var h = this;
                while (true)
                {
                    if (h == null) return null;
                    if (h.Target != null) return h;
                    h = h.Parent;
                }
            }
        }

        /// <summary>
        /// The receiving flag is raised for the whole handler, so any Target collection change the
        /// adapter triggers from here is ignored by Target_CollectionChanged. Reset, which Clear
        /// raises, neither reparents children nor tells the adapter.
        /// </summary>
        private void Children_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this._isReceivingChildrenChanged = true;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var item in e.NewItems)
                    {
                        var child = (ITreeItem)item;
                        // Parent is set before the adapter is told, so the new child can already
                        // see its ancestors, and inherit the adapter, during AddComponent.
                        child.Parent = this;
                        if (!this._isNotifyingChildrenChanged)
                        {
                            this.Children_ItemAdded(child);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var item in e.OldItems)
                    {
                        var child = (ITreeItem)item;
                        // Skipped when the change came from the Target side, since the component
                        // is already gone there. The adapter is told before Parent is cleared, so
                        // the removed child still has its ancestor chain during RemoveComponent.
                        if (!this._isNotifyingChildrenChanged)
                        {
                            this.Children_ItemRemoved(child);
                        }
                        child.Parent = null;
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    break;
                default:
                    break;
            }

            this._isReceivingChildrenChanged = false;
        }

        /// <summary>
        /// Ignores Target changes caused by this item's own Children handler. Otherwise it raises
        /// the notifying flag, so any children the adapter adds or removes in response are
        /// reparented without being reported back as component changes.
        /// </summary>
        private void Target_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (this._isReceivingChildrenChanged)
            {
                return;
            }

            this._isNotifyingChildrenChanged = true;
            this.OnTargetCollectionChanged(e);
            this._isNotifyingChildrenChanged = false;
        }

        private ComponentTreeAdapter _adapter;
        private ComponentTreeItemCollection _children;
        private Component _target;
        /// <summary>
        /// Set only while this item is handling a change that started on its Target.
        /// </summary>
        private bool _isNotifyingChildrenChanged;
        /// <summary>
        /// Set only while this item is handling a change to its own Children collection.
        /// </summary>
        private bool _isReceivingChildrenChanged;

        /// <summary>
        /// Target is assigned through the property so its collection subscription is made. Length
        /// defaults to 16, and Enabled, Visible and CanEdit default to true. Container, Expanded
        /// and Expander stay false, and the icon names stay null.
        /// </summary>
        public ComponentTreeItem(Component component)
        {
            this.Target = component;
            this.SubItemName = string.Empty;
            this.Length = 16;
            this.Enabled = true;
            this.Visible = true;
            this.CanEdit = true;

            this._children = new ComponentTreeItemCollection();
            this._children.CollectionChanged += this.Children_CollectionChanged;
        }

        /// <summary>
        /// Clearing Target through the property removes the handler from the component's Children,
        /// so the component no longer holds a reference to this item.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.Target = null;
        }

        private bool _enabled;
        private bool _visible;
        private bool _container;
        private bool _expanded;
        private bool _expander;
        private string _expandIconName;
        private string _collapseIconName;
        private bool _canEdit;
        private string _subItemName;
        private int _length;
    }

    /// <summary>
    /// A Collection&lt;ITreeItem&gt; that raises CollectionChanged after each insert, remove and
    /// clear. The `new` members re-expose base behaviour under the ITreeItemCollection signatures.
    /// </summary>
    public class ComponentTreeItemCollection : System.Collections.ObjectModel.Collection<ITreeItem>, ITreeItemCollection
    {
        /// <summary>
        /// Reads the wrapped list's flag. With the parameterless base constructor, that list is a
        /// List&lt;ITreeItem&gt;, so the result is false.
        /// </summary>
        public new bool IsReadOnly { get { return base.Items.IsReadOnly; } }
        public new int Count { get { return base.Count; } }

        /// <summary>
        /// Assignment here goes through SetItem, which is not overridden, so a replacement raises
        /// no CollectionChanged.
        /// </summary>
        public new ITreeItem this[int index]
        {
            get
            {
                return base[index];
            }
            set
            {
                base[index] = value;
            }
        }

        public new int IndexOf(ITreeItem item)
        {
            return base.IndexOf(item);
        }

        public new bool Contains(ITreeItem item)
        {
            return base.Contains(item);
        }

        public new void CopyTo(ITreeItem[] array, int index)
        {
            base.CopyTo(array, index);
        }

        /// <summary>
        /// The foreach casts each element, so any item that is not a ComponentTreeItem throws
        /// InvalidCastException.
        /// </summary>
        public ComponentTreeItem[] ToArray()
        {
            var itemList = new List<ComponentTreeItem>();
            foreach (ComponentTreeItem obj in this)
            {
                itemList.Add(obj);
            }

            return itemList.ToArray();
        }

        /// <summary>
        /// Add and Insert both end here. The event index comes from IndexOf after insertion, so it
        /// is the first equal item's position, which differs from index only if the item already
        /// appears earlier.
        /// </summary>
        protected override void InsertItem(int index, ITreeItem item)
        {
            base.InsertItem(index, item);
            this.OnCollectionChanged(this.CreateEventArgsAdd(item, this.IndexOf(item)));
        }

        /// <summary>
        /// The item is read before removal, because afterwards index points at the next element.
        /// Remove and RemoveAt both end here.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            this.OnCollectionChanged(this.CreateEventArgsRemove(item, index));
        }

        /// <summary>
        /// Clear raises a bare Reset, which carries no list of the removed items.
        /// </summary>
        protected override void ClearItems()
        {
            base.ClearItems();
            this.OnCollectionChanged(this.CreateEventArgsReset());
        }

        #region INotifyCollectionChanged 試験

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        protected NotifyCollectionChangedEventArgs CreateEventArgsReset()
        {
            return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
        }

        protected NotifyCollectionChangedEventArgs CreateEventArgsAdd(ITreeItem item, int index)
        {
            return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index);
        }

        protected NotifyCollectionChangedEventArgs CreateEventArgsRemove(ITreeItem item, int index)
        {
            return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index);
        }

        /// <summary>
        /// Handlers run synchronously, so an owning item's Children_CollectionChanged has finished
        /// before Add, Remove or Clear returns.
        /// </summary>
        protected void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (this.CollectionChanged != null)
            {
                this.CollectionChanged(this, e);
            }
        }

        #endregion

        /// <summary>
        /// Satisfies the generic IEnumerable explicitly by handing back the base Collection
        /// enumerator.
        /// </summary>
        IEnumerator<ITreeItem> IEnumerable<ITreeItem>.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
