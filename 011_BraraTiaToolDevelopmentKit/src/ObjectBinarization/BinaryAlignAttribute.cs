/*
 * Carries an alignment value for a class, struct, field or property, fixed at construction.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    [AttributeUsage( AttributeTargets.Class |
                     AttributeTargets.Struct |
                     AttributeTargets.Property |
                     AttributeTargets.Field,
                     Inherited = true )]
    public class BinaryAlignAttribute : Attribute
    {
        public BinaryAlignAttribute( int align )
        {
            // Power-of-two bit test: 8 & 7 is 0 and passes, while 6 & 5 is 4 and fails.
            Ensure.Argument.True( ( align & ( align - 1 ) ) == 0 );

            _Align = align;
        }

        readonly int _Align;
        public int Align { get { return _Align; } }
    }
}
