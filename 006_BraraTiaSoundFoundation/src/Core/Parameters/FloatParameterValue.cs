/*
 * Holds a float parameter with an inclusive range. ParseInternal turns text into a value,
 * ValidateInternal checks a value against the range, and the implicit operator yields the plain
 * float.
 */
using System;

using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Core.Parameters
{
    public class FloatParameterValue : ParameterValue<float>
    {
        /// <summary>
        /// The defaults span all finite floats, so without bounds only infinities fail validation.
        /// </summary>
        private float max = float.MaxValue;
        private float min = float.MinValue;

        public FloatParameterValue()
            : base(0.0f)
        {
        }

        public FloatParameterValue(float value)
            : base(value)
        {
        }

        public FloatParameterValue(float value, float min, float max)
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

        public float MinValue
        {
            get { return this.min; }
        }

        public float MaxValue
        {
            get { return this.max; }
        }

        public static implicit operator float(FloatParameterValue value)
        {
            Ensure.Argument.NotNull(value);
            return value.Value;
        }

        protected override float ParseInternal(string text)
        {
            return float.Parse(text);
        }

        protected override ValidationResult ValidateInternal(float value)
        {
            // Both bounds are inclusive: with bounds -1 and 1, -1.0f passes and 1.5f fails. NaN
            // passes, since both comparisons are false for it.
            if (value > this.max || value < this.min)
            {
                return new OutOfRangeValidationResult(this.min, this.max);
            }

            return ValidationResult.NoError;
        }
    }
}
