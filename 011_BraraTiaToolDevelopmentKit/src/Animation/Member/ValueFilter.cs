using System;

namespace BraraTia.ToolDevelopmentKit.Animation.Member
{
    /// <summary>
    /// The base class for value filter.
    /// </summary>
    public abstract class ValueFilter<TValue> : MemberFilter
    {
        /// <summary>
        /// Filters the target value.
        /// </summary>
        /// <param name="target">The target value.</param>
        protected abstract TValue Filter(TValue target);

        /// <summary>
        /// Determines whether this member filter is supported for the target type.
        /// </summary>
        public override bool IsSupported(Type type)
        {
            return type == typeof(TValue);
        }

        /// <summary>
        /// Filters the target value.
        /// </summary>
        public override object Filter(object target)
        {
            Ensure.Argument.NotNull(target);
            // The type must match exactly; a subclass or a boxed different numeric type is
            // rejected rather than converted.
            Ensure.Argument.True(IsSupported(target.GetType()));

            return Filter((TValue)target);
        }
    }
}
