/*
 * Ordered list of key-region adapters that raises CollectionChanged for each insert, remove,
 * replace and clear. Events are delivered only while the suspendingEvent flag is true.
 * SuspendKeyRegionCollectionEvent clears the flag and ResumeKeyRegionCollectionEvent sets it, and
 * the list itself still changes while events are held back. PrevItem and NextItem return the
 * neighbours ComponentKeyRegion uses to keep adjacent key ranges touching. Both expect the items
 * to be ComponentKeyRegion instances.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

using ProgramElement = BraraTia.SoundFoundation.Projects.Instrument; // a program is an instrument (no ProgramElement type exists)
using SampleMap = BraraTia.SoundFoundation.Projects.ComponentList; // an instrument's key regions (no SampleMap type exists)

namespace BraraTia.SoundFoundation.Windows.Forms
{
    public class ComponentKeyRegionCollection : Collection<IKeyRegion>, IKeyRegionCollection
    {
        #region {field}
        /// <summary>
        /// When true, events fire. It starts true, so notifications are on by default.
        /// </summary>
        private bool suspendingEvent = true;
        #endregion

        #region event CollectionChanged

        /// <summary>
        /// Backing delegate for the explicit add and remove accessors. OnCollectionChanged invokes
        /// it.
        /// </summary>
        private NotifyCollectionChangedEventHandler collectionChanged;

        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add
            {
                this.collectionChanged += value;
            }
            remove
            {
                this.collectionChanged -= value;
            }
        }

        #endregion
        #region IKeyRegionCollection Members

        System.Collections.Generic.IEnumerator<IKeyRegion> System.Collections.Generic.IEnumerable<IKeyRegion>.GetEnumerator()
        {
            return ((System.Collections.Generic.IEnumerator<IKeyRegion>)base.GetEnumerator());
        }

        public bool IsReadOnly
        {
            // Reports the read-only state of the inner list that Collection wraps.
            get { return base.Items.IsReadOnly; }
        }

        public int Count
        {
            get { return base.Count; }
        }

        public IKeyRegion this[int index]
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

        public int IndexOf(IKeyRegion region)
        {
            return base.IndexOf(region);
        }

        public bool Contains(IKeyRegion region)
        {
            return base.Contains(region);
        }

        public void CopyTo(IKeyRegion[] array, int index)
        {
            base.CopyTo(array, index);
        }

        #endregion

        #region SuspendKeyRegionCollectionEvent, ResumeKeyRegionCollectionEvent
        public void SuspendKeyRegionCollectionEvent()
        {
            suspendingEvent = false;
        }
        public void ResumeKeyRegionCollectionEvent()
        {
            suspendingEvent = true;
        }
        #endregion
        public ComponentKeyRegion PrevItem(ComponentKeyRegion region)
        {
            ComponentKeyRegion prev = null;

            // For the region at index 0 this gives -1, so the first region has no previous item
            // and null is returned.
            int prevIndex = this.IndexOf(region) - 1;

            if (prevIndex >= 0 &&
                prevIndex < Count)
            {
                // The cast throws InvalidCastException if the neighbour is another kind of
                // IKeyRegion.
                prev = (ComponentKeyRegion)this[prevIndex];
            }

            return prev;
        }
        public ComponentKeyRegion NextItem(ComponentKeyRegion region)
        {
            ComponentKeyRegion next = null;

            // For the last region nextIndex equals Count, so null is returned.
            int nextIndex = this.IndexOf(region) + 1;

            if (nextIndex >= 0 &&
                nextIndex < Count)
            {
                next = (ComponentKeyRegion)this[nextIndex];
            }

            return next;
        }


        
        #region implement Collection
        protected override void ClearItems()
        {
            base.ClearItems();

            // A Reset event carries no items, so handlers must re-read the whole list.
            OnCollectionChanged(CreateEventArgsReset());
        }
        protected override void InsertItem(int index, IKeyRegion region)
        {
            base.InsertItem(index, region);

            // Raised after the base insert, so handlers already see the region in the list.
            OnCollectionChanged(CreateEventArgsAdd(region, this.IndexOf(region)));
        }
        protected override void RemoveItem(int index)
        {
            // Captured before removal, because after base.RemoveItem the index points at the
            // following item.
            IKeyRegion region = this[index];

            base.RemoveItem(index);

            OnCollectionChanged(CreateEventArgsRemove(region, index));
        }
        protected override void SetItem(int index, IKeyRegion region)
        {
            IKeyRegion oldRegion = this[index];

            base.SetItem(index, region);

            // Replace carries the new and the old region at the same index.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(
                NotifyCollectionChangedAction.Replace, region, oldRegion, index));
        }
        #endregion
        #region method
        protected NotifyCollectionChangedEventArgs 
            CreateEventArgsReset()
        {
            return new NotifyCollectionChangedEventArgs(
                NotifyCollectionChangedAction.Reset);
        }
        protected NotifyCollectionChangedEventArgs
            CreateEventArgsAdd(IKeyRegion region, int index)
        {
            return new NotifyCollectionChangedEventArgs(
                NotifyCollectionChangedAction.Add,
            region, index);
        }
        protected NotifyCollectionChangedEventArgs
            CreateEventArgsRemove(IKeyRegion region, int index)
        {
            return new NotifyCollectionChangedEventArgs(
                NotifyCollectionChangedAction.Remove,
            region, index);
        }
        protected void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // A change made while the flag is false is never reported; Resume does not replay it.
            if (collectionChanged != null && suspendingEvent)
            {
                collectionChanged(this, e);
            }
        }
        #endregion
    }
}
