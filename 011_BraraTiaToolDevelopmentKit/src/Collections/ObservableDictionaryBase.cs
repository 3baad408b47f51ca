/*
 * Wraps a private Dictionary and forwards reads to it. Add, Clear, Remove and the indexer setter
 * change the inner dictionary first and then raise CollectionChanged and PropertyChanged. Add,
 * Clear and Remove raise the collection event first. The indexer setter raises its property events
 * first. The explicit ICollection pair members call the public Add and Remove, so pair-based
 * changes raise the same events. Subscribing and unsubscribing through INotifyPropertyChanged
 * takes lockObject; raising the events does not.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace BraraTia.ToolDevelopmentKit.Collections
{
    /// <summary>
    /// コレクションの変更に関連する動的な変更のために、
    /// 通知を提供するディクショナリを表します。
    /// </summary>
    public class ObservableDictionaryBase<TKey, TValue> : IDictionary<TKey, TValue>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        #region メンバ (2)

        /// <summary>
        /// The backing store behind every read and write; derived classes reach it through the
        /// Dictionary property.
        /// </summary>
        private readonly Dictionary<TKey, TValue> dictionary;
        /// <summary>
        /// Serializes only the add and remove accessors of the INotifyPropertyChanged event.
        /// </summary>
        private readonly object lockObject = new object();

        #endregion

        #region イベント (3)

        /// <summary>
        /// コレクションの変更に関連する動的な変更のために、通知を提供するイベント
        /// </summary>
        public virtual event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// プロパティの値の変更に関連する動的な変更のために、通知を提供するイベントです。
        /// </summary>
        protected virtual event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// プロパティの値の変更に関連する動的な変更のために、通知を提供するイベントです。
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            // Forwards to the protected PropertyChanged event, so handlers attached through the
            // interface are the ones OnPropertyChanged invokes.
            add    { lock (lockObject) { PropertyChanged += value; } }
            remove { lock (lockObject) { PropertyChanged -= value; } } 
        }

        #endregion

        #region コンストラクタ (1)

        /// <summary>
        /// <see cref="ObservableDictionaryBase{TKey, TValue}"/> クラスの<br />
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public ObservableDictionaryBase()
        {
            dictionary = new Dictionary<TKey, TValue>();
        }

        #endregion

        #region プロパティ (5)

        /// <summary>
        /// <see cref="ObservableDictionaryBase{TKey, TValue}"/> に格納されている要素の数を取得します。
        /// </summary>
        public int Count
        {
            get { return dictionary.Count; }
        }
        /// <summary>
        /// <see cref="ICollection{T}"/> が読み取り専用かどうかを示す値を取得します。
        /// </summary>
        bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly
        {
            get { return false; }
        }
        /// <summary>
        /// <see cref="ObservableDictionaryBase{TKey, TValue}"/> の<br />
        /// キーが格納されている <see cref="ICollection{T}"/> を取得します。
        /// </summary>
        public ICollection<TKey> Keys
        {
            // Returns the inner dictionary's live key view, which reflects later additions and
            // removals.
            get { return dictionary.Keys; }
        }
        /// <summary>
        /// <see cref="ObservableDictionaryBase{TKey, TValue}"/> の値が格納されている<br />
        /// <see cref="ICollection{T}"/> を取得します。
        /// </summary>
        public ICollection<TValue> Values
        {
            get { return dictionary.Values; }
        }
        /// <summary>
        /// オリジナルの辞書を取得します。
        /// </summary>
        protected IDictionary<TKey, TValue> Dictionary
        {
            // Changes made through this reference bypass every notification in this class.
            get { return dictionary; }
        }


        /// <summary>
        /// 指定したキーに関連付けられている値を取得または設定します。
        /// </summary>
        public virtual TValue this[TKey key]
        {
            get
            {
                // A missing key propagates the inner Dictionary's KeyNotFoundException.
                return dictionary[key];
            }
            set
            {

                // A key that is not present is added through Add, as Dictionary's indexer does,
                // raising Add's events instead of a Replace.
                if (!ContainsKey(key))
                {
                    Add(key, value);
                    return;
                }
                // The old value is captured before the overwrite so the Replace event can carry
                // it.
                TValue old = dictionary[key];
                dictionary[key] = value;
                // Count does not change on a replace, so only "Item" and "Values" are announced,
                // and before the collection event, the reverse of Add.
                var keysEvent = new PropertyChangedEventArgs("Item");
                var valuesEvent = new PropertyChangedEventArgs("Values");
                OnPropertyChanged(keysEvent);
                OnPropertyChanged(valuesEvent);
                // Replace arguments carry the bare new and old values, not KeyValuePair items as
                // Add and Remove do.
                var collectionEvent = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, old);
                OnCollectionChanged(collectionEvent);
            }
        }

        #endregion

        #region メソッド (14)

        /// <summary>
        /// <see cref="ObservableDictionaryBase{TKey, TValue}"/> に<br />
        /// 指定したキーおよび値の要素を追加します。
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            // Dictionary.Add throws on a duplicate key before any event is built, so a failed add
            // raises no notification.
            dictionary.Add(key, value);
            var addingEvent = new KeyValuePair<TKey, TValue>(key, value);
            var addEvent = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, addingEvent);
            OnCollectionChanged(addEvent);
            // A null property name tells listeners that all properties may have changed.
            var propaertyEvent = new PropertyChangedEventArgs(null);
            OnPropertyChanged(propaertyEvent);
        }

        /// <summary>
        /// <see cref="ObservableDictionaryBase{TKey, TValue}"/> のすべての要素を削除します。
        /// </summary>
        public void Clear()
        {
            // A Reset event is raised even when the dictionary was already empty.
            dictionary.Clear();
            var resetEvent = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
            OnCollectionChanged(resetEvent);
            var propaertyEvent = new PropertyChangedEventArgs(null);
            OnPropertyChanged(propaertyEvent);
        }
    
        /// <summary>
        /// <see cref="ObservableDictionaryBase{TKey, TValue}"/> に<br />
        /// 指定したキーを持つ要素が格納されているかどうかを確認します。
        /// </summary>
        public bool ContainsKey(TKey key)
        {
            return dictionary.ContainsKey(key);
        }

        /// <summary>
        /// <see cref="ObservableDictionaryBase{TKey, TValue}"/> に<br />
        /// 指定したキーおよび値を持つ要素が格納されているかどうかを確認します。
        /// </summary>
        public bool ContainsValue(TValue value)
        {
            return dictionary.ContainsValue(value);
        }
    
        /// <summary>
        /// 列挙子のコレクションを反復処理する列挙子を返します。
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            // The non-generic enumerator yields boxed KeyValuePair items.
            return dictionary.GetEnumerator();
        }

        /// <summary>
        /// <see cref="ObservableDictionaryBase{TKey, TValue}"/> から
        /// 指定したキーを持つ要素を削除します。
        /// </summary>
        public virtual bool Remove(TKey key)
        {
            // A missing key returns false and raises no events.
            if (!ContainsKey(key))
            {
                return false;
            }
            // The value is read before removal so the Remove event can carry the whole pair.
            TValue value = this[key];
            var remove = dictionary.Remove(key);
            var item = new KeyValuePair<TKey, TValue>(key, value);
            var enventArgs = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item);
            OnCollectionChanged(enventArgs);
            var propaertyEvent = new PropertyChangedEventArgs(null);
            OnPropertyChanged(propaertyEvent);

            return remove;
        }

        /// <summary>
        /// 指定したキーに関連付けられている値を取得します。
        /// </summary>
        public bool TryGetValue(TKey key, out TValue value)
        {
            return dictionary.TryGetValue(key, out value);
        }

        /// <summary>
        /// Routes through the public Add, so adding a pair raises the same events.
        /// </summary>
        void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
        {
            Add(item.Key, item.Value);
        }
    
        bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
        {
            if (dictionary.ContainsKey(item.Key))
            {
                // This checks the value stored under item.Key, so a pair is reported present
                // only when its key maps to an equal value.
                return EqualityComparer<TValue>.Default.Equals(dictionary[item.Key], item.Value);
            }
            return false;
        }

        void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            #region Contracts

            Ensure.Argument.NotNull(array);
            if (arrayIndex < 0) { throw new ArgumentOutOfRangeException(); }
            // Needs room for every entry: an array of length 5 with arrayIndex 2 fits Count 3 but
            // not Count 4. Length 0 with index 0 fails the first condition, even when Count is 0.
            Ensure.Argument.True(array.Length > arrayIndex && array.Length - arrayIndex >= dictionary.Count);

            #endregion

            // Pairs are written in the inner dictionary's key enumeration order.
            foreach (var key in dictionary.Keys)
            {
                array[arrayIndex] = new KeyValuePair<TKey, TValue>(key, dictionary[key]);
                arrayIndex++;
            }
        }

        IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
        {
            // The Dictionary's enumerator struct is boxed, so the cast to the generic interface
            // succeeds.
            return (IEnumerator<KeyValuePair<TKey, TValue>>)dictionary.GetEnumerator();
        }
    
        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
        {
            // Removes only when the key holds an equal value; with {a:1}, removing (a, 2) returns
            // false and leaves the entry.
            if (((ICollection<KeyValuePair<TKey, TValue>>)this).Contains(item))
            {
                return Remove(item.Key);
            }

            return false;
        }

        /// <summary>
        /// Triggers the <see cref="CollectionChanged"/> event.
        /// </summary>
        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // With no subscribers, raising the event does nothing.
            if (CollectionChanged != null)
            {
                CollectionChanged(this, e);
            }
        }

        /// <summary>
        /// Triggers the <see cref="PropertyChanged"/> event.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // With no subscribers, raising the event does nothing.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        #endregion
    }
}
