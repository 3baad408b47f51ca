/*
 * Observable collection that also listens to each of its items. Any property change on any item is
 * raised as a Reset collection change, so views bound to the collection refresh when an element
 * changes. Handlers are attached to items as they enter and detached as they leave, and Clear
 * detaches them explicitly.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
namespace BraraTia.ToolDevelopmentKit.Windows
{
    public class ObservableChildCollection<T> : ObservableCollection<T> where T : INotifyPropertyChanged
    {
        public ObservableChildCollection()
        {
        }
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Handlers for removed items are detached before those for new items are attached, so
            // a replaced item no longer reports its changes.
            this.RemoveEventHandling(e.OldItems);
            this.AddEventHandling(e.NewItems);
            base.OnCollectionChanged(e);
        }
        protected override void ClearItems()
        {
            // Reset arguments carry no OldItems, so the items are copied and detached here before
            // the base class empties the list.
            this.RemoveEventHandling(new List<T>(this.Items));
            base.ClearItems();
        }
        private void AddEventHandling(IList newItems)
        {
            // Reset events have no item lists, so nothing is attached for them.
            if (newItems == null)
            {
                return;
            }
            foreach (T newItem in newItems)
            {
                newItem.PropertyChanged += this.OnElementChanged;
            }
        }
        private void RemoveEventHandling(IList oldItems)
        {
            if (oldItems == null)
            {
                return;
            }
            foreach (T oldItem in oldItems)
            {
                oldItem.PropertyChanged -= this.OnElementChanged;
            }
        }
        private void OnElementChanged(object sender, PropertyChangedEventArgs e)
        {
            // Passes through the override above with null item lists, so no subscriptions change.
            // Listeners only learn that something changed, not which element.
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
