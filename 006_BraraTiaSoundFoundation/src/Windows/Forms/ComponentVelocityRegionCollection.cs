using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using BraraTia.SoundFoundation.Core;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// Velocity regions of one key region, in list order. PrevChild and NextChild pick neighbours
    /// by position, so the velocity setters of ComponentVelocityRegion treat list neighbours as the
    /// adjacent ranges.
    /// </summary>
    public class ComponentVelocityRegionCollection : Collection<IVelocityRegion>, IVelocityRegionCollection
    {
        /// <summary>
        /// Occurs when the <see cref="ComponentVelocityRegionCollection"/> is changed.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// While false, changes are made without notification. Nothing is queued or replayed on
        /// resume, so listeners see none of the changes made in the meantime.
        /// </summary>
        private bool eventFlag = true;

        #region IVelocityRegionCollection 実装
       IEnumerator<IVelocityRegion> IEnumerable<IVelocityRegion>.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="ComponentVelocityRegionCollection"/> object is read-only.
        /// </summary>
        public bool IsReadOnly
        {
            get { return base.Items.IsReadOnly; }
        }

        /// <summary>
        /// Gets the number of elements actually contained in the <see cref="ComponentVelocityRegionCollection"/>.
        /// </summary>
        public new int Count
        {
            get
            {
                return base.Count;
            }
        }


        ///<summary>
        ///Gets or sets the element at the specified index.
        ///</summary>
        ///<returns>
        ///Gets or sets element of indexed value.
        ///</returns>
        public new IVelocityRegion this[int index]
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
        /// Searches for the value specified and returns the zero-based index of the first occurrence within the entire <see cref="ComponentVelocityRegionCollection"/>.
        /// </summary>
        public new int IndexOf(IVelocityRegion region)
        {
            return base.IndexOf(region);
        }

        /// <summary>
        /// Determines whether an element is in the <see cref="ComponentVelocityRegionCollection"/>.
        /// </summary>
        public new bool Contains(IVelocityRegion region)
        {
            return base.Contains(region);
        }

        /// <summary>
        /// Copies a range of elements from an <see cref="ComponentVelocityRegionCollection"/> to an array.
        /// </summary>
        public void CopyTo(IVelocityRegion[] array, int index)
        {
            base.CopyTo(array, index);
        }

        public void SuspendVelocityRegionCollectionEvent()
        {
            eventFlag = false;
        }

        public void ResumeVelocityRegionCollectionEvent()
        {
            eventFlag = true;
        }
        #endregion


        /// <summary>
        /// Returns null for the first region, and for a region not in the list (index -2).
        /// </summary>
        public ComponentVelocityRegion PrevChild(ComponentVelocityRegion region)
        {
            ComponentVelocityRegion ret = null;

            int index = IndexOf(region) - 1;
            if (index >= 0 && index < Count)
            {
                ret = (ComponentVelocityRegion)this[index];
            }

            return ret;
        }

        public ComponentVelocityRegion NextChild(ComponentVelocityRegion region)
        {
            ComponentVelocityRegion ret = null;

            // Returns null for the last region.
            int index = IndexOf(region) + 1;
            if (index >= 0 && index < Count)
            {
                ret = (ComponentVelocityRegion)this[index];
            }

            return ret;
        }


        /// <summary>
        /// Removes all elements from the <see cref="ComponentVelocityRegionCollection"/>.
        /// </summary>
        protected override void ClearItems()
        {
            base.ClearItems();
            // Reset carries no items, so listeners must rebuild from the collection's current
            // contents.
            OnCollectionChanged(CreateEventArgsReset());
        }

        /// <summary>
        /// Inserts an element into the <see cref="ComponentVelocityRegionCollection"/> at the specified index.
        /// </summary>
        protected override void InsertItem(int index, IVelocityRegion region)
        {
        	base.InsertItem (index, region);
            // The reported index comes from IndexOf, which finds the first occurrence. If the same
            // region is already in the list, it can differ from the insertion index.
            OnCollectionChanged(CreateEventArgsAdd(region, IndexOf(region)));
        }

        /// <summary>
        /// Removes the element at the specified index of the <see cref="ComponentVelocityRegionCollection"/>.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            // This is read before removal, since afterwards the index holds the following item or
            // is out of range.
            IVelocityRegion removeRegion = this[index];
            base.RemoveItem(index);
            OnCollectionChanged(CreateEventArgsRemove(removeRegion, index));
        }

        /// <summary>
        /// Replaces the element at the specified index of the <see cref="ComponentVelocityRegionCollection"/>.
        /// </summary>
        protected override void SetItem(int index, IVelocityRegion region)
        {
            IVelocityRegion oldRegion = this[index];
            base.SetItem(index, region);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(
                NotifyCollectionChangedAction.Replace, region, oldRegion, index));
        }

        /// <summary>
        /// Create the instance Of the <see cref="NotifyCollectionChangedEventArgs"/> class when the <see cref="ComponentVelocityRegionCollection"/> is reset.
        /// </summary>
        protected NotifyCollectionChangedEventArgs CreateEventArgsReset()
        {
            return new NotifyCollectionChangedEventArgs(
                NotifyCollectionChangedAction.Reset);
        }

        /// <summary>
        /// Create the instance Of the <see cref="NotifyCollectionChangedEventArgs"/> class when the Item is added to the <see cref="ComponentVelocityRegionCollection"/>.
        /// </summary>
        protected NotifyCollectionChangedEventArgs CreateEventArgsAdd(IVelocityRegion region, int index)
        {
            return new NotifyCollectionChangedEventArgs(
                NotifyCollectionChangedAction.Add, region, index);
        }

        /// <summary>
        /// Create the instance Of the <see cref="NotifyCollectionChangedEventArgs"/> class when the Item is removed from the <see cref="ComponentVelocityRegionCollection"/>.
        /// </summary>
        protected NotifyCollectionChangedEventArgs CreateEventArgsRemove(IVelocityRegion region, int index)
        {
            return new NotifyCollectionChangedEventArgs(
                NotifyCollectionChangedAction.Remove, region, index);
        }

        /// <summary>
        /// Raises the <see cref="CollectionChanged"/> event.
        /// </summary>
        protected void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (eventFlag != false)
            {
                if (CollectionChanged != null)
                {
                    CollectionChanged(this, e);
                }
            }
        }
    }
}
