/*
 * Blends bool values: with the override flag set, the source value is taken as is. Otherwise the
 * source is ORed into the destination, and the weight and byte size are not used.
 */
namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    public class BoolBlendOperation : NoConversionBlendOperation
    {
        #region Properties

        public override string Name
        {
            get
            {
                return "Bool";
            }
            // The setter ignores what it is given. Name stays "Bool", the key under which
            // DefaultBlendOperations registers this operation.
            set
            {
                // Assertion: Unreachable
            }
        }

        #endregion Properties

        #region Methods

        public override void Blend(ref object dst, object src, float weight, int byteSize, bool overrideFlag)
        {
            if (overrideFlag)
            {
                dst = src;
            }
            else
            {
                // Example: dst false with src true gives true. Once dst is true, later
                // non-override calls keep it true whatever the weight.
                bool d = (bool)dst;
                dst = d || (bool)src;
            }
        }

        #endregion Methods
    }
}
