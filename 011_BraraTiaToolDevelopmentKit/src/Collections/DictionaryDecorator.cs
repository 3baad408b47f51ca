using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using BraraTia.ToolDevelopmentKit.ComponentModel;

namespace BraraTia.ToolDevelopmentKit.Collections
{
    /// <summary>
    /// Decorates an instance of a collection class that implements the <see cref="IDictionary{TKey, TValue}" />
    /// and <see cref="INotifyCollectionChanged" /> interfaces to offer additional keyed access.
    /// </summary>
    /// <typeparam name="TKey">The type of the key used for keyed access.</typeparam>
    /// <typeparam name="TValue">The type of the items stored in this collection.</typeparam>
    public abstract class DictionaryDecorator<TKey, TValue> :
        ObservableObject,
        IDictionary<TKey, TValue>, INotifyCollectionChanged
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DictionaryDecorator{TKey, TValue}"/> class.
        /// </summary>
        /// <param name="dictionary">The dictionary to decorate.</param>
        public DictionaryDecorator(IDictionary<TKey, TValue> dictionary)
        {
            // A null dictionary is not checked here, so later member calls would fail on it.
            _dictionary = dictionary;

            // Forwarding only happens when the wrapped dictionary raises notices itself; edits
            // made through this wrapper raise nothing of their own.
            if (_dictionary is INotifyCollectionChanged notifyCollectionChanged)
                notifyCollectionChanged.CollectionChanged += OnCollectionChanged;
            // Property notices from the wrapped dictionary are raised again from this object.
            if (_dictionary is INotifyPropertyChanged notifyPropertyChanged)
                notifyPropertyChanged.PropertyChanged += OnPropertyChanged;
        }

        #endregion // Constructors

        #region Events

        /// <summary>Occurs when the dictionary changes.</summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            // Synchronized locks on the instance, so adding and removing handlers does not lose
            // updates when several threads do it at once.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _collectionChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _collectionChanged -= value; }
        }

        #endregion // Events

        #region Properties

        /// <summary>
        /// Gets the number of elements contained in the collection.
        /// </summary>
        /// <returns>The number of elements contained in the collection.</returns>
        public virtual int Count
        {
            get
            {
                return _dictionary.Count;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the collection is read-only.
        /// </summary>
        /// <returns>true if the collection is read-only; otherwise, false. </returns>
        public virtual bool IsReadOnly
        {
            // The wrapper always reports writable, whatever the wrapped dictionary says.
            get { return false; }
        }

        /// <summary>
        /// Gets a collection containing the keys of the objects that implement <see cref="T:System.Collections.Generic.IDictionary`2"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.Generic.ICollection`1"/> that contains the keys of the object that implements <see cref="T:System.Collections.Generic.IDictionary`2"/>.
        /// </returns>
        public virtual ICollection<TKey> Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }

        /// <summary>
        /// Gets a collection containing the values in the objects that implement <see cref="T:System.Collections.Generic.IDictionary`2"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.Generic.ICollection`1"/> that contains the values in the object that implements <see cref="T:System.Collections.Generic.IDictionary`2"/>.
        /// </returns>
        public virtual ICollection<TValue> Values
        {
            get
            {
                return _dictionary.Values;
            }
        }

        /// <summary>
        /// Gets or sets the value from this collection using the specified key.
        /// </summary>
        /// <param name="key">The key of the requested item.</param>
        /// <returns>The requested item.</returns>
        public virtual TValue this[TKey key]
        {
            get
            {
                return _dictionary[key];
            }
            set
            {
                // Setting through the indexer adds the key if it is missing, and replaces the
                // value if it is present.
                _dictionary[key] = value;
            }
        }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// Adds an element with the provided key and value to the <see cref="T:System.Collections.Generic.IDictionary`2"/>.
        /// </summary>
        /// <param name="key">The object to use as the key of the element to add.</param>
        /// <param name="value">The object to use as the value of the element to add.</param>
        public virtual void Add(TKey key, TValue value)
        {
            // A duplicate key throws in the wrapped dictionary.
            _dictionary.Add(key, value);
        }

        /// <summary>
        /// Removes all items from the <see cref="T:System.Collections.Generic.ICollection`1"/>.
        /// </summary>
        /// <exception cref="T:System.NotSupportedException">
        /// The <see cref="T:System.Collections.Generic.ICollection`1"/> is read-only.
        /// </exception>
        public virtual void Clear()
        {
            _dictionary.Clear();
        }

        /// <summary>
        /// Determines whether the <see cref="T:System.Collections.Generic.ICollection`1"/> contains a specific value.
        /// </summary>
        /// <param name="keyValuePair">The key/value pair to locate in the <see cref="T:System.Collections.Generic.ICollection`1"/>.</param>
        /// <returns>true if keyValuePair is found in the <see cref="T:System.Collections.Generic.ICollection`1"/>; otherwise, false.</returns>
        public virtual bool Contains(KeyValuePair<TKey, TValue> keyValuePair)
        {
            return _dictionary.Contains(keyValuePair);
        }

        /// <summary>
        /// Determines whether the <see cref="T:System.Collections.Generic.IDictionary`2"/> contains an element with the specified key.
        /// </summary>
        /// <param name="key">The key to locate in the <see cref="T:System.Collections.Generic.IDictionary`2"/>.</param>
        /// <returns>
        /// true if the <see cref="T:System.Collections.Generic.IDictionary`2"/> contains an element with the key; otherwise, false.
        /// </returns>
        public virtual bool ContainsKey(TKey key)
        {
            return _dictionary.ContainsKey(key);
        }

        /// <summary>
        /// Copies the elements of the <see cref="T:System.Collections.Generic.ICollection`1"/> to an <see cref="T:System.Array"/>, starting at a particular <see cref="T:System.Array"/> index.
        /// </summary>
        /// <param name="array">The array that is the destination of the elements copied from <see cref="T:System.Collections.Generic.ICollection`1"/>. The <see cref="T:System.Array"/> must have zero-based indexing.</param>
        /// <param name="arrayIndex">The zero-based index in <paramref name="array"/> at which copying begins.</param>
        /// <exception cref="T:System.ArgumentNullException">
        /// <paramref name="array"/> is null.
        /// </exception>
        /// <exception cref="T:System.ArgumentOutOfRangeException">
        /// <paramref name="arrayIndex"/> is less than 0.
        /// </exception>
        /// <exception cref="T:System.ArgumentException">
        /// <paramref name="array"/> is multidimensional.-or-<paramref name="arrayIndex"/> is equal to or greater than the length of <paramref name="array"/>.-or-The number of elements in the source <see cref="T:System.Collections.Generic.ICollection`1"/> is greater than the available space from <paramref name="arrayIndex"/> to the end of the destination <paramref name="array"/>.
        /// </exception>
        public virtual void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            _dictionary.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Removes the element with the specified key from the <see cref="T:System.Collections.Generic.IDictionary`2"/>.
        /// </summary>
        /// <param name="key">The key of the element to remove.</param>
        /// <returns>
        /// true if the element is successfully removed; otherwise, false.  This method also returns false if <paramref name="key"/> was not found in the original <see cref="T:System.Collections.Generic.IDictionary`2"/>.
        /// </returns>
        public virtual bool Remove(TKey key)
        {
            return _dictionary.Remove(key);
        }

        /// <summary>
        /// Gets the value from this collection using the specified key.
        /// </summary>
        /// <param name="key">The key of the requested item.</param>
        /// <param name="value">The value associated with the specified key. If the specified key is not found, a get operation throws a 
        /// <see cref="System.Collections.Generic.KeyNotFoundException"/>, and a set operation creates a new element with the specified key.</param>
        /// <returns>
        /// <c>true</c> if the requested item was found; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool TryGetValue(TKey key, out TValue value)
        {
            return _dictionary.TryGetValue(key, out value);
        }

        /// <summary>
        /// The explicit interface members pass straight to the wrapped dictionary with no extra
        /// logic.
        /// </summary>
        void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> keyValuePair)
        {
            _dictionary.Add(keyValuePair);
        }

        IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
        {
            return _dictionary.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _dictionary.GetEnumerator();
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> keyValuePair)
        {
            return _dictionary.Remove(keyValuePair);
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The sender is this wrapper, not the wrapped dictionary, so subscribers only ever see
            // the decorator.
            _collectionChanged?.Invoke(this, e);
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The event args are passed on unchanged, so the property names are those of the
            // wrapped dictionary.
            OnPropertyChanged(e);
        }

        #endregion // Methods

        #region Fields

        private IDictionary<TKey, TValue> _dictionary;
        private NotifyCollectionChangedEventHandler _collectionChanged;

        #endregion // Fields
    }
}
