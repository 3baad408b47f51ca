/*
 * Gives a field or property a fixed element count, which ClassStructGenerator uses as the declared
 * array length and as a size multiplier.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    [AttributeUsage( AttributeTargets.Property |
                     AttributeTargets.Field,
                     Inherited = true )]
    public class BinaryFixedArrayAttribute : Attribute
    {
        public BinaryFixedArrayAttribute( uint count )
        {
            _Count = count;
        }

        readonly uint _Count;
        public uint Count { get { return _Count; } }
    }
}
