using BraraTia.ToolDevelopmentKit.ComponentModel;
using System;
using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.ToolDevelopmentKit.Animation.Member
{
    /// <summary>
    /// The base class for member filter.
    /// </summary>
    public abstract class MemberFilter : ObservableObject, IMemberFilter
    {
        /// <summary>
        /// Creates a new <see cref="MemberFilter" /> object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new <see cref="MemberFilter" /> object that is a copy of this instance.</returns>
        public abstract object Clone();

        /// <summary>
        /// Sets the member filter.
        /// </summary>
        public abstract void Set(object source);

        /// <summary>
        /// Sets the value filter.
        /// </summary>
        public abstract void Set(IMemberFilter filter);

        /// <summary>
        /// Determines whether this member filter is supported for the target type.
        /// </summary>
        public abstract bool IsSupported(Type type);

        /// <summary>
        /// Filters the target value.
        /// </summary>
        public abstract object Filter(object target);
    }
}
