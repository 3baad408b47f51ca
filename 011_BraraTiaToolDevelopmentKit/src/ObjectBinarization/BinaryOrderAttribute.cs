/*
 * Holds a ushort order for a field or property; DefaultOrder is one static value shared
 * process-wide, starting at ushort.MaxValue (65535) and changeable by any caller.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    [AttributeUsage( AttributeTargets.Property | AttributeTargets.Field,
                     Inherited = true )]
    public class BinaryOrderAttribute : Attribute
    {
        public BinaryOrderAttribute( ushort order )
        {
            _Order = order;
        }

        readonly ushort _Order;
        public ushort Order { get { return _Order; } }

        static ushort _DefaultOrder = ushort.MaxValue;
        public static ushort DefaultOrder { get { return _DefaultOrder; } set { _DefaultOrder = value; } }
    }
}
