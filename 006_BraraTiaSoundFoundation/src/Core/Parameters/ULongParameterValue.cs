/*
 * Holds an unsigned 64-bit parameter with an inclusive range. ParseInternal turns text into a
 * value, ValidateInternal checks it against the range, and the implicit operator yields the plain
 * UInt64.
 */
using System;

using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Core.Parameters
{
    public class ULongParameterValue : ParameterValue<UInt64>
    {
        /// <summary>
        /// The defaults cover the whole UInt64 range, so without bounds every value passes.
        /// </summary>
        private UInt64 max = UInt64.MaxValue;
        private UInt64 min = UInt64.MinValue;

        public ULongParameterValue()
            : base(0)
        {
        }

        public ULongParameterValue(UInt64 value)
            : base(value)
        {
        }

        public ULongParameterValue(UInt64 value, UInt64 min, UInt64 max)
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

        public UInt64 MinValue
        {
            get { return this.min; }
        }

        public UInt64 MaxValue
        {
            get { return this.max; }
        }

        public static implicit operator UInt64(ULongParameterValue value)
        {
            Ensure.Argument.NotNull(value);
            return value.Value;
        }

        protected override UInt64 ParseInternal(string text)
        {
            // Text such as -1 makes UInt64.Parse throw OverflowException.
            return UInt64.Parse(text);
        }

        protected override ValidationResult ValidateInternal(UInt64 value)
        {
            // Both bounds are inclusive: with bounds 10 and 20, the values 10 and 20 pass and 21
            // fails.
            if (value > this.max || value < this.min)
            {
                return new OutOfRangeValidationResult(this.min, this.max);
            }

            return ValidationResult.NoError;
        }
    }
}
