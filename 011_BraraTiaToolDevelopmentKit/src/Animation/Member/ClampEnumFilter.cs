namespace BraraTia.ToolDevelopmentKit.Animation.Member
{
    /// <summary>
    /// Represents the clamp enum filter.
    /// </summary>
    public class ClampEnumFilter<TEnum> : ClampValueFilter<TEnum>, IClampEnumFilter<TEnum>
        where TEnum : struct
    {
        static ClampEnumFilter()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClampEnumFilter{TEnum}" /> class.
        /// </summary>
        public ClampEnumFilter()
        {
            // The parameterless constructor derives limits from the enum members, while the others
            // take explicit limits.
            SetEnumClamp();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClampEnumFilter{TEnum}" /> class from specified values.
        /// </summary>
        public ClampEnumFilter(TEnum maximumValue, TEnum minimumValue)
            : base(maximumValue, minimumValue)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClampEnumFilter{TEnum}" /> class from specified clamp enum filter.
        /// </summary>
        public ClampEnumFilter(IClampEnumFilter<TEnum> source)
        {
            Set(source);
        }

        /// <summary>
        /// Creates a new <see cref="ClampEnumFilter{TEnum}" /> object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new <see cref="ClampEnumFilter{TEnum}" /> object that is a copy of this instance.</returns>
        public override object Clone()
        {
            return new ClampEnumFilter<TEnum>(this);
        }

        /// <summary>
        /// Sets the clamp value using enum limits.
        /// </summary>
        public virtual void SetEnumClamp()
        {
            var maximum = 0;
            var minimum = 0;

            if (EnumUtility<TEnum>.IsFlags())
            {
                foreach (var value in System.Enum.GetValues(typeof(TEnum)))
                {
                    // Members are cast to int, which assumes an int-based enum.
                    var v = (int)value;
                    // For flags the maximum is every bit OR'd together; members 1, 2 and 4 give 7.
                    maximum |= v;

                    // The minimum starts at 0, so it only drops for negative members; for
                    // non-flags enums the maximum likewise never goes below 0.
                    if (v < minimum)
                    {
                        minimum = v;
                    }
                }
            }
            else
            {
                foreach (var value in System.Enum.GetValues(typeof(TEnum)))
                {
                    var v = (int)value;
                    if (v > maximum)
                    {
                        maximum = v;
                    }

                    if (v < minimum)
                    {
                        minimum = v;
                    }
                }
            }

            MaximumValue = EnumUtility<TEnum>.ToEnum(maximum);
            MinimumValue = EnumUtility<TEnum>.ToEnum(minimum);
        }

        /// <summary>
        /// Filters the target value.
        /// </summary>
        protected override TEnum Filter(TEnum target)
        {
            var targetInt = EnumUtility<TEnum>.ToInt(target);
            var maximumInt = EnumUtility<TEnum>.ToInt(MaximumValue);
            var minimumInt = EnumUtility<TEnum>.ToInt(MinimumValue);

            // Maximum is applied before minimum, so when the limits cross the result is the
            // minimum.
            if (targetInt > maximumInt)
            {
                targetInt = maximumInt;
            }

            if (targetInt < minimumInt)
            {
                targetInt = minimumInt;
            }

            return EnumUtility<TEnum>.ToEnum(targetInt);
        }
    }
}
