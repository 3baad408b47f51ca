using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BraraTia.ToolDevelopmentKit.Collections
{
    /// <summary>
    /// Represents an observable list of object instances.
    /// </summary>
    /// <typeparam name="TItem">
    /// The type of the items stored in this list. 
    /// This parameter may not be a value type.
    /// </typeparam>
    public class ObservableInstanceList<TItem> : ObservableList<TItem>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ObservableInstanceList{TItem}"/> class.
        /// </summary>
        public ObservableInstanceList()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObservableInstanceList{TItem}"/> class
        /// that contains elements copied from the specified collection.
        /// </summary>
        /// <param name="source">The collection from which the elements are copied.</param>
        public ObservableInstanceList(IEnumerable<TItem> source)
        {
            // Each source item goes through the overridden InsertItem, so a null in the source
            // throws partway through the copy.
            AddRange(source);
        }

        #endregion // Constructors

        #region Methods

        /// <summary>
        /// Inserts an item into the collection at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which item should be inserted.</param>
        /// <param name="item">The object to insert.</param>
        /// <exception cref="ArgumentNullException">When <paramref name="item"/> is <c>null</c>.</exception>
        protected override void InsertItem(int index, TItem item)
        {
            // Null items are rejected on insert, so every entry in this list is an actual
            // instance.
            Ensure.Argument.NotNull(item);

            base.InsertItem(index, item);
        }

        /// <summary>
        /// Replaces the element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to replace.</param>
        /// <param name="item">The new value for the element at the specified index.</param>
        /// <exception cref="ArgumentNullException">When <paramref name="item"/> is <c>null</c>.</exception>
        protected override void SetItem(int index, TItem item)
        {
            // Null is rejected on replacement too, so Set cannot bring a null into the list.
            Ensure.Argument.NotNull(item);

            base.SetItem(index, item);
        }

        #endregion // Methods
    }
}
