namespace BraraTia.ToolDevelopmentKit.Animation.Member
{
    /// <summary>
    /// Represents the clamp int filter.
    /// </summary>
    public class ClampIntFilter : ClampValueFilter<int>, IClampIntFilter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ClampIntFilter" /> class.
        /// </summary>
        public ClampIntFilter()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClampIntFilter" /> class from specified values.
        /// </summary>
        public ClampIntFilter(int maximumValue, int minimumValue)
            : base(maximumValue, minimumValue)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClampIntFilter" /> class from specified clamp int filter.
        /// </summary>
        public ClampIntFilter(IClampIntFilter source)
        {
            Set(source);
        }

        /// <summary>
        /// Creates a new <see cref="ClampIntFilter" /> object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new <see cref="ClampIntFilter" /> object that is a copy of this instance.</returns>
        public override object Clone()
        {
            return new ClampIntFilter(this);
        }

        /// <summary>
        /// Filters the target value.
        /// </summary>
        protected override int Filter(int target)
        {
            var value = target;

            // Limits are inclusive; with maximum 10 and minimum 0, 12 becomes 10 and -3 becomes 0.
            if (value > MaximumValue)
            {
                value = MaximumValue;
            }

            // Checked after the maximum, so the minimum wins when the limits cross.
            if (value < MinimumValue)
            {
                value = MinimumValue;
            }

            return value;
        }
    }
}
