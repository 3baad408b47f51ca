using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace BraraTia.ToolDevelopmentKit.Collections
{
    /// <summary>
    /// Decorates an instance of a collection class that implements the <see cref="IList{TValue}"/>
    /// and <see cref="INotifyCollectionChanged"/> interfaces to offer additional keyed access.
    /// </summary>
    /// <typeparam name="TKey">The type of the key used for keyed access. The keys are derived from the items using a <see cref="GetKeyForItemMethod"/> delegate.</typeparam>
    /// <typeparam name="TValue">The type of the items stored in this collection.</typeparam>
    public class KeyedListDecorator<TKey, TValue> : ListDecorator<TValue>, IKeyedList<TKey, TValue>
    {
        #region Nested Types

        /// <summary>
        /// Derives a key from the specified item.
        /// </summary>
        /// <param name="value">The item to derive a key from.</param>
        /// <returns>The derived key of type <typeparamref name="TKey"/> or <c>null</c>.</returns>
        public delegate TKey GetKeyForItemMethod(TValue value);

        #endregion // Delegates

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyedListDecorator{TKey, TValue}"/> class.
        /// </summary>
        /// <param name="list">The list to decorate.</param>
        /// <param name="method">The method to use to derive the key from the items.</param>
        public KeyedListDecorator(IList<TValue> list, GetKeyForItemMethod method)
            : base(list)
        {
            Ensure.Argument.NotNull(list);
            Ensure.Argument.NotNull(method);

            _list = list;
            _getKeyForItemMethod = method;

            // The decorated list must raise change notices, because the key index is only kept in
            // step through the CollectionChanged event.
            var notifyCollectionChanged = list as INotifyCollectionChanged;
            Ensure.Operation.ObjectNotNull(notifyCollectionChanged);

            // Items already in the list when the decorator is built are indexed here; later
            // changes reach the index through the event.
            AddRange(list);
            notifyCollectionChanged.CollectionChanged += OnCollectionChanged;
        }

        #endregion // Constructors

        #region Methods

        /// <summary>
        /// Gets the value from this collection using the specified key.
        /// </summary>
        /// <param name="key">The key of the requested item.</param>
        /// <returns>The requested item.</returns>
        public TValue GetValue(TKey key)
        {
            // An unknown key throws, because the dictionary indexer throws KeyNotFoundException.
            return _keyedValues[key];
        }

        /// <summary>
        /// Attempts to get the value from this collection using the specified key.
        /// </summary>
        /// <param name="key">The key of the requested item.</param>
        /// <param name="value">The requested item if found; otherwise the default value.</param>
        /// <returns>
        /// <c>true</c> if the requested item was found; otherwise, <c>false</c>.
        /// </returns>
        public bool TryGetValue(TKey key, out TValue value)
        {
            return _keyedValues.TryGetValue(key, out value);
        }

        /// <summary>
        /// Determines whether the collection contains the requested key.
        /// </summary>
        /// <param name="key">The requested key.</param>
        /// <returns>
        /// <c>true</c> if the requested key was found; otherwise, <c>false</c>.
        /// </returns>
        public bool ContainsKey(TKey key)
        {
            return _keyedValues.ContainsKey(key);
        }

        /// <summary>
        /// Adds all the specified items to this collection.
        /// </summary>
        /// <param name="items">The items to add.</param>
        private void AddRange(IEnumerable items)
        {
            foreach (TValue item in items)
            {
                // Dictionary.Add throws on a duplicate key, so two items that derive the same key
                // cannot both be indexed; an item whose key is null is not indexed.
                var key = _getKeyForItemMethod(item);
                if (key != null)
                {
                    _keyedValues.Add(key, item);
                }
            }
        }

        /// <summary>
        /// Removes all the specified items from this collection.
        /// </summary>
        /// <param name="items">The items to remove.</param>
        private void RemoveRange(IEnumerable items)
        {
            foreach (TValue item in items)
            {
                // Removal is by derived key, so if an item's key changed after it was added, the
                // stale entry stays and the new key is looked up instead.
                var key = _getKeyForItemMethod(item);
                if (key != null)
                {
                    _keyedValues.Remove(key);
                }
            }
        }

        /// <summary>
        /// Resets the keyed collection based on all items in the underlying collection.
        /// </summary>
        private void Reset()
        {
            _keyedValues.Clear();

            // The whole index is rebuilt from the decorated list, so Replace and Reset cost time
            // in proportion to the list length.
            AddRange(_list);
        }

        /// <summary>
        /// Responds to a change to the underlying collection.
        /// </summary>
        /// <param name="sender">The object whose collection was changed.</param>
        /// <param name="e">Information about the change.</param>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    AddRange(e.NewItems);
                    break;

                case NotifyCollectionChangedAction.Remove:
                    RemoveRange(e.OldItems);
                    break;

                // A move changes only positions, not which items are present, so the index needs
                // no update.
                case NotifyCollectionChangedAction.Move:
                    break;

                // Replace is handled by a full rebuild rather than by removing the old items and
                // adding the new ones.
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Reset:
                default:
                    Reset();
                    break;
            }
        }

        #endregion // Methods

        #region Fields

        private readonly IList<TValue> _list;
        /// <summary>
        /// The key method is kept for the life of the decorator, and keys must stay stable while an
        /// item is in the list.
        /// </summary>
        private GetKeyForItemMethod _getKeyForItemMethod;
        /// <summary>
        /// This holds one entry per key, and it is the only source used for keyed lookup.
        /// </summary>
        private readonly Dictionary<TKey, TValue> _keyedValues = new Dictionary<TKey, TValue>();

        #endregion // Fields
    }
}
