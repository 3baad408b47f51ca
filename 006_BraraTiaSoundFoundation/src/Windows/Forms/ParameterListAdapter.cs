/*
 * Keeps a flat list of ParameterListItem objects in step with an owner list of ComponentReference
 * entries, in both directions. When the adapter's own Items collection gains or loses entries
 * while interlocking is on, matching insert or remove operations are run against the owner list,
 * recorded in the optional OperationHistory and announced through OperationExecuted. When the
 * owner list raises its own change notifications, the adapter mirrors them into Items without
 * creating operations. Two flags, one set while each side is being handled, stop a change on one
 * side from echoing back from the other. The Updated event follows both kinds of change, and
 * raising it can be suspended and resumed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Specialized;
using BraraTia.SoundFoundation.Core.Parameters;
using BraraTia.SoundFoundation.Parameters;
using BraraTia.SoundFoundation.Operations;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    public class ParameterListAdapter : IListItemsSource
    {
        #region/* Constructors */
        /// <summary>
        /// Starts with interlocking on and subscribes to its own collection, so items added later
        /// are wired to this adapter from the first change.
        /// </summary>
        public ParameterListAdapter()
        {
            this.InterlockParameter = true;
            this._Items = new ParameterListItemCollection();
            this._Items.CollectionChanged += this._Items_CollectionChanged;
        }
        #endregion

        #region/* Public Events */
        public event EventHandler Updated;
        public event OperationExecutedEventHandler OperationExecuted;
        #endregion

        #region/* Public Properties */
        public IList<ComponentReference> OwnerItemList
        {
            get { return this._ownerItemList; }
        }

        /// <summary>
        /// Replaces the whole item set from a new owner list. Interlocking is turned off while
        /// rebuilding so the Clear and Add calls create no operations against either list, and the
        /// old owner list is unsubscribed first so it no longer drives this adapter. A null list
        /// leaves Items empty and no owner list attached.
        /// </summary>
        public void AddItems(IList<ComponentReference> list)
        {
            INotifyCollectionChanged ownerList = this._ownerItemList as INotifyCollectionChanged;
            if (ownerList != null)
            {
                ownerList.CollectionChanged -= this._OwnerItemList_CollectionChanged;
            }
            this.InterlockParameter = false;
            this.Items.Clear();
            if (list != null)
            {
                // The foreach loop casts each ComponentReference to IParameterProvider, so every
                // entry must implement it.
                foreach (IParameterProvider provider in list)
                {
                    this.Items.Add(this.CreateListItem(provider));
                }
            }
            this.InterlockParameter = true;
            this._ownerItemList = list;
            ownerList = this._ownerItemList as INotifyCollectionChanged;
            if (ownerList != null)
            {
                // Subscribing only after Items is rebuilt means the rebuild itself is never seen
                // as an owner-list change.
                ownerList.CollectionChanged += this._OwnerItemList_CollectionChanged;
            }
        }

        public ParameterListItemCollection Items
        {
            get { return this._Items; }
        }

        IListItemCollection IListItemsSource.Items
        {
            get { return this.Items; }
        }

        public bool InterlockParameter
        {
            get { return this._isInterlockParameter; }
            set { this._isInterlockParameter = value; }
        }

        public void BeginTransaction()
        {
            if (this.OperationHistory != null)
            {
                this.OperationHistory.BeginTransaction();
            }
        }

        /// <summary>
        /// Only the end of a transaction raises Updated; beginning or cancelling one does not.
        /// </summary>
        public void EndTransaction()
        {
            if (this.OperationHistory != null)
            {
                this.OperationHistory.EndTransaction();
            }
            this.OnUpdated();
        }

        public void CancelTransaction()
        {
            if (this.OperationHistory != null)
            {
                this.OperationHistory.CancelTransaction();
            }
        }

        public OperationHistory OperationHistory
        {
            get
            {
                return this._operationHistory;
            }
            set
            {
                this._operationHistory = value;
            }
        }

        /// <summary>
        /// Reorders Items without touching the owner list. SortOrder.None restores owner-list
        /// order, while Ascending and Descending use a merge sort driven by the comparer built from
        /// name and type. The collection is then cleared and refilled with interlocking off, so no
        /// insert or remove operations are recorded, though each change still passes through the
        /// collection handler and raises Updated.
        /// </summary>
        public void Sort(string name, Type type, SortOrder sortOrder)
        {
            ParameterListItem[] items = this.Items.ToArray();
            if (items.Length > 0)
            {
                switch (sortOrder)
                {
                    case SortOrder.None:
                        items = this._SortParameters(items);
                        break;

                    case SortOrder.Ascending:
                        items = this._SortParameters(items, this.CreateComparer(name, type, true));
                        break;

                    case SortOrder.Descending:
                        items = this._SortParameters(items, this.CreateComparer(name, type, false));
                        break;
                }
                this.InterlockParameter = false;
                this.Items.Clear();
                foreach (ParameterListItem item in items)
                {
                    this.Items.Add(item);
                }
                this.InterlockParameter = true;
            }
        }

        /// <summary>
        /// Changes nothing when the provider has no parameter under that name. Otherwise the
        /// operation is executed first and only then added to the history and announced.
        /// </summary>
        public virtual void SetValue(IParameterProvider provider, string name, object value)
        {
            SetParameterOperation operation = null;

            if (provider.Parameters.ContainsKey(name))
            {
                operation = new SetParameterOperation(
                    provider.Parameters,
                    name,
                    value
                    );
                operation.Execute();
                this.OnOperationExecuted(operation);
            }
        }

        /// <summary>
        /// Clears any pending flag, so only OnUpdated calls made after this point count toward the
        /// single catch-up raise in ResumeUpdatedEvent.
        /// </summary>
        public void SuspendUpdatedEvent()
        {
            this._isSuspendingOnUpdated = true;
            this._isResumedButNotUpdated = false;
        }

        /// <summary>
        /// Raises Updated at most once, however many updates were held back while suspended.
        /// </summary>
        public void ResumeUpdatedEvent()
        {
            this._isSuspendingOnUpdated = false;
            if (this._isResumedButNotUpdated)
            {
                this.OnUpdated();
            }
        }
        #endregion

        #region/* Protected Methods */
        protected virtual ParameterListItem CreateListItem(IParameterProvider provider)
        {
            return new ParameterListItem(provider);
        }

        protected virtual ListComparer CreateComparer(string name, Type type, bool ascending)
        {
            return new ListComparer(name, type, ascending);
        }

        /// <summary>
        /// Returns the item after the given one, or null when it is last. An item not in the
        /// collection gives index -1 + 1 = 0, so the first item is returned.
        /// </summary>
        protected ParameterListItem GetNextSibling(ParameterListItem item)
        {
            int sroIdx = this._Items.IndexOf(item) + 1;
            if (sroIdx >= this._Items.Count)
            {
                return null;
            }
            else
            {
                return this._Items[sroIdx] as ParameterListItem;
            }
        }

        /// <summary>
        /// The history receives the operation before handlers run, so a handler already sees it
        /// recorded.
        /// </summary>
        protected void OnOperationExecuted(Operation operation)
        {
            if (this.OperationHistory != null)
            {
                this.OperationHistory.AddOperation(operation);
            }
            this.OnOperationExecuted(new OperationExecutedEventArgs(operation));
        }

        protected void OnUpdated()
        {
            this.OnUpdated(new EventArgs());
        }
        #endregion

        #region/* Protected Virtual Methods */
        protected virtual void OnOperationExecuted(OperationExecutedEventArgs e)
        {
            if (this.OperationExecuted != null)
            {
                this.OperationExecuted(this, e);
            }
        }
        #endregion

        #region/* Private Methods */
        /// <summary>
        /// While suspended, the call only records that an update was missed.
        /// </summary>
        private void OnUpdated(EventArgs e)
        {
            if (this._isSuspendingOnUpdated)
            {
                this._isResumedButNotUpdated = true;
                return;
            }
            if (this.Updated != null)
            {
                this.Updated(this, e);
            }
        }

        /// <summary>
        /// Turns an item newly placed in Items into an InsertParameterOperation on the owner list.
        /// The target of the following item, or null when the new item is last, is passed to the
        /// operation as its position, so the owner list can follow the order of Items.
        /// </summary>
        void _item_ItemCombined(ParameterListItem sender)
        {
            if (this._isInterlockParameter == false)
            {
                return;
            }
            ParameterListItem sro = null;
            IList<ComponentReference> list = null;
            ComponentReference item = null;
            sro = this.GetNextSibling(sender);
            list = this._ownerItemList;
            if (sro != null)
            {
                item = (ComponentReference)sro.Target;
            }
            InsertParameterOperation operation =
                new InsertParameterOperation(
                    list,
                    item,
                    new ComponentReference[] { (ComponentReference)sender.Target }
                    );
            operation.Execute();
            this.OnOperationExecuted(operation);
        }

        /// <summary>
        /// Turns an item taken out of Items into a RemoveParameterOperation on the owner list for
        /// that item's target.
        /// </summary>
        void _item_ItemSeparated(ParameterListItem sender)
        {
            if (this._isInterlockParameter == false)
            {
                return;
            }
            RemoveParameterOperation operation =
                new RemoveParameterOperation(
                    this._ownerItemList,
                    new ComponentReference[] { (ComponentReference)sender.Target }
                );

            operation.Execute();
            this.OnOperationExecuted(operation);
        }

        /// <summary>
        /// Sets the self-change flag for the whole handler, so owner-list notifications raised by
        /// the operations it runs are ignored in _OwnerItemList_CollectionChanged instead of adding
        /// the same item a second time. Items added or removed while mirroring an owner-list change
        /// only get their Adapter set or cleared and create no operation. Actions other than Add
        /// and Remove still raise Updated.
        /// </summary>
        void _Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this._isItemsChangingItself = true;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (ParameterListItem item in e.NewItems)
                    {
                        item.Adapter = this;
                        if (this._isItemsChangedByOwnerList == false)
                        {
                            this._item_ItemCombined(item);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (ParameterListItem item in e.OldItems)
                    {
                        if (this._isItemsChangedByOwnerList == false)
                        {
                            this._item_ItemSeparated(item);
                        }
                        // Adapter is cleared after the remove operation is built, so the item
                        // stays attached until its operation has run.
                        item.Adapter = null;
                    }
                    break;
            }
            this._isItemsChangingItself = false;
            this.OnUpdated();
        }

        #region/* Old Private Methods */
        /// <summary>
        /// Returns every list item whose Target is the given provider, in collection order, and an
        /// empty array when none matches.
        /// </summary>
        ParameterListItem[] _GetRelatedParameters(IParameterProvider provider)
        {
            return Enumerable.ToArray(
                Enumerable.Where(
                    Enumerable.Cast<ParameterListItem>(this._Items),
                    delegate(ParameterListItem i) { return i.Target == provider; }
                ));
        }

        /// <summary>
        /// Places a list item for an owner entry so that Items follows owner order. For owner list
        /// [A, B, C] with B just added at index 1, idx becomes 2, the provider is C, and the new
        /// item is inserted at the index of C's first list item. When nothing follows in the owner
        /// list, the item is appended.
        /// </summary>
        void _Add(ComponentReference item)
        {
            if (this._isInterlockParameter == false)
            {
                return;
            }
            int idx = this._ownerItemList.IndexOf(item) + 1;
            if (idx < this._ownerItemList.Count)
            {
                IParameterProvider provider = this._ownerItemList[idx];
                ParameterListItem[] items = this._GetRelatedParameters(provider);
                idx = this._Items.IndexOf(items[0]);
                this._Items.Insert(idx, this.CreateListItem(item));
            }
            else
            {
                this._Items.Add(this.CreateListItem(item));
            }
        }

        /// <summary>
        /// Removes every list item whose target is the removed owner entry, not just the first.
        /// </summary>
        void _Remove(IParameterProvider item)
        {
            if (this._isInterlockParameter)
            {
                ParameterListItem[] items = this._GetRelatedParameters(item);
                foreach (ParameterListItem it in items)
                {
                    this._Items.Remove(it);
                }
            }
        }

        /// <summary>
        /// Returns at once for changes that the adapter's own operations caused. Otherwise it sets
        /// the owner-change flag so the mirrored Add and Remove calls on Items are not turned back
        /// into operations. Other actions, such as Replace or Reset, change nothing in Items but
        /// still raise Updated.
        /// </summary>
        void _OwnerItemList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (this._isItemsChangingItself)
            {
                return;
            }
            this._isItemsChangedByOwnerList = true;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (ComponentReference item in e.NewItems)
                    {
                        this._Add(item);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (ComponentReference item in e.OldItems)
                    {
                        this._Remove(item);
                    }
                    break;
            }
            this._isItemsChangedByOwnerList = false;
            this.OnUpdated();
        }

        /// <summary>
        /// Linear search that returns the first item targeting the provider, or null.
        /// </summary>
        ParameterListItem _GetItem(ParameterListItem[] items, IParameterProvider provider)
        {
            foreach (ParameterListItem item in items)
            {
                if (item.Target == provider)
                {
                    return item;
                }
            }
            return null;
        }
        /// <summary>
        /// Builds one entry per owner-list element, in owner order, from whatever _GetItem finds in
        /// the given array. If no owner list is set, the result is empty.
        /// </summary>
        private ParameterListItem[] _SortParameters(ParameterListItem[] items)
        {
            List<ParameterListItem> result = new List<ParameterListItem>();
            ParameterListItem it = null;
            if (this._ownerItemList != null)
            {
                foreach (ComponentReference item in this._ownerItemList)
                {
                    it = this._GetItem(items, item as IParameterProvider);
                    result.Add(it);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Copies the array into a list so the recursive merge sort can clear and refill it in
        /// place, leaving the input array unchanged.
        /// </summary>
        private ParameterListItem[] _SortParameters(ParameterListItem[] items, IComparer<IListItem> comparer)
        {
            if (items.Length <= 0)
            {
                return new ParameterListItem[0];
            }
            List<ParameterListItem> list = new List<ParameterListItem>();
            list.AddRange(items);
            this._SortParameters(comparer, list);
            return list.ToArray();
        }


        /// <summary>
        /// Top-down merge sort that rewrites the list in place. Zero or one element is already
        /// sorted, and two elements are swapped only when the first compares greater.
        /// </summary>
        private void _SortParameters(IComparer<IListItem> comparer, List<ParameterListItem> items)
        {
            // comparer と items は Null ではない前提
            int count = items.Count, i, j;
            switch (count)
            {
                case 0:
                    break;
                case 1:
                    break;
                case 2:
                    if (comparer.Compare(items[0], items[1]) > 0)
                    {
                        ParameterListItem tmp = items[0];
                        items[0] = items[1];
                        items[1] = tmp;
                    }
                    break;
                default:
                    List<ParameterListItem> head = new List<ParameterListItem>(),
                                            last = new List<ParameterListItem>();
                    // For 5 items, middlePoint is 2, so head gets items 0 and 1 and last gets
                    // items 2 to 4. Last then splits again into 1 and 2 elements.
                    int middlePoint = count / 2;
                    for (i = 0; i < items.Count; i++)
                    {
                        if (i < middlePoint)
                        {
                            head.Add(items[i]);
                        }
                        else
                        {
                            last.Add(items[i]);
                        }
                    }
                    this._SortParameters(comparer, head);
                    this._SortParameters(comparer, last);
                    items.Clear();
                    i = 0;
                    j = 0;
                    for (; ; )
                    {
                        // Once one half is used up, the rest of the other half is already in order
                        // and is copied across as it stands.
                        if (i >= head.Count)
                        {
                            for (; j < last.Count; j++)
                            {
                                items.Add(last[j]);
                            }
                            break;
                        }
                        if (j >= last.Count)
                        {
                            for (; i < head.Count; i++)
                            {
                                items.Add(head[i]);
                            }
                            break;
                        }
                        // Taking from last only on a strictly greater result keeps equal items in
                        // their original order, so the sort is stable.
                        if (comparer.Compare(head[i], last[j]) > 0)
                        {
                            items.Add(last[j]);
                            j++;
                        }
                        else
                        {
                            items.Add(head[i]);
                            i++;
                        }
                    }
                    break;
            }
        }
        #endregion
        #endregion

        #region/* Private Fields */
        private ParameterListItemCollection _Items;
        private IList<ComponentReference> _ownerItemList;
        /// <summary>
        /// True only while _Items_CollectionChanged is running.
        /// </summary>
        private bool _isItemsChangingItself = false;
        /// <summary>
        /// True only while owner-list changes are being copied into Items.
        /// </summary>
        private bool _isItemsChangedByOwnerList = false;
        private bool _isSuspendingOnUpdated = false;
        private bool _isResumedButNotUpdated = false;
        /// <summary>
        /// Starts false, but the constructor sets it to true before any item can be added.
        /// </summary>
        private bool _isInterlockParameter = false;
        private OperationHistory _operationHistory = null;
        #endregion
    }
}
