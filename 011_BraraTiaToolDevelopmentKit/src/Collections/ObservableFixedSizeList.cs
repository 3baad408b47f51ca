/*
 * A list whose length is fixed at construction, where a null entry marks an empty slot. Every
 * write goes through Replace, which stores the item and then raises a Replace CollectionChanged
 * event carrying the new item, the old item and the index. As a result, Insert, Add, RemoveAt and
 * Clear all show up as per-slot replacements rather than Add or Remove events. Count is always the
 * full capacity, and IndexOf matches by reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;

namespace BraraTia.ToolDevelopmentKit.Collections
{
    public class ObservableFixedSizeList<TItem> : IList<TItem>, INotifyCollectionChanged where TItem : class
    {
        private readonly TItem[] _items;

        public ObservableFixedSizeList(int size)
        {
            _items = new TItem[size];
        }

        /// <summary>
        /// The source is enumerated twice, once to count and once to fill, so it must yield the
        /// same items both times. Filling goes through the indexer, but no handler can be attached
        /// yet.
        /// </summary>
        public ObservableFixedSizeList(IEnumerable<TItem> source)
        {
            var size = 0;

            foreach (var item in source)
            {
                size++;
            }

            _items = new TItem[size];

            var index = 0;

            foreach (var item in source)
            {
                this[index] = item;

                index++;
            }
        }

        /// <summary>
        /// Marks the event's add and remove accessors with MethodImplOptions.Synchronized, so
        /// subscribing and unsubscribing run under a lock.
        /// </summary>
        [method: MethodImpl(MethodImplOptions.Synchronized)]
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Empty slots are counted, and enumeration yields them as nulls.
        /// </summary>
        public virtual int Count
        {
            get { return _items.Length; }
        }

        public virtual bool IsReadOnly
        {
            get { return false; }
        }

        public virtual TItem this[int index]
        {
            get { return _items[index]; }
            set { Replace(index, value); }
        }

        /// <summary>要素を挿入します。</summary>
        public virtual void Insert(int index, TItem item)
        {
            // Finds the first empty slot at or after index, shifts the items between index and
            // that slot one place right, then writes the item at index. It fails when no empty
            // slot lies at or after index, even if earlier slots are empty.
            var nullCount = -1;
            var itemCount = Count;
            var notNullIndex = index;

            while (notNullIndex < itemCount)
            {
                if (_items[notNullIndex] == null)
                {
                    nullCount = notNullIndex;
                    break;
                }

                notNullIndex++;
            }

            Ensure.Operation.True(nullCount != -1);

            // アイテムの移動
            for (var i = nullCount; i > index; i--)
            {
                // Example: with [A, B, null, C], Insert(0, X) finds the empty slot at 2. It sets
                // slot 2 to B, then slot 1 to A, then slot 0 to X, giving [X, A, B, C] and three
                // events.
                Replace(i, _items[i - 1]);
            }

            Replace(index, item);
        }

        /// <summary>
        /// Inserting at the empty slot itself needs no shifting, so Add fills the first gap even
        /// when items follow it. For example, [A, null, B] with Add(C) gives [A, C, B].
        /// </summary>
        public virtual void Add(TItem item)
        {
            var nullIndex = IndexOf(null);

            Ensure.Operation.True(nullIndex != -1);
            Insert(nullIndex, item);
        }

        /// <summary>
        /// The slot is emptied in place, and later items do not move.
        /// </summary>
        public virtual void RemoveAt(int index)
        {
            Replace(index, null);
        }

        /// <summary>
        /// Removes only the first slot holding this exact reference.
        /// </summary>
        public virtual bool Remove(TItem item)
        {
            var index = IndexOf(item);

            if (index == -1)
            {
                return false;
            }

            RemoveAt(index);

            return true;
        }

        /// <summary>
        /// Raises one event for every slot, including slots that were already empty.
        /// </summary>
        public virtual void Clear()
        {
            var itemcount = Count;

            for (var i = 0; i < itemcount; i++)
            {
                Replace(i, null);
            }
        }

        /// <summary>
        /// Matching is by reference, so IndexOf(null) returns the first empty slot, which Add
        /// relies on.
        /// </summary>
        public virtual int IndexOf(TItem item)
        {
            var itemcount = Count;

            for (var i = 0; i < itemcount; i++)
            {
                if (ReferenceEquals(this[i], item))
                {
                    return i;
                }
            }

            return -1;
        }

        public virtual bool Contains(TItem item)
        {
            return IndexOf(item) != -1;
        }

        /// <summary>
        /// Every slot is copied, including empty ones, so array needs room for Count entries from
        /// arrayIndex.
        /// </summary>
        public virtual void CopyTo(TItem[] array, int arrayIndex)
        {
            _items.CopyTo(array, arrayIndex);
        }

        public virtual IEnumerator<TItem> GetEnumerator()
        {
            foreach (var item in _items)
            {
                yield return item;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Equal lists must have exactly the same runtime type, not merely be
        /// ObservableFixedSizeList instances.
        /// </summary>
        public override bool Equals(object other)
        {
            if (other == this)
            {
                return true;
            }

            if (other == null)
            {
                return false;
            }

            if (other.GetType() != GetType())
            {
                return false;
            }

            return Equals(other as ObservableFixedSizeList<TItem>);
        }

        /// <summary>
        /// Starts from the type's hash and XORs in the non-null items, so slot positions do not
        /// affect the result.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = GetType().GetHashCode();

            foreach (var item in this)
            {
                if (item == null)
                {
                    continue;
                }

                hashCode ^= item.GetHashCode();
            }

            return hashCode;
        }

        /// <summary>
        /// The new item is stored before handlers run, so they see the updated list. The old item
        /// is returned.
        /// </summary>
        protected virtual TItem Replace(int index, TItem newItem)
        {
            var oldItem = _items[index];

            _items[index] = newItem;

            if (CollectionChanged != null)
            {
                var eventArg = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, newItem, oldItem, index);

                CollectionChanged(this, eventArg);
            }

            return oldItem;
        }

        /// <summary>
        /// Compares slot by slot with object.Equals, where two empty slots count as equal. This
        /// differs from IndexOf, which compares by reference.
        /// </summary>
        protected bool Equals(ObservableFixedSizeList<TItem> other)
        {
            Ensure.Argument.NotNull(other);

            if (Count != other.Count)
            {
                return false;
            }

            for (var i = 0; i < Count; i++)
            {
                if (object.Equals(this[i], other[i]))
                {
                    continue;
                }

                return false;
            }

            return true;
        }
    }
}
