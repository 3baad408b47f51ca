using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Forms;

using BraraTia.SoundFoundation.Core.Resources;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundFoundation.Windows.Forms;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// Provides methods to sort the items in the component list.
    /// </summary>
    public class ListComparer : IComparer<IListItem>
    {
        System.Type m_DataType;
        string m_Name;
        bool m_IsAscending;
        Dictionary<System.Type, CompareHandler> m_CompareHandlers;

        /// <summary>
        /// Specifies the method to sort the items.
        /// </summary>
        /// <param name="a">The first value of sorting targets.</param>
        /// <param name="b">The second value of sorting targets.</param>
        /// <returns>If the value returned is 0, the two received values are equal. Otherwise the two values are not equal.</returns>
        protected delegate int CompareHandler(string a, string b);
        
        /// <summary>
        /// Used to get/set the dictionary object that has the bindings between the sorting method and the data type.
        /// </summary>
        protected Dictionary<System.Type, CompareHandler> CompareHandlers
        {
            get
            {
                return m_CompareHandlers;
            }
        }

        /// <summary>
        /// Initializes the ListComparer class.
        /// </summary>
        public ListComparer(string name, System.Type type, bool ascending)
        {
            m_Name = name;
            m_DataType = type;
            m_IsAscending = ascending;

            // Maps a column data type to the handler that parses and compares the cell text for
            // that type.
            m_CompareHandlers = new Dictionary<Type, CompareHandler>();

            m_CompareHandlers.Add(typeof(String), new CompareHandler(CompareString));
            m_CompareHandlers.Add(typeof(Int32), new CompareHandler(CompareInt));
            m_CompareHandlers.Add(typeof(UInt64), new CompareHandler(CompareUInt));
            m_CompareHandlers.Add(typeof(Single), new CompareHandler(CompareFloat));
            m_CompareHandlers.Add(typeof(Double), new CompareHandler(CompareDouble));
            m_CompareHandlers.Add(typeof(Boolean), new CompareHandler(CompareBool));
        }
        
        /// <summary>
        /// Compares the two objects.
        /// </summary>
        /// <param name="x">The first object to be compared.</param>
        /// <param name="y">The second object to be compared.</param>
        /// <returns>The comparison results. 0 is returned if the objects are equal.</returns>
        public int Compare(IListItem x, IListItem y)
        {
            int result = 0;

            CompareHandler compInvoker = null;

            BraraTia.SoundFoundation.Core.Parameters.IConstParameterValue xValue = null;
            BraraTia.SoundFoundation.Core.Parameters.IConstParameterValue yValue = null;

            string xStr = null;
            string yStr = null;

            xValue = x.GetConstValue(m_Name);
            yValue = y.GetConstValue(m_Name);

            // Both values are compared through their text form and parsed again by the handler for
            // the column's data type.
            xStr = xValue != null ? xValue.ToString() : null;
            yStr = yValue != null ? yValue.ToString() : null;

            // Null text is treated as empty, so the string fallback in each handler can call
            // CompareTo without a null receiver.
            if (xStr == null)
                xStr = string.Empty;
            if (yStr == null)
                yStr = string.Empty;

            // m_DataType must be one of the six types registered in the constructor. Any other
            // type makes the dictionary lookup throw KeyNotFoundException.
            if ((compInvoker = CompareHandlers[m_DataType]) != null)
                result = compInvoker(xStr, yStr);

            // Descending order is produced by negating the ascending result. A tie stays 0.
            if (!m_IsAscending)
                result *= -1;

            return result;
        }

        private int CompareString(string a, string b)
        {
            return a.CompareTo(b);
        }

        private int CompareInt(string a, string b)
        {
            int va = 0;
            int vb = 0;

            // If either string fails to parse, both are compared as plain text. A column with
            // mixed content therefore sorts partly by number and partly by text.
            try
            {
                va = Int32.Parse(a);
                vb = Int32.Parse(b);
            }
            catch
            {
                return a.CompareTo(b);
            }

            return va - vb;
        }

        private int CompareUInt(string a, string b)
        {
            UInt64 va = 0;
            UInt64 vb = 0;

            try
            {
                va = UInt64.Parse(a);
                vb = UInt64.Parse(b);
            }
            catch
            {
                return a.CompareTo(b);
            }
            // Explicit comparisons are used because subtracting two UInt64 values would wrap
            // around instead of going negative.
            if (va < vb)
                return -1;
            else if (va == vb)
                return 0;
            else
                return 1;
        }

        private int CompareFloat(string a, string b)
        {
            float va = 0.0f;
            float vb = 0.0f;

            try
            {
                // Single.Parse and Double.Parse use the current culture, so the decimal separator
                // that is accepted depends on the user's locale.
                va = Single.Parse(a);
                vb = Single.Parse(b);
            }
            catch
            {
                return a.CompareTo(b);
            }
            // If either value is NaN, neither test is true, so NaN compares equal to every value.
            if (va < vb)
                return -1;
            else if (va > vb)
                return 1;
            else
                return 0;
        }

        private int CompareDouble(string a, string b)
        {
            double va = 0.0;
            double vb = 0.0;

            try
            {
                va = Double.Parse(a);
                vb = Double.Parse(b);
            }
            catch
            {
                return a.CompareTo(b);
            }
            if (va < vb)
                return -1;
            else if (va > vb)
                return 1;
            else
                return 0;
        }

        private int CompareBool(string a, string b)
        {
            bool va = false;
            bool vb = false;

            try
            {
                va = Boolean.Parse(a);
                vb = Boolean.Parse(b);
            }
            catch
            {
                return a.CompareTo(b);
            }

            // In ascending order, true sorts before false.
            if (va == true && vb == false)
                return -1;
            else if (va == vb)
                return 0;
            else
                return 1;
        }
    }

    /// <summary>
    /// Represents the collection of header items.
    /// </summary>
    public class ComponentHeaderItemCollection : Collection<IHeaderItem>, IHeaderItemCollection
    {              
        /// <summary>
        /// Occurs when the collection is changed.
        /// </summary>        
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Adds multiple list items.
        /// </summary>
        /// <param name="collection">Items to be added.</param>
        public void AddRange(IEnumerable<IHeaderItem> collection)
        {
            // Nothing is raised for an empty sequence. Each Add raises its own Add event with the
            // item and its index, so no further event is raised for the whole batch.
            if (collection.Count<IHeaderItem>() > 0)
            {
                foreach (IHeaderItem item in collection)
                    Add(item);
            }
        }

        #region IHeaderItemCollection メンバ

        IEnumerator<IHeaderItem> IEnumerable<IHeaderItem>.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Copies the collection.
        /// </summary>
        /// <param name="array">Items to be copied.</param>
        /// <param name="arrayIndex">Index returned upon copying items.</param>
        public new void CopyTo(IHeaderItem[] array, int arrayIndex)
        {
            base.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Checks whether an item is included in the collection.
        /// </summary>
        /// <param name="item">Item to be checked.</param>
        /// <returns><c>True</c> if an item is included in the collection. Otherwise <c>False</c>.</returns>
        public new bool Contains(IHeaderItem item)
        {
            // The cast means that passing an IHeaderItem of another class throws instead of
            // returning false.
            return base.Contains((ComponentHeaderItem)item);
        }

        /// <summary>
        /// The ComponentListItem is acquired at the specified index location.
        /// </summary>
        /// <param name="i">The index of the ComponentListItem to be acquired.</param>
        /// <returns>The target COmponentListItem.</returns>
        public new IHeaderItem this[int i]
        {
            get
            {
                return base[i];
            }
            set
            {
                base[i] = (ComponentHeaderItem)value;
            }
        }

        /// <summary>
        /// Returns the index of the specified item in the collection. If there is no corresponding item, -1 is returned.
        /// </summary>
        /// <param name="item">Item to be searched.</param>
        /// <returns>The index of the specified item in the collection. If there is no corresponding item, -1 is returned.</returns>
        public new int IndexOf(IHeaderItem item)
        {
            return base.IndexOf((ComponentHeaderItem)item);
        }

        /// <summary>
        /// Deletes all the items in the collection.
        /// </summary>
        protected override void ClearItems()
        {
            base.ClearItems();

            NotifyCollectionChangedEventArgs eventArgs
                = new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Reset);

            OnCollectionChanged(eventArgs);
        }

        /// <summary>
        /// Inserts the item at the specified index location.
        /// </summary>
        /// <param name="index">The index location where the item is to be inserted.</param>
        /// <param name="item">Item to be inserted.</param>
        protected override void InsertItem(int index, IHeaderItem item)
        {
            // A null item is ignored and raises no event.
            if (item != null)
            {
                ((ComponentHeaderItem)item).TypeChanged += new EventHandler(item_TypeChanged);
                base.InsertItem(index, item);

                NotifyCollectionChangedEventArgs eventArgs
                    = new NotifyCollectionChangedEventArgs(
                        NotifyCollectionChangedAction.Add,
                        item,
                        index);

                OnCollectionChanged(eventArgs);
            }
        }

        /// <summary>
        /// Deletes the item at the specified index location.
        /// </summary>
        /// <param name="index">Index of the item that is to be deleted.</param>
        protected override void RemoveItem(int index)
        {
            // The item is read before removal so the Remove event can carry it along with its old
            // index.
            IHeaderItem item = this[index];
            base.RemoveItem(index);

            NotifyCollectionChangedEventArgs eventArgs
                 = new NotifyCollectionChangedEventArgs(
                     NotifyCollectionChangedAction.Remove,
                     item,
                     index);

            OnCollectionChanged(eventArgs);
        }

        /// <summary>
        /// Calls the CollectionChanged event.
        /// </summary>
        /// <param name="e"></param>
        protected void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (CollectionChanged != null)
            {
                CollectionChanged(this, e);
            }
        }

        /// <summary>
        /// Rebuilds the header so that columns appear in the order left-pinned, free, right-pinned.
        /// Within each group, columns keep their current relative order. For example, [Free A,
        /// Right B, Left C] becomes [C, A, B].
        /// </summary>
        private void item_TypeChanged(object sender, EventArgs e)
        {
            List<IHeaderItem> fixedLeft = new List<IHeaderItem>();
            List<IHeaderItem> free_ = new List<IHeaderItem>();
            List<IHeaderItem> fixedRight = new List<IHeaderItem>();

            IEnumerator<IHeaderItem> headers = GetEnumerator();

            while (headers.MoveNext())
            {
                IHeaderItem col = headers.Current;

                HeaderItemType type = col.Type;

                switch (type)
                {
                    case HeaderItemType.Free:
                        free_.Add(col);
                        break;
                    case HeaderItemType.LeftFixed:
                        fixedLeft.Add(col);
                        break;
                    case HeaderItemType.RightFixed:
                        fixedRight.Add(col);
                        break;
                    default:
                        break;
                }
            }

            // fixedLeft is reused as the combined result list, so free columns are appended after
            // the left-pinned ones.
            IEnumerator<IHeaderItem> freeEnumerator = free_.GetEnumerator();
            while (freeEnumerator.MoveNext())
            {
                IHeaderItem item = freeEnumerator.Current;
                fixedLeft.Add(item);
            }

            IEnumerator<IHeaderItem> rightItemEnumerator = fixedRight.GetEnumerator();
            while (rightItemEnumerator.MoveNext())
            {
                IHeaderItem item = rightItemEnumerator.Current;
                fixedLeft.Add(item);
            }

            // Clearing raises a Reset event and each Add raises an Add event. The final Reset
            // tells listeners that the whole order was rebuilt.
            this.Clear();

            IHeaderItem[] array = fixedLeft.ToArray();

            for (int i = 0; i < array.Length; i++)
            {
                IHeaderItem item = array[i];
                Add(item);
            }

            NotifyCollectionChangedEventArgs eventArgs
                = new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Reset);

            OnCollectionChanged(eventArgs);
        }

        #endregion
    }

    /// <summary>
    /// Represents the items in the column header.
    /// </summary>
    public class ComponentHeaderItem : IHeaderItem
    {
        private string m_Name = string.Empty;
        private HeaderItemType m_HeaderItemType;
        private int m_Length;
        private event EventHandler TypeChangd;
        private string m_Text;
        private bool m_Visible;
        private HorizontalAlignment m_Alignment;
        private int m_MaximumLength;
        private int m_MinimumLength;
        private List<System.Windows.Forms.SortOrder> m_SortOrders;

        /// <summary>
        /// Initializes the ComponentHeaderItem class..
        /// </summary>
        public ComponentHeaderItem(string name)
        {
            m_Name = name;
            Visible = true;
            // No handler is attached yet at this point, so setting the type here notifies nobody.
            Type = HeaderItemType.Free;
            Alignment = HorizontalAlignment.Center;
            // The limits are set before Length because the Length setter clamps against them. With
            // both limits still 0, a length of 100 would be clamped down to 0.
            MaximumLength = 10000;
            MinimumLength = 5;
            Length = 100;
            SortOrders = new List<System.Windows.Forms.SortOrder>()
            {
                System.Windows.Forms.SortOrder.Ascending,
                System.Windows.Forms.SortOrder.Descending,
                System.Windows.Forms.SortOrder.None
            };
        }

        /// <summary>
        /// Gets the name of the item.
        /// </summary>
        public string Name
        {
            get
            {
                return m_Name;
            }
        }

        /// <summary>
        /// Gets/sets the text displayed in the list header
        /// </summary>
        public string Text
        {
            get
            {
                return m_Text;
            }
            set
            {
                m_Text = value;
            }
        }

        /// <summary>
        /// Gets/sets the cell length.
        /// </summary>
        public int Length
        {
            get
            {
                return m_Length;
            }
            set
            {
                m_Length = value;

                // The value is clamped to [MinimumLength, MaximumLength]. With the defaults of 5
                // and 10000, 3 becomes 5 and 20000 becomes 10000. Changing either limit later does
                // not re-clamp the stored length.
                if (m_Length < MinimumLength)
                {
                    m_Length = MinimumLength;
                }
                else if (MaximumLength < m_Length)
                {
                    m_Length = MaximumLength;
                }
            }
        }

        /// <summary>
        /// If this is set to <c>True</c>, the text inside the list header is displayed.
        /// </summary>
        public bool Visible
        {
            get
            {
                return m_Visible;
            }
            set
            {
                m_Visible = value;
            }
        }

        /// <summary>
        /// Gets/sets the type of the cell.
        /// </summary>
        public HeaderItemType Type
        {
            get
            {
                return m_HeaderItemType;
            }
            set
            {
                // The event fires only when the type actually changes, so assigning the same value
                // does not trigger a header rebuild.
                if (m_HeaderItemType != value)
                {
                    m_HeaderItemType = value;
                    OnTypeChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets/sets the alignment of the text in the cell.
        /// </summary>
        public HorizontalAlignment Alignment
        {
            get
            {
                return m_Alignment;
            }
            set
            {
                m_Alignment = value;
            }
        }

        /// <summary>
        /// The upper limit of the cell length.
        /// </summary>
        public int MaximumLength
        {
            get
            {
                return m_MaximumLength;
            }
            set
            {
                m_MaximumLength = value;
            }
        }

        /// <summary>
        /// The lower limit of the cell length.
        /// </summary>
        public int MinimumLength
        {
            get
            {
                return m_MinimumLength;
            }
            set
            {
                m_MinimumLength = value;
            }
        }

        /// <summary>
        /// Sorting method of the items in the cell.
        /// </summary>
        public List<System.Windows.Forms.SortOrder> SortOrders
        {
            get
            {
                return m_SortOrders;
            }
            set
            {
                m_SortOrders = value;
            }
        }

        /// <summary>
        /// Occurs when the cell type changes.
        /// </summary>
        public event EventHandler TypeChanged
        {
            add
            {
                TypeChangd += value;
            }
            remove
            {
                TypeChangd -= value;
            }
        }


        /// <summary>
        /// Raises TypeChangd. The owning header collection listens to it in order to reorder
        /// columns.
        /// </summary>
        private void OnTypeChanged(EventArgs e)
        {
            if (TypeChangd != null)
            {
                TypeChangd(this, e);
            }
        }
    }

    /// <summary>
    /// Represents the items in the component list.
    /// </summary>
    public class ComponentListItem : IListItem, IDisposable
    {
        private BraraTia.SoundFoundation.Projects.Component m_Target;
        private ComponentListAdapter m_Adapter;
        private bool m_Enabled;
        private bool m_Visable;
        private int m_Length;

        /// <summary>
        /// Initializes the COmponentListItem class.
        /// </summary>
        /// <param name="component">The project item associated with lists in the list view.</param>
        public ComponentListItem(BraraTia.SoundFoundation.Projects.Component component)
        {
            Target = component;
            Length = 16;
        }

        /// <summary>
        /// After disposal, GetValue and GetConstValue return null because Target is null.
        /// </summary>
        void IDisposable.Dispose()
        {
            Target = null;
        }

        /// <summary>
        /// The project item associated with lists in the list view.
        /// </summary>
        public virtual BraraTia.SoundFoundation.Projects.Component Target
        {
            get
            {
                return m_Target;
            }
            set
            {
                m_Target = value;
            }
        }

        /// <summary>
        /// The adapter of the edit operation for the parameter editor.
        /// </summary>
        public ComponentListAdapter Adapter
        {
            get
            {
                return m_Adapter;
            }
            set
            {
                m_Adapter = value;
            }
        }

        /// <summary>
        /// The value of the parameter that can be edited.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return m_Enabled;
            }
            set
            {
                m_Enabled = value;
            }
        }

        /// <summary>
        /// Specifies whether the information is displayed.
        /// </summary>
        public bool Visible
        {
            get
            {
                return m_Visable;
            }
            set
            {
                m_Visable = value;
            }
        }

        /// <summary>
        /// Upper limit of the parameter editor character string.
        /// </summary>
        public int Length
        {
            get
            {
                return m_Length;
            }
            set
            {
                m_Length = value;
            }
        }

        public virtual bool CanEdit
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Acquires the parameter designated by the name.
        /// </summary>
        /// <param name="name">The parameter name to be acquired.</param>
        /// <returns>The value of the parameter.</returns>
        public virtual BraraTia.SoundFoundation.Core.Parameters.IParameterValue GetValue(string name)
        {
            // A row without a target, or without the named parameter, yields null rather than
            // throwing.
            if (Target == null || !Target.Parameters.ContainsKey(name))
            {
                return null;
            }

            // Each call builds a new editor wired to item_ValueChanged, so an edit made through
            // any returned editor is written back through the adapter.
            return CreateParameterEditor(name,
                Target.Parameters[name],
                new BraraTia.SoundFoundation.Core.Parameters.ParameterEventHandler(item_ValueChanged));
        }

        /// <summary>
        /// Acquires the project item designated by the name.
        /// </summary>
        /// <param name="name">The project item name to be acquired.</param>
        public virtual BraraTia.SoundFoundation.Core.Parameters.IConstParameterValue GetConstValue(string name)
        {
            if (Target == null || !Target.Parameters.ContainsKey(name))
            {
                return null;
            }

            return Target.Parameters[name];
        }

        /// <summary>
        /// Creates the parameter editor based on the specified parameter type.
        /// </summary>
        /// <param name="name">The name of the parameter to be edited.</param>
        /// <param name="value">The value of the parameter to be edited.</param>
        protected BraraTia.SoundFoundation.Core.Parameters.IParameterValue CreateParameterEditor(string name,
            BraraTia.SoundFoundation.Core.Parameters.IParameterValue value)
        {
            return CreateParameterEditor(name, value,
                new BraraTia.SoundFoundation.Core.Parameters.ParameterEventHandler(item_ValueChanged));
        }

        /// <summary>
        /// Creates the parameter editor based on the specified parameter type.
        /// </summary>
        /// <param name="name">The name of the parameter to be edited.</param>
        /// <param name="value">The value of the parameter to be edited.</param>
        /// <param name="handler">The event handler during parameter editing.</param>
        protected BraraTia.SoundFoundation.Core.Parameters.IParameterValue CreateParameterEditor(string name,
            BraraTia.SoundFoundation.Core.Parameters.IParameterValue value,
            BraraTia.SoundFoundation.Core.Parameters.ParameterEventHandler handler)
        {
            ParameterEditor editor = null;

            editor = new ParameterEditor(name, value);
            editor.ValueChanged += handler;

            return editor;
        }

        /// <summary>
        /// Returns the project time corresponding to the parameter.
        /// </summary>
        /// <param name="name">Parameter name</param>
        /// <returns>The project item corresponding to the parameter.</returns>
        protected virtual BraraTia.SoundFoundation.Projects.Component GetTarget(string name)
        {
            return Target;
        }

        /// <summary>
        /// The sender must be a ParameterEditor, and Adapter must be set before any edit fires.
        /// </summary>
        private void item_ValueChanged(object sender, EventArgs e)
        {
            ParameterEditor editor = sender as ParameterEditor;

            string name = editor.Name;
            // The write goes through the adapter rather than directly to the component.
            Adapter.SetValue(GetTarget(name), name, editor.Value);
        }
    }

    /// <summary>
    /// Represents a collection of items in the list.
    /// </summary>
    public class ComponentListItemCollection : Collection<IListItem>, IListItemCollection
    {
        #region IListItemCollection メンバ

        /// <summary>
        /// Occurs when the collection changes.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;


        IEnumerator<IListItem> System.Collections.Generic.IEnumerable<IListItem>.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Returns the number of items in the collection.
        /// </summary>
        public new int Count
        {
            get
            {
                return base.Count;
            }
        }

        /// <summary>
        /// The ComponentListItem is acquired at the specified index location.
        /// </summary>
        /// <param name="index">The index of the ComponentListItem to be acquired.</param>
        /// <returns>The target COmponentListItem.</returns>
        public new IListItem this[int index]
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

        /// <summary>
        /// Returns the index of the specified item in the collection. If there is no corresponding item, -1 is returned.
        /// </summary>
        /// <param name="item">Item to be searched.</param>
        /// <returns>The index of the specified item in the collection. If there is no corresponding item, -1 is returned.</returns>
        public new int IndexOf(IListItem item)
        {
            return base.IndexOf(item);
        }

        /// <summary>
        /// Checks whether an item is included in the collection.
        /// </summary>
        /// <param name="item">Item to be checked.</param>
        /// <returns><c>True</c> if an item is included in the collection. Otherwise <c>False</c>.</returns>
        public new bool Contains(IListItem item)
        {
            return base.Contains(item);
        }

        /// <summary>
        /// Copies the collection.
        /// </summary>
        /// <param name="array">Items to be copied.</param>
        /// <param name="index">Index returned upon copying items.</param>
        public new void CopyTo(IListItem[] array, int index)
        {
            base.CopyTo(array, index);
        }

        /// <summary>
        /// Returns the IListItem array that stores the items from the collection.
        /// </summary>
        /// <returns>IListItem array that stores the items from the collection.</returns>
        public ComponentListItem[] ToArray()
        {
            // Every item must be a ComponentListItem. The cast throws InvalidCastException if any
            // item is not.
            List<ComponentListItem> items = new List<ComponentListItem>();

            using (IEnumerator<IListItem> listItem = GetEnumerator())
            {
                while (listItem.MoveNext())
                {
                    ComponentListItem item = (ComponentListItem)listItem.Current;
                    items.Add(item);
                }
            }

            return items.ToArray();
        }

        /// <summary>
        /// Inserts the item at the specified index location.
        /// </summary>
        /// <param name="index">The index location where the item is to be inserted.</param>
        /// <param name="item">Item to be inserted.</param>
        protected override void InsertItem(int index, IListItem item)
        {
            // The event is raised after insertion, so handlers already see the item in the
            // collection.
            base.InsertItem(index, item);
            OnCollectionChanged(CreateEventArgsAdd(item, IndexOf(item)));
        }

        /// <summary>
        /// Deletes the item at the specified index location.
        /// </summary>
        /// <param name="index">Index of the item that is to be deleted.</param>
        protected override void RemoveItem(int index)
        {
            // The item is captured before removal so the Remove event can report it with its
            // former index.
            IListItem item = this[index];
            base.RemoveItem(index);
            OnCollectionChanged(CreateEventArgsRemove(item, index));
        }

        /// <summary>
        /// Deletes all the items in the collection.
        /// </summary>
        protected override void ClearItems()
        {
            // Clearing raises a single Reset event rather than one Remove event per item.
            base.ClearItems();
            OnCollectionChanged(CreateEventArgsReset());
        }

        /// <summary>
        /// Creates the NotifyCollectionChanagedAction.Reset event arguments.
        /// </summary>
        /// <returns>The event arguments.</returns>
        protected NotifyCollectionChangedEventArgs CreateEventArgsReset()
        {
            NotifyCollectionChangedEventArgs eventArgs
                = new NotifyCollectionChangedEventArgs(
                NotifyCollectionChangedAction.Reset);

            return eventArgs;
        }

        /// <summary>
        /// Creates the NotifyCollectionChagedAction.Add event arguments.
        /// </summary>
        /// <param name="item">Target item</param>
        /// <param name="index">Index of the target item</param>
        /// <returns>The event arguments.</returns>
        protected NotifyCollectionChangedEventArgs CreateEventArgsAdd(IListItem item, int index)
        {
            NotifyCollectionChangedEventArgs eventArgs
                = new NotifyCollectionChangedEventArgs(
                        NotifyCollectionChangedAction.Add,
                        item,
                        index);

            return eventArgs;
        }

        /// <summary>
        /// Creates the NotifyCollectionChagedAction.Remove event arguments.
        /// </summary>
        /// <param name="item">Target item</param>
        /// <param name="index">Index of the target item</param>
        /// <returns>The event arguments.</returns>
        protected NotifyCollectionChangedEventArgs CreateEventArgsRemove(IListItem item, int index)
        {
            NotifyCollectionChangedEventArgs eventArgs
                = new NotifyCollectionChangedEventArgs(
                        NotifyCollectionChangedAction.Remove,
                        item,
                        index);

            return eventArgs;
        }

        /// <summary>
        /// Calls the CollectinoChanged event.
        /// </summary>
        /// <param name="e">Event arguments of the CollectionChanged event.</param>
        protected void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (CollectionChanged != null)
            {
                CollectionChanged(this, e);
            }
        }
        #endregion
    }
}
