using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using BraraTia.ToolDevelopmentKit.ComponentModel;

namespace BraraTia.ToolDevelopmentKit.Collections
{
	/// <summary>
	/// The list decorator class and its corresponding interface.
	/// </summary>
	public abstract class ListDecorator<TItem> :
		ObservableObject,
		IList<TItem>,
		IMultipleItemChangeableCollection<TItem>,
		INotifyCollectionChanged
	{
		/// <summary>
		/// The IList object that is held by the ListDecorator.
		/// </summary>
		private IList<TItem> list;

		/// <summary>
		/// A flag value that indicates whether to ignore the notification or not.
		/// </summary>
		private bool isCollectionChangedNotificationIgnored;

		/// <summary>
		/// Initializes a new instance of the <see cref="ListDecorator{TItem}"/> class.
		/// </summary>
		/// <param name="list">The decorated IList object.</param>
		public ListDecorator(IList<TItem> list)
		{
			// The inner list is held by reference, so its changes go through the same event
			// forwarding as changes made via this decorator.
			this.list = list;

			// Inner list events are forwarded only if the list can raise them; a plain IList
			// produces no notifications from this decorator except from AddRange.
			if (this.list is INotifyCollectionChanged)
			{
				(this.list as INotifyCollectionChanged).CollectionChanged += this.OnListCollectionChanged;
			}

			if (this.list is INotifyPropertyChanged)
			{
				(this.list as INotifyPropertyChanged).PropertyChanged += this.OnListPropertyChanged;
			}
		}

		/// <summary>
		/// The collection changed event.
		/// </summary>
		public event NotifyCollectionChangedEventHandler CollectionChanged;

		/// <summary>
		/// Gets the number of elements.
		/// </summary>
		/// <value>The number of elements.</value>
		public virtual int Count
		{
			get
			{
				return this.list.Count;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the collection is read-only.
		/// </summary>
		/// <value>A value indicating whether the collection is read-only.</value>
		public virtual bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the event and other notifications are ignored.
		/// </summary>
		/// <value>True if ignore the comming notifications.</value>
		private bool IsCollectionChangedNotificationIgnored
		{
			get
			{
				return this.isCollectionChangedNotificationIgnored;
			}

			set
			{
				this.isCollectionChangedNotificationIgnored = value;
			}
		}

		/// <summary>
		/// Gets or sets the item in the index.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <value>The item in the index.</value>
		public virtual TItem this[int index]
		{
			get
			{
				return this.list[index];
			}

			set
			{
				// The setter goes straight to the inner list, so any notification comes only from
				// that list's own events.
				this.list[index] = value;
			}
		}

		#region Operations
		/// <summary>
		/// Insert a value into an index.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="item">The value to be inserted.</param>
		public virtual void Insert(int index, TItem item)
		{
			this.list.Insert(index, item);
		}

		/// <summary>
		/// Add a value into the list.
		/// </summary>
		/// <param name="item">The value to be added.</param>
		public virtual void Add(TItem item)
		{
			// Add routes through the virtual Insert, so a subclass that overrides Insert also
			// governs Add and AddRange.
			this.Insert(this.Count, item);
		}

		/// <summary>
		/// Remove the value in the intdex.
		/// </summary>
		/// <param name="index">The index.</param>
		public virtual void RemoveAt(int index)
		{
			this.list.RemoveAt(index);
		}

		/// <summary>
		/// Remove the value out of the list, and return true if the item was successfully removed otherwise false. This method also returns false if item is not found in the original list.
		/// </summary>
		/// <param name="item">The value to be removed.</param>
		/// <returns>True if the item was successfully removed otherwise false.</returns>
		public virtual bool Remove(TItem item)
		{
			// Remove finds the item by value through IndexOf; if it is not found, false is
			// returned.
			int index = this.IndexOf(item);
			if (index == -1)
			{
				return false;
			}

			this.RemoveAt(index);
			return true;
		}

		/// <summary>
		/// Clear the list.
		/// </summary>
		public virtual void Clear()
		{
			this.list.Clear();
		}

		/// <summary>
		/// Get the index of a given value, and return -1 if not found.
		/// </summary>
		/// <param name="item">The item to find the index.</param>
		/// <returns>The index of the value, -1 if not found.</returns>
		public virtual int IndexOf(TItem item)
		{
			int count = this.Count;
			for (int i = 0; i < count; ++i)
			{
				// Items are compared by value through object.Equals, and duplicates match at the
				// first occurrence only.
				if (object.Equals(this[i], item))
				{
					return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Identify whether the the hierarchy of the list has the same listed value as the parameter value.
		/// </summary>
		/// <param name="item">The value to be identified.</param>
		/// <returns>True if the current list has the same value, otherwise false.</returns>
		public virtual bool Contains(TItem item)
		{
			return !(this.IndexOf(item) == -1);
		}

		/// <summary>
		/// Copy the list into an array.
		/// </summary>
		/// <param name="array">The array to be copied.</param>
		/// <param name="arrayIndex">The index used to copy.</param>
		public virtual void CopyTo(TItem[] array, int arrayIndex)
		{
			this.list.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Copy another collection into this list.
		/// </summary>
		/// <param name="collection">The collection to be copied.</param>
		public virtual void AddRange(IEnumerable<TItem> collection)
		{
			// Items are appended one by one through Insert, so the order of the source sequence is
			// kept and duplicates are added again.
			Ensure.Argument.NotNull(collection);

			try
			{
				// Ignore the notifications of the single insertions; one reset notification is raised afterwards.
				this.IsCollectionChangedNotificationIgnored = true;

				foreach (TItem item in collection)
				{
					this.Insert(this.Count, item);
				}
			}
			finally
			{
				// The flag is reset in finally so that a throwing insert does not leave
				// notifications silenced; the items inserted before the failure remain.
				this.IsCollectionChangedNotificationIgnored = false;
			}

			this.OnPropertyChanged("Count");
			this.OnPropertyChanged("Item[]");

			// One Reset replaces the per-item notifications that were suppressed; it is raised
			// even when the collection was empty and nothing changed.
			if (this.CollectionChanged != null)
			{
				this.CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
			}
		}
		#endregion

		#region IEnumerable related
		/// <summary>
		/// Return the generic enumerator of the list.
		/// </summary>
		/// <returns>The enumerator.</returns>
		public virtual IEnumerator<TItem> GetEnumerator()
		{
			return this.list.GetEnumerator();
		}

		/// <summary>
		/// Return the enumerator of the list.
		/// </summary>
		/// <returns>The enumerator.</returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
		#endregion

		#region Overridden Methods
		/// <summary>
		/// Return whether the other object is a equal to this list according to the <see cref="ListDecorator{TItem}.Equals(ListDecorator{TItem})"/>.
		/// </summary>
		/// <param name="other">The other object.</param>
		/// <returns>True if the other object is the same as this list, otherwise false.</returns>
		public override bool Equals(object other)
		{
			if (other == null)
			{
				return false;
			}

			if (other == this)
			{
				return true;
			}

			if (other.GetType() != this.GetType())
			{
				return false;
			}

			return this.Equals(other as ListDecorator<TItem>);
		}

		#region Hash
		/// <summary>
		/// Return the hash code for this list decoration.
		/// </summary>
		/// <returns>The hash code.</returns>
		public override int GetHashCode()
		{
			// The hash uses item hashes and ignores order, consistent with Equals, which compares
			// items in order with object.Equals; null items are skipped.
			int result = this.GetType().GetHashCode();

			foreach (TItem item in this)
			{
				if (item != null)
				{
					result ^= item.GetHashCode();
				}
			}

			return result;
		}
		#endregion
		#endregion

		#region Protected Methods
		/// <summary>
		/// Whether this ListDecorator and other ListDecorator are the same, where only the elements will be compared in this process.
		/// </summary>
		/// <param name="other">The other ListDecorator.</param>
		/// <returns>True if the other ListDecorator are the same as this ListDecorator,false otherwise.</returns>
		protected bool Equals(ListDecorator<TItem> other)
		{
			// Equals(object) only reaches here with a non-null argument of the same type.
			Ensure.Argument.NotNull(other);

			int count = this.Count;
			if (count != other.Count)
			{
				return false;
			}

			for (int i = 0; i < count; i++)
			{
				// Here items are compared by value through object.Equals, as in IndexOf and
				// Contains.
				if (!object.Equals(this[i], other[i]))
				{
					return false;
				}
			}

			return true;
		}
		#endregion

		#region Event Listeners
		/// <summary>
		/// Listen to the observable collection changing event and notify the listener of this class.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event argument.</param>
		private void OnListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// While AddRange runs, inner events are dropped; AddRange raises its own summary
			// events afterwards.
			if (!this.IsCollectionChangedNotificationIgnored)
			{
				if (this.CollectionChanged != null)
				{
					this.CollectionChanged(this, e);
				}
			}
		}

		/// <summary>
		/// Listen to the property changing event and notify the listener of this class.
		/// </summary>
		/// <param name="sender">The sender event.</param>
		/// <param name="e">The event argument.</param>
		private void OnListPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (!this.IsCollectionChangedNotificationIgnored)
			{
				this.OnPropertyChanged(e);
			}
		}
		#endregion
	}
}
