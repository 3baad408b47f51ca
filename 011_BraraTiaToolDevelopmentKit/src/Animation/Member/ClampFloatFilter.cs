namespace BraraTia.ToolDevelopmentKit.Animation.Member
{
    /// <summary>
    /// Represents the clamp float filter.
    /// </summary>
    public class ClampFloatFilter : ClampValueFilter<float>, IClampFloatFilter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ClampFloatFilter" /> class.
        /// </summary>
        public ClampFloatFilter()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClampFloatFilter" /> class from specified values.
        /// </summary>
        public ClampFloatFilter(float maximumValue, float minimumValue)
            : base(maximumValue, minimumValue)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClampFloatFilter" /> class from specified clamp float filter.
        /// </summary>
        public ClampFloatFilter(IClampFloatFilter source)
        {
            Set(source);
        }

        /// <summary>
        /// Creates a new <see cref="ClampFloatFilter" /> object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new <see cref="ClampFloatFilter" /> object that is a copy of this instance.</returns>
        public override object Clone()
        {
            return new ClampFloatFilter(this);
        }

        /// <summary>
        /// Filters the target value.
        /// </summary>
        protected override float Filter(float target)
        {
            var value = target;

            // A NaN target fails both comparisons and passes through unchanged.
            if (value > MaximumValue)
            {
                value = MaximumValue;
            }

            // Minimum wins when the limits cross; with maximum 1 and minimum 5, an input of 3
            // becomes 1, then 5.
            if (value < MinimumValue)
            {
                value = MinimumValue;
            }

            return value;
        }
    }
}
