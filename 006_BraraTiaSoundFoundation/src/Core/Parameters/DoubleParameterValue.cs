/*
 * Holds a double parameter with an inclusive range. ParseInternal turns text into a value,
 * ValidateInternal checks a value against the range, and the implicit operator yields the plain
 * double.
 */
using System;

using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Core.Parameters
{
    public class DoubleParameterValue : ParameterValue<double>
    {
        /// <summary>
        /// The defaults span all finite doubles, so without bounds only infinities fail validation.
        /// </summary>
        private double max = double.MaxValue;
        private double min = double.MinValue;

        public DoubleParameterValue()
            : base(0.0)
        {
        }

        public DoubleParameterValue(double value)
            : base(value)
        {
        }

        public DoubleParameterValue(double value, double min, double max)
            : base(value)
        {
            // Equal bounds are allowed; a min above max throws ArgumentException.
            if (min > max)
            {
                throw new ArgumentException("min must be over max.");
            }
            this.min = min;
            this.max = max;
        }

        public double MinValue
        {
            get { return this.min; }
        }

        public double MaxValue
        {
            get { return this.max; }
        }

        public static implicit operator double(DoubleParameterValue value)
        {
            Ensure.Argument.NotNull(value);
            return value.Value;
        }

        protected override double ParseInternal(string text)
        {
            return double.Parse(text);
        }

        protected override ValidationResult ValidateInternal(double value)
        {
            // Both bounds are inclusive: with bounds 0 and 1, 1.0 passes and 1.5 fails. NaN
            // passes, since both comparisons are false for it.
            if (value > this.max || value < this.min)
            {
                return new OutOfRangeValidationResult(this.min, this.max);
            }

            return ValidationResult.NoError;
        }
    }
}
