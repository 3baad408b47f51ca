using System.Collections.Generic;
using System.Linq;
using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.ToolDevelopmentKit.Animation.Member
{
    /// <summary>
    /// The base class for member filter set.
    /// </summary>
    public class MemberFilterSet : MemberFilter, IMemberFilterSet
    {
        /// <summary>
        /// The decorator wraps an observable list; Set copies into this list, so the instance
        /// behind Filters never changes.
        /// </summary>
        private IList<IMemberFilter> _filters = new InstanceListDecorator<IMemberFilter>(new ObservableList<IMemberFilter>());

        /// <summary>
        /// Initializes a new instance of the <see cref="MemberFilterSet" /> class.
        /// </summary>
        public MemberFilterSet()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MemberFilterSet" /> class from specified member filter set.
        /// </summary>
        public MemberFilterSet(IMemberFilterSet source)
        {
            Set(source);
        }

        /// <summary>
        /// Gets the member filter list.
        /// </summary>
        public virtual IList<IMemberFilter> Filters
        {
            get
            {
                return _filters;
            }
        }

        /// <summary>
        /// Creates a new <see cref="MemberFilterSet" /> object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new <see cref="MemberFilterSet" /> object that is a copy of this instance.</returns>
        public override object Clone()
        {
            return new MemberFilterSet(this);
        }

        /// <summary>
        /// Sets this <see cref="MemberFilterSet" /> object from the specified member filter set.
        /// </summary>
        public override void Set(object source)
        {
            Set(source as IMemberFilter);
        }

        /// <summary>
        /// Sets this <see cref="MemberFilterSet" /> object from the specified member filter set.
        /// </summary>
        public override void Set(IMemberFilter filter)
        {
            Ensure.Argument.NotNull(filter);

            var filterSet = filter as IMemberFilterSet;

            Ensure.Operation.ObjectNotNull(filterSet);

            // Filters are cloned one by one into the existing list, so the set owns copies, not
            // the source's filters.
            ListUtility.CloneCopy(filterSet.Filters, Filters);
        }

        /// <summary>
        /// Determines whether this member filter is supported for the target type.
        /// </summary>
        public override bool IsSupported(System.Type type)
        {
            // A set is supported only if every filter supports the type; an empty set supports
            // every type.
            foreach (var filter in Filters)
            {
                if (!filter.IsSupported(type))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Filters the target value.
        /// </summary>
        public override object Filter(object target)
        {
            var result = target;

            // Filters run in list order, each taking the previous output, so a clamp placed after
            // a shift sees the shifted value. An empty set returns the target unchanged.
            foreach (var filter in Filters)
            {
                result = filter.Filter(result);
            }

            return result;
        }

        /// <summary>
        /// Determines whether the specified object is equal to this instance.
        /// </summary>
        /// <param name="other">The other object.</param>
        /// <returns>The result of comparison.</returns>
        public override bool Equals(object other)
        {
            if (other != null && other.GetType() == GetType())
            {
                return Equals(other as MemberFilterSet);
            }

            return ReferenceEquals(other, this);
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A hash code for the current member filter.</returns>
        public override int GetHashCode()
        {
            // Hashing and equality defer to the list object itself rather than its elements.
            return Filters.GetHashCode();
        }

        /// <summary>
        /// Determines whether the specified <see cref="MemberFilterSet" /> is equal to this instance.
        /// </summary>
        /// <param name="other">The other object.</param>
        /// <returns>The result of comparison.</returns>
        protected bool Equals(MemberFilterSet other)
        {
            Ensure.Argument.NotNull(other);

            return Filters.Equals(other.Filters);
        }
    }
}
