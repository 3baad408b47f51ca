namespace BraraTia.ToolDevelopmentKit.Animation.Curve
{
    using BraraTia.ToolDevelopmentKit.Collections;
    using System.ComponentModel;

    /// <summary>
    /// Bool key list that tracks whether it is sorted and rechecks the order only after an insert,
    /// a replace or a frame change.
    /// </summary>
    public class BoolKeyCollection : ListDecorator<IBoolKey>, IBoolKeyCollection
    {
        /// <summary>
        /// An empty list counts as sorted, so the flag starts true.
        /// </summary>
        bool _IsKeysSorted = true;

        public BoolKeyCollection()
            : base(new ObservableInstanceList<IBoolKey>())
        {
        }

        /// <summary>
        /// Gets or sets the element at the specified index.
        /// </summary>
        /// <param name="index">
        /// The zero-based index of the element to get or set.
        /// </param>
        public override IBoolKey this[int index]
        {
            get
            {
                return base[index];
            }
            set
            {
                // The old key is read before replacement so its handler can be detached; otherwise
                // the replaced key would keep marking this list unsorted.
                IBoolKey oldKey = base[index];

                base[index] = value;

                oldKey.PropertyChanged -= new PropertyChangedEventHandler(this.onKeyPropertyChanged);
                value.PropertyChanged  += new PropertyChangedEventHandler(this.onKeyPropertyChanged);

                // The new key may have any frame, so the order must be rechecked.
                this._IsKeysSorted = false;
            }
        }

        /// <summary>
        /// Inserts an item to the list at the specified index.
        /// </summary>
        /// <param name="index">
        /// The zero-based index at which <paramref name="key"/> should be inserted.
        /// </param>
        /// <param name="key">
        /// The object to insert into the list.
        /// </param>
        public override void Insert(int index, IBoolKey key)
        {
            Ensure.Argument.NotNull(key);
            base.Insert(index, key);
            // The handler lets frame edits on the key clear the sorted flag.
            key.PropertyChanged += new PropertyChangedEventHandler(this.onKeyPropertyChanged);
            this._IsKeysSorted = false;
        }

        /// <summary>
        /// Removes the list item at the specified index.
        /// </summary>
        /// <param name="index">
        /// The zero-based index of the item to remove.
        /// </param>
        public override void RemoveAt(int index)
        {
            IBoolKey key = this[index];
            base.RemoveAt(index);
            key.PropertyChanged -= new PropertyChangedEventHandler(this.onKeyPropertyChanged);

            // Removing a key cannot break the order; the flag is reset only when the list becomes
            // empty.
            if (this.Count == 0)
            {
                this._IsKeysSorted = true;
            }
        }

        /// <summary>
        /// Clears all items from this list.
        /// </summary>
        public override void Clear()
        {
            // Handlers are detached before clearing, because base.Clear drops the references
            // needed to detach them.
            foreach (var key in this)
            {
                key.PropertyChanged -= new PropertyChangedEventHandler(this.onKeyPropertyChanged);
            }

            base.Clear();

            this._IsKeysSorted = true;
        }

        /// <summary>
        /// <para>
        /// Gets the first key.
        /// </para>
        /// <para>
        /// <see cref="Count"/> must be larger than zero.
        /// </para>
        /// </summary>
        public IBoolKey GetFirstKey()
        {
            Ensure.Operation.True(this.Count > 0);
            Ensure.Operation.True(this.IsKeysSorted());

            return this[0];
        }

        /// <summary>
        /// <para>
        /// Gets the last key.
        /// </para>
        /// <para>
        /// <see cref="Count"/> must be larger than zero.
        /// </para>
        /// </summary>
        public IBoolKey GetLastKey()
        {
            Ensure.Operation.True(this.Count > 0);
            Ensure.Operation.True(this.IsKeysSorted());

            return this[this.Count-1];
        }

        /// <summary>
        /// Sorts the key by frame.
        /// </summary>
        public void SortKeys()
        {
            if (this._IsKeysSorted)
            {
                return;
            }

            // A stable sort keeps keys with equal frames in their current order, so switches at
            // the same frame stay predictable.
            this.StableSort(sCompareKey);
        }

        /// <summary>
        /// Checks whether the keys are sorted by frame.
        /// </summary>
        /// <returns>
        /// true if the keys are sorted by frame.
        /// </returns>
        public bool IsKeysSorted()
        {
            // The flag caches a successful check; it is cleared only by inserts, replacements and
            // frame changes.
            if (this._IsKeysSorted)
            {
                return true;
            }

            int count = this.Count;
            // Reaching here implies at least one key, since an empty list always has the flag set
            // by RemoveAt or Clear.
            IBoolKey key = this[0];

            for (int i = 1; i < count; ++i)
            {
                IBoolKey next = this[i];

                // Equal frames count as sorted; only a strictly earlier frame breaks the order.
                if (next.Frame < key.Frame)
                {
                    return false;
                }

                key = next;
            }

            this._IsKeysSorted = true;

            return true;
        }

        /// <summary>
        /// An implementation of <see cref="PropertyChangedEventHandler"/>. 
        /// </summary>
        void onKeyPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to Value do not affect the order, so only Frame clears the flag.
            if (e.PropertyName == "Frame")
            {
                // This 'Frame' setter is called when key frame is changed.
                // Key frames is required to sort-by-frame when evaluating values.
                // So we need to set _IsKeysSorted to false, 
                // when one of keys' frame is changed.
                this._IsKeysSorted = false;
            }
        }

        private static int sCompareKey(IBoolKey a, IBoolKey b)
        {
            if (a.Frame > b.Frame)
            {
                return 1; // (a > b)
            }
            if (a.Frame == b.Frame)
            {
                return 0; // (a == b)
            }

            return -1; // (a < b)
        }

    } // end of class: BoolKeyCollection
} // end of namespace: BraraTia.ToolDevelopmentKit.Animation.Curve
