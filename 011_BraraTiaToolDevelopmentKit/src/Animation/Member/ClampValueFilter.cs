namespace BraraTia.ToolDevelopmentKit.Animation.Member
{
    /// <summary>
    /// The base class for clamp value filter.
    /// </summary>
    public abstract class ClampValueFilter<TValue> : ValueFilter<TValue>, IClampValueFilter<TValue>
    {
        private TValue _maximumValue;
        private TValue _minimumValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="ClampValueFilter{TValue}" /> class.
        /// </summary>
        public ClampValueFilter()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClampValueFilter{TValue}" /> class from specified values.
        /// </summary>
        public ClampValueFilter(TValue maximumValue, TValue minimumValue)
        {
            // The parameter order is maximum first, then minimum, which is easy to swap by
            // mistake.
            _maximumValue = maximumValue;
            _minimumValue = minimumValue;
        }

        /// <summary>
        /// Gets or sets the maximum value.
        /// </summary>
        public virtual TValue MaximumValue
        {
            get
            {
                return _maximumValue;
            }
            set
            {
                // Nothing checks that the maximum is at least the minimum.
                _maximumValue = value;

                OnPropertyChanged("MaximumValue");
            }
        }

        /// <summary>
        /// Gets or sets the minimum value.
        /// </summary>
        public virtual TValue MinimumValue
        {
            get
            {
                return _minimumValue;
            }
            set
            {
                _minimumValue = value;

                OnPropertyChanged("MinimumValue");
            }
        }

        /// <summary>
        /// Sets the member filter.
        /// </summary>
        public override void Set(object source)
        {
            Set(source as IMemberFilter);
        }

        /// <summary>
        /// Sets the value filter.
        /// </summary>
        public override void Set(IMemberFilter filter)
        {
            Ensure.Argument.NotNull(filter);

            var valueFilter = filter as IClampValueFilter<TValue>;

            Ensure.Operation.ObjectNotNull(valueFilter);

            // Setting raises a change notification for each limit in turn.
            SetClamp(valueFilter.MaximumValue, valueFilter.MinimumValue);
        }

        /// <summary>
        /// Sets this <see cref="IClampValueFilter{TValue}" /> object from specified values.
        /// </summary>
        public virtual void SetClamp(TValue maximumValue, TValue minimumValue)
        {
            // Maximum is assigned before minimum, so a listener reacting to the first notification
            // sees the new maximum with the old minimum.
            MaximumValue = maximumValue;
            MinimumValue = minimumValue;
        }

        /// <summary>
        /// Determines whether the specified object is equal to this instance.
        /// </summary>
        /// <param name="other">The other object.</param>
        /// <returns>The result of comparison.</returns>
        public override bool Equals(object other)
        {
            if (null != other && other.GetType() == GetType())
            {
                return Equals(other as ClampValueFilter<TValue>);
            }

            return ReferenceEquals(other, this);
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A hash code for the current value filter.</returns>
        public override int GetHashCode()
        {
            // Because XOR is symmetric, swapping the two limits gives the same hash.
            return MaximumValue.GetHashCode() ^ MinimumValue.GetHashCode();
        }

        /// <summary>
        /// Determines whether the specified <see cref="ClampValueFilter{TValue}" /> is equal to this instance.
        /// </summary>
        /// <param name="other">The other object.</param>
        /// <returns>The result of comparison.</returns>
        protected bool Equals(ClampValueFilter<TValue> other)
        {
            Ensure.Argument.NotNull(other);

            return Equals(MaximumValue, other.MaximumValue) &&
                   Equals(MinimumValue, other.MinimumValue);
        }
    }
}
