/*
 * Keeps an ordered list of tree objects under one owner and reports each Add, Insert, Remove and
 * Clear through CollectionChanged. The list lives in whatever InnerCollection a subclass returns,
 * and every member reads that property on each call, so a subclass may replace the list. Each
 * ITreeObjectCollection or ICollection<ITreeObject> member converts its argument with "as TItem"
 * and calls its typed counterpart, so an object of another type arrives there as null. Every
 * change event passes through OnCollectionChanged, where SuspendEvent and ResumeEvent can hold
 * events back and collapse them into one Reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;

using BraraTia.SoundFoundation.Core.Collections;



namespace BraraTia.SoundFoundation.Core
{

    public abstract class TreeObjectCollectionBase<TItem>
        : ITreeObjectCollection where TItem : class, ITreeObject
    {

        /// <summary>
        /// While true, OnCollectionChanged raises nothing and only records that a change happened;
        /// it is a single flag, not a count, so one ResumeEvent ends any number of SuspendEvent
        /// calls.
        /// </summary>
        private bool isSuspendEvent;
        /// <summary>
        /// Set only while events are suspended; it tells ResumeEvent whether a Reset is owed, and
        /// every resume clears it.
        /// </summary>
        private bool isCollectionChanged;
        private TItem owner = default(TItem);

        private NotifyCollectionChangedEventHandler CollectionChangedEvent;



        public TreeObjectCollectionBase(TItem owner)
        {
            this.owner = owner;
        }



        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            // Synchronized locks the instance during add and remove, so concurrent subscribers do
            // not lose each other's handlers when the delegate is combined.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.CollectionChangedEvent += value; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.CollectionChangedEvent -= value; }
        }


        /// <summary>
        /// The object given to the constructor; the collection never changes it.
        /// </summary>
        public TItem Owner
        {
            get { return this.owner; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public int Count
        {
            get { return this.InnerCollection.Count; }
        }

        /// <summary>
        /// Backing list supplied by the subclass; ComponentList returns a keyed list here and swaps
        /// in a new one in Sort.
        /// </summary>
        protected abstract IList<TItem> InnerCollection { get; }

        public TItem this[int index]
        {
            get { return this.InnerCollection[index]; }
        }

        ITreeObject ITreeObjectCollection.this[int index]
        {
            get { return (ITreeObject)this[index]; }
        }



        public bool Contains(TItem item)
        {
            return this.InnerCollection.Contains(item);
        }
        /// <summary>
        /// An object that is not a TItem becomes null before the lookup.
        /// </summary>
        bool ICollection<ITreeObject>.Contains(ITreeObject item)
        {
            return this.Contains(item as TItem);
        }

        public int IndexOf(TItem item)
        {
            return this.InnerCollection.IndexOf(item);
        }
        int ITreeObjectCollection.IndexOf(ITreeObject item)
        {
            return this.IndexOf(item as TItem);
        }



        public void Add(TItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // The count taken before the add is the index the new item ends up at; with 3 items,
            // the event reports index 3.
            var index = this.InnerCollection.Count;
            this.InnerCollection.Add(item);
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
        }
        void ICollection<ITreeObject>.Add(ITreeObject item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // An object that is not a TItem becomes null here, and the typed Add then throws
            // ArgumentNullException.
            this.Add(item as TItem);
        }
        public void Insert(int index, TItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }


            this.InnerCollection.Insert(index, item);
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
        }
        void ITreeObjectCollection.Insert(int index, ITreeObject item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }


            this.Insert(index, item as TItem);
        }
        /// <summary>
        /// Places item in front of targetItem, which moves the target one position back; a null
        /// targetItem appends instead.
        /// </summary>
        public void Insert(TItem targetItem, TItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            else if (targetItem != null)
            {
                // The target must belong to this very collection, checked through its parent's
                // Children, so that its IndexOf here is a real position.
                if (this != targetItem.Parent.Children)
                {
                    throw new ArgumentException("targetItem must not have a other parent.");
                }

                this.Insert(this.InnerCollection.IndexOf(targetItem), item);
            }
            else
            {
                this.Add(item);
            }
        }
        /// <summary>
        /// Unlike the typed overload, a null target is rejected here rather than meaning append.
        /// </summary>
        public void Insert(ITreeObject targetItem, ITreeObject item)
        {
            if (targetItem == null)
            {
                throw new ArgumentNullException("targetItem");
            }
            else if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            else
            {
                this.Insert(targetItem as TItem, item as TItem);
            }
        }

        public bool Remove(TItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }


            // An item that is not found gives -1 and a false result with no event; otherwise
            // RemoveAt raises the Remove event with the old index.
            var index = this.InnerCollection.IndexOf(item);
            if (index == -1)
            {
                return false;
            }
            else
            {
                this.RemoveAt(index);
                return true;
            }
        }
        bool ICollection<ITreeObject>.Remove(ITreeObject item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            return this.Remove(item as TItem);
        }

        public void RemoveAt(int index)
        {
            // The item is read before removal so that the Remove event can carry it along with its
            // former index.
            var removeItem = (ITreeObject)this[index];

            this.InnerCollection.RemoveAt(index);
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removeItem, index));
        }

        public void Clear()
        {
            this.InnerCollection.Clear();
            // Reset carries no items, so listeners have to reread the whole list.
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }



        public void CopyTo(TItem[] array, int arrayIndex)
        {
            this.InnerCollection.CopyTo(array, arrayIndex);
        }
        /// <summary>
        /// Copies until either the collection or the array runs out, so a short array receives a
        /// partial copy and no exception.
        /// </summary>
        void ICollection<ITreeObject>.CopyTo(ITreeObject[] array, int arrayIndex)
        {
            for (var i = 0; i < this.Count && i + arrayIndex < array.Length; i++)
            {
                array[i + arrayIndex] = (ITreeObject)this[i];
            }
        }

        public IEnumerator<TItem> GetEnumerator()
        {
            return this.InnerCollection.GetEnumerator();
        }
        IEnumerator<ITreeObject> IEnumerable<ITreeObject>.GetEnumerator()
        {
            return this.InnerCollection.Cast<ITreeObject>().GetEnumerator();
        }
        /// <summary>
        /// Returns the typed enumerator, which also serves the non-generic interface.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }



        public void SuspendEvent()
        {
            this.isSuspendEvent = true;
        }

        public void ResumeEvent()
        {
            this.ResumeEvent(true);
        }

        /// <summary>
        /// Does nothing if events are not suspended. With raiseEvent false, changes made during
        /// suspension produce no notification; with true, one Reset stands for all of them, so
        /// three Adds during suspension yield a single Reset.
        /// </summary>
        public void ResumeEvent(bool raiseEvent)
        {
            if (!this.isSuspendEvent)
            {
                return;
            }


            this.isSuspendEvent = false;

            if (raiseEvent && this.isCollectionChanged)
            {
                this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }

            this.isCollectionChanged = false;
        }



        /// <summary>
        /// All change events, including those raised by subclasses, go through here so that
        /// suspension applies to them too.
        /// </summary>
        protected void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (this.isSuspendEvent)
            {
                this.isCollectionChanged = true;
            }
            else if (this.CollectionChangedEvent != null)
            {
                this.CollectionChangedEvent(this, e);
            }
        }

    }

}
