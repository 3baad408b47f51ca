/*
 * Declares three attributes: two are markers with no data for properties or fields, and
 * BinaryTypeOrderAttribute stores a fixed ushort order for a class. None of them holds logic
 * beyond storing that value.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
    public class BinaryImageDataAttribute : Attribute
    {
        public BinaryImageDataAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
    public class BinaryWeakReferenceAttribute : Attribute
    {
        public BinaryWeakReferenceAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class BinaryTypeOrderAttribute : Attribute
    {
        /// <summary>
        /// Static and settable, so one assignment changes DefaultOrder for every reader in the
        /// process; it starts at ushort.MaxValue, 65535.
        /// </summary>
        private static ushort _defaultOrder = ushort.MaxValue;
        private readonly ushort _order;

        public BinaryTypeOrderAttribute(ushort order)
        {
            _order = order;
        }

        public static ushort DefaultOrder
        {
            get { return _defaultOrder; }
            set { _defaultOrder = value; }
        }

        public ushort Order
        {
            get { return _order; }
        }
    }
}
