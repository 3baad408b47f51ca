using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using BraraTia.ToolDevelopmentKit.ComponentModel;

namespace BraraTia.ToolDevelopmentKit.Collections
{
    /// <summary>
    /// Represents an observable list of objects.
    /// </summary>
    /// <typeparam name="TItem">
    /// The type of the items stored in this list. 
    /// This parameter may not be a value type.
    /// </typeparam>
    public class ObservableList<TItem> : ObservableCollection<TItem>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ObservableList{TItem}"/> class.
        /// </summary>
        public ObservableList()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObservableList{TItem}"/> class
        /// that contains elements copied from the specified collection.
        /// </summary>
        /// <param name="source">The collection from which the elements are copied.</param>
        public ObservableList(IEnumerable<TItem> source)
        {
            // Copying goes through AddRange, so construction raises at most one batched notice.
            AddRange(source);
        }

        #endregion // Constructors

        #region Methods

        /// <summary>
        /// Adds the items of the specified collection to the end of the <see cref="ObservableList{TItem}"/>.
        /// </summary>
        /// <param name="items">
        /// The items to be added to the end of the <see cref="ObservableList{TItem}"/>. 
        /// The collection itself cannot be null, but it can contain elements that are null, 
        /// if type TItem is a reference type.
        /// </param>
        public void AddRange(IEnumerable<TItem> items)
        {
            // While the suspension is active, the per-item notices are held back; when it ends, a
            // single notice is raised in their place.
            using (SuspendNotifyCollectionChanged())
            {
                foreach (var item in items)
                {
                    Add(item);
                }
            }
        }

        /// <summary>
        /// Removes the specified range of items from the <see cref="ObservableList{TItem}"/>.
        /// </summary>
        /// <param name="items">
        /// The items to be removed. 
        /// The collection itself cannot be null, but it can contain elements that are null, 
        /// if type TItem is a reference type.
        /// </param>
        public void RemoveRange(IEnumerable<TItem> items)
        {
            // Items not found in the list are skipped by Remove without an error.
            using (SuspendNotifyCollectionChanged())
            {
                foreach (var item in items)
                {
                    Remove(item);
                }
            }
        }

        /// <summary>
        /// Prevents <see cref="CollectionChanged" /> event notifications from being raised until this instance is disposed.
        /// </summary>
        /// <returns>An <see cref="IDisposable" /> that restores event notifications for this instance when disposed.</returns>
        public IDisposable SuspendNotifyCollectionChanged()
        {
            // Each call creates a separate token, so suspensions nest, and notices resume only
            // after all tokens are disposed.
            IDisposable result = new DisposeActionObject(_onDisposeObject);

            _disposeActionObjects.Add(result);

            return result;
        }

        /// <summary>
        /// Compares if the given Object is equal to this <see cref="ObservableList{TItem}"/>.
        /// </summary>
        /// <param name="other">The object to compare to.</param>
        /// <returns>
        /// <c>true</c> if the Object is equal with this <see cref="ObservableList{TItem}" />, otherwise <c>false</c>.
        /// </returns>
        public override bool Equals(object other)
        {
            if (ReferenceEquals(other, this))
                return true;

            if (other == null)
                return false;

            // Only the exact same runtime type compares equal, so a subclass never equals its base
            // list.
            if (other.GetType() != GetType())
                return false;

            return Equals(other as ObservableList<TItem>);
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>
        /// A 32-bit signed integer that is the hash code for this instance.
        /// </returns>
        public override int GetHashCode()
        {
            // The hash is an XOR over the items, so it ignores order and equal pairs cancel out;
            // for example, items A, A give the same hash as an empty list.
            int hashCode = GetType().GetHashCode();

            foreach (var item in this)
            {
                if (item != null)
                {
                    hashCode ^= item.GetHashCode();
                }
            }

            return hashCode;
        }

        /// <summary>
        /// Compares if the given <see cref="ObservableList{TItem}" /> is equal to this <see cref="ObservableList{TItem}" />.
        /// </summary>
        /// <param name="other">The <see cref="ObservableList{TItem}" /> to compare to.</param>
        /// <returns>
        /// <c>true</c> if the <see cref="ObservableList{TItem}" /> is equal with this <see cref="ObservableList{TItem}" />, otherwise <c>false</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">When <paramref name="other"/> is <c>null</c>.</exception>
        protected bool Equals(ObservableList<TItem> other)
        {
            Ensure.Argument.NotNull(other);

            int count = Count;

            if (count != other.Count)
                return false;

            for (int i = 0; i < count; ++i)
            {
                // The comparison is by position, so equal lists must hold equal items in the same
                // order.
                if (!Equals(this[i], other[i]))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Raises the <see cref="INotifyCollectionChanged.CollectionChanged" /> event with the provided arguments.
        /// </summary>
        /// <param name="e">Arguments of the event being raised.</param>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (_disposeActionObjects.Count > 0)
            {
                // If exactly one change happened while suspended, it is kept to be replayed later;
                // a second change sets the pending value to null, so several changes end as a
                // single Reset.
                _pendingNotifyCollectionChangedEventArgs = _suppressNotifyCollectionChanged ? null : e;
                _suppressNotifyCollectionChanged = true;
                return;
            }

            // The flag is cleared here because this path raises the notice directly.
            _suppressNotifyCollectionChanged = false;

            _pendingNotifyCollectionChangedEventArgs = null;

            base.OnCollectionChanged(e);
        }

        private void _onDisposeObject(DisposeActionObject obj)
        {
            _disposeActionObjects.Remove(obj);

            // If nothing changed while suspended, disposing the token raises no notice.
            if (!_suppressNotifyCollectionChanged)
                return;

            // Outer suspensions that are still active keep the notice held back until the last
            // token is disposed.
            if (_disposeActionObjects.Count > 0)
                return;

            // The call goes back through OnCollectionChanged, which now has no active suspensions,
            // so the notice is actually raised and the state is reset.
            OnCollectionChanged(_pendingNotifyCollectionChangedEventArgs ?? new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        #endregion // Methods

        #region Fields

        private bool _suppressNotifyCollectionChanged;
        private NotifyCollectionChangedEventArgs _pendingNotifyCollectionChangedEventArgs;
        private readonly HashSet<IDisposable> _disposeActionObjects = new HashSet<IDisposable>();

        #endregion // Fields
    }
}
