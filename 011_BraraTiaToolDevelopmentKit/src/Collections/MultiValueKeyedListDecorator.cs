using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace BraraTia.ToolDevelopmentKit.Collections
{
    /// <summary>
    /// Decorates an instance of a collection class that implements the <see cref="IList{TValue}"/>
    /// and <see cref="INotifyCollectionChanged"/> interfaces to offer additional multi-value dictionary access.
    /// </summary>
    /// <typeparam name="TKey">The type of the key used for keyed access. The keys are derived from the items using a <see cref="GetKeyForItemMethod"/> delegate.</typeparam>
    /// <typeparam name="TValue">The type of the items stored in this collection.</typeparam>
    public class MultiValueKeyedListDecorator<TKey, TValue> : ListDecorator<HashSet<TValue>>, IKeyedList<TKey, HashSet<TValue>>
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
        /// Initializes a new instance of the <see cref="MultiValueKeyedListDecorator{TKey, TValue}"/> class.
        /// </summary>
        /// <param name="method">The method to use to derive the key from the items.</param>
        public MultiValueKeyedListDecorator(GetKeyForItemMethod method)
            : this(new ObservableList<HashSet<TValue>>(), method)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiValueKeyedListDecorator{TKey, TValue}"/> class.
        /// </summary>
        /// <param name="list">The list to decorate.</param>
        /// <param name="method">The method to use to derive the key from the items.</param>
        public MultiValueKeyedListDecorator(IList<HashSet<TValue>> list, GetKeyForItemMethod method)
            : base(list)
        {
            Ensure.Argument.NotNull(list);
            Ensure.Argument.NotNull(method);

            _list = list;
            _getKeyForItemMethod = method;

            // The decorated list must raise change notices, because the multi-value index is only
            // kept in step through the CollectionChanged event.
            var notifyCollectionChanged = list as INotifyCollectionChanged;
            Ensure.Operation.ObjectNotNull(notifyCollectionChanged);

            // Sets already in the list when the decorator is built are indexed here; later
            // changes reach the index through the event.
            notifyCollectionChanged.CollectionChanged += OnCollectionChanged;
            Reset();
        }

        #endregion // Constructors

        #region Methods

        /// <summary>
        /// Gets the value from this collection using the specified key.
        /// </summary>
        /// <param name="key">The key of the requested item.</param>
        /// <returns>The requested item.</returns>
        public HashSet<TValue> GetValue(TKey key)
        {
            // An unknown key is resolved by the MultiValueDictionary indexer, and what it does in
            // that case is not settled by this type.
            return _keyedValues[key];
        }

        /// <summary>
        /// Attempts to get the value from this collection using the specified key.
        /// </summary>
        /// <param name="key">The key of the requested item.</param>
        /// <param name="values">The requested item if found; otherwise the default value.</param>
        /// <returns>
        /// <c>true</c> if the requested item was found; otherwise, <c>false</c>.
        /// </returns>
        public bool TryGetValue(TKey key, out HashSet<TValue> values)
        {
            // The out value is the set of values stored under the key.
            return _keyedValues.TryGetValue(key, out values);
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
            // The items in a change notice are HashSet<TValue> instances, so each value in each
            // set is indexed.
            foreach (HashSet<TValue> set in items)
            foreach (TValue item in set)
            {
                // Each value is added under its derived key, and several values may share one key
                // in the multi-value dictionary; a value whose key is null is not indexed.
                var key = _getKeyForItemMethod(item);
                if (key != null)
                {
                    _keyedValues.Add(key, item);
                }
            }
        }

        /// <summary>
        /// Resets the keyed collection based on all items in the underlying collection.
        /// </summary>
        private void Reset()
        {
            _keyedValues.Clear();

            // The index is rebuilt from every entry of the decorated list, so Remove, Replace and
            // Reset cost time in proportion to the list length.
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

                // Remove rebuilds the index, because other entries may still hold values under
                // the same keys.
                case NotifyCollectionChangedAction.Remove:
                    Reset();
                    break;

                // A move changes only positions, so the key index stays as it is.
                case NotifyCollectionChangedAction.Move:
                    break;

                // Replace is handled by a full rebuild rather than by removing the old values and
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

        private readonly IList<HashSet<TValue>> _list;
        private GetKeyForItemMethod _getKeyForItemMethod;
        /// <summary>
        /// This holds the values for each key, and it is the only source used for keyed lookup.
        /// </summary>
        private readonly MultiValueDictionary<TKey, TValue> _keyedValues = new MultiValueDictionary<TKey, TValue>();

        #endregion // Fields
    }
}
