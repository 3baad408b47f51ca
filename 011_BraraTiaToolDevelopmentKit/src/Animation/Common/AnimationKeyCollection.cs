using BraraTia.ToolDevelopmentKit.Animation.Curve;
namespace BraraTia.ToolDevelopmentKit.Animation.Common
{
    using System.ComponentModel;
    using BraraTia.ToolDevelopmentKit.Collections;

    /// <summary>
    /// Generic key list that caches whether keys are sorted by frame and invalidates that cache
    /// when a key frame changes.
    /// </summary>
    public class AnimationKeyCollection<TKey> : ListDecorator<TKey>, IAnimationKeyCollection<TKey>
        where TKey : class, IAnimationKey
    {
        /// <summary>
        /// An empty list counts as sorted, so the flag starts true.
        /// </summary>
        bool _IsSorted = true;

        public AnimationKeyCollection()
            : base(new ObservableInstanceList<TKey>())
        {
        }

        /// <summary>
        /// <para>
        /// Gets the first key.
        /// </para>
        /// <para>
        /// <see cref="Count"/> must be larger than zero and the keys must be sorted.
        /// </para>
        /// </summary>
        public TKey First
        {
            get
            {
                Ensure.Operation.True(this.Count > 0);
                // First and Last only mean earliest and latest when keys are sorted, so an
                // unsorted list fails here.
                Ensure.Operation.True(this.IsSorted);
                return this[0];
            }
        }

        /// <summary>
        /// <para>
        /// Gets the last key.
        /// </para>
        /// <para>
        /// <see cref="Count"/> must be larger than zero and the keys must be sorted.
        /// </para>
        /// </summary>
        public TKey Last
        {
            get
            {
                Ensure.Operation.True(this.Count > 0);
                Ensure.Operation.True(this.IsSorted);
                return this[this.Count-1];
            }
        }

        /// <summary>
        /// Checks whether the keys are sorted by frame.
        /// </summary>
        public bool IsSorted
        {
            get
            {
                if (this._IsSorted)
                {
                    return true;
                }

                int count = this.Count;
                // Reaching here implies at least one key, since an empty list always has the flag
                // set by RemoveAt or Clear.
                TKey key = this[0];

                for (int i = 1; i < count; ++i)
                {
                    TKey next = this[i];

                    // Keys with equal frames count as sorted; only a strictly earlier frame breaks
                    // the order.
                    if (next.Frame < key.Frame)
                    {
                        return false;
                    }

                    key = next;
                }

                this._IsSorted = true;

                return true;
            }
        }

        /// <summary>
        /// Inserts an item to the list at the specified index.
        /// </summary>
        /// <param name="index">
        /// The zero-based index at which <paramref name="item"/> should be inserted.
        /// </param>
        /// <param name="item">
        /// The object to insert into the list.
        /// </param>
        public override void Insert(int index, TKey item)
        {
            Ensure.Argument.NotNull(item);
            base.Insert(index, item);
            // The handler lets later frame edits on the item clear the sorted flag.
            item.PropertyChanged += new PropertyChangedEventHandler(this.onKeyPropertyChanged);
            this._IsSorted = false;
        }

        /// <summary>
        /// Removes the list item at the specified index.
        /// </summary>
        /// <param name="index">
        /// The zero-based index of the item to remove.
        /// </param>
        public override void RemoveAt(int index)
        {
            TKey key = this[index];
            base.RemoveAt(index);
            key.PropertyChanged -= new PropertyChangedEventHandler(this.onKeyPropertyChanged);

            // Removing a key cannot break the order; the flag is reset only when the list becomes
            // empty.
            if (this.Count == 0)
            {
                this._IsSorted = true;
            }
        }

        /// <summary>
        /// Clears all items from this list.
        /// </summary>
        public override void Clear()
        {
            // Handlers are detached first, because base.Clear drops the references needed to
            // detach them.
            foreach (TKey key in this)
            {
                key.PropertyChanged -= new PropertyChangedEventHandler(this.onKeyPropertyChanged);
            }

            base.Clear();

            this._IsSorted = true;
        }

        /// <summary>
        /// Sorts the key by frame.
        /// </summary>
        public void Sort()
        {
            if (this._IsSorted)
            {
                return;
            }

            // A stable sort keeps keys with equal frames in their current relative order.
            this.StableSort(sFrameComparison);
        }

        /// <summary>
        /// An implementation of <see cref="PropertyChangedEventHandler"/>. 
        /// </summary>
        void onKeyPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Frame")
            {
                // This 'Frame' setter is called when key frame is changed.
                // Key frames is required to sort-by-frame when evaluating values.
                // So we need to set _IsSorted to false, 
                // when one of keys' frame is changed.
                this._IsSorted = false;
            }
        }

        private static int sFrameComparison(TKey a, TKey b)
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

    } // end of class: AnimationKeyCollection
} // end of namespace: BraraTia.ToolDevelopmentKit.Animation.Common
