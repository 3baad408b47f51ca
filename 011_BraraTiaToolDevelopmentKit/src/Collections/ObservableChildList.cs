using System.Collections;
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Collections
{
    /// <summary>
    /// Represents an observable list of hierarchically related objects.
    /// </summary>
    /// <typeparam name="TParent">
    /// The type of the object containing the list as a property. This parameter may not be a value type.
    /// </typeparam>
    /// <typeparam name="TItem">
    /// The type of the items stored in the list. 
    /// This parameter must implement the <see cref="IChildObject{TParent}"/> interface and may not be a value type.
    /// </typeparam>
    public class ObservableChildList<TParent, TItem> : ObservableInstanceList<TItem>
        where TParent : class
        where TItem : class, IChildObject<TParent>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ObservableChildList{TParent,TItem}"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <exception cref="ArgumentNullException">When <paramref name="parent"/> is <c>null</c>.</exception>
        public ObservableChildList(TParent parent)
        {
            // A parent is required, because every inserted item is linked to it.
            Ensure.Argument.NotNull(parent);

            _parent = parent;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObservableChildList{TParent,TItem}"/> class
        /// that contains elements copied from the specified collection and has the 
        /// specified parent.
        /// </summary>
        /// <param name="source">The collection from which the elements are copied.</param>
        /// <param name="parent">The parent.</param>
        public ObservableChildList(IEnumerable<TItem> source, TParent parent)
            : this(parent)
        {
            // Each source item goes through InsertItem, so it is checked for null and its parent
            // is set.
            AddRange(source);
        }

        #endregion // Constructors

        #region Properties

        /// <summary>
        /// Gets the parent associated with this collection.
        /// </summary>
        public TParent Parent
        {
            get { return _parent; }
        }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// Inserts an item into the collection at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which item should be inserted.</param>
        /// <param name="item">The object to insert.</param>
        protected override void InsertItem(int index, TItem item)
        {
            Ensure.Argument.NotNull(item);
            // An item that already belongs to a different parent is rejected, so an item is never
            // owned by two lists at once.
            Ensure.Argument.True(item.Parent == null || item.Parent == Parent);

            // The parent is set before the base insert, so handlers of the change notice already
            // see the link.
            item.Parent = Parent;

            base.InsertItem(index, item);
        }

        /// <summary>
        /// Removes the item at the specified index of the collection.
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove.</param>
        protected override void RemoveItem(int index)
        {
            // The parent link is cleared before removal, while the item is still reachable by its
            // index.
            TItem item = Items[index];
            item.Parent = default(TParent);

            base.RemoveItem(index);
        }

        /// <summary>
        /// Replaces the element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to replace.</param>
        /// <param name="item">The new value for the element at the specified index.</param>
        protected override void SetItem(int index, TItem item)
        {
            Ensure.Argument.NotNull(item);
            // The new item must be free or already owned by this parent, the same rule as for
            // insertion.
            Ensure.Argument.True(item.Parent == null || item.Parent == Parent);

            // The item being replaced loses its parent link before the new item is linked, so
            // replacing an item with itself keeps the link.
            Items[index].Parent = default(TParent);
            item.Parent = Parent;

            base.SetItem(index, item);
        }

        /// <summary>
        /// Removes all elements from the collection.
        /// </summary>
        protected override void ClearItems()
        {
            // The try/finally makes sure the list is still cleared even if clearing one item's
            // parent throws.
            try
            {
                foreach (TItem item in Items)
                    item.Parent = default(TParent);
            }
            finally
            {
                base.ClearItems();
            }
        }

        #endregion // Methods

        #region Fields

        private readonly TParent _parent = default(TParent);

        #endregion // Fields
    }
}
