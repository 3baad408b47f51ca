/*
 * Blends Vector2 values in place. The existing dst object is overwritten through Set, so anyone
 * holding dst sees the result.
 */
namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    public class Vector2BlendOperation : NoConversionBlendOperation
    {
        #region Properties

        public override string Name
        {
            get
            {
                return "Vector2";
            }
            set
            {
                // Assertion: Unreachable
            }
        }

        #endregion Properties

        #region Methods

        public override void Blend(ref object dst, object src, float weight, int byteSize, bool overrideFlag)
        {
            // Example: dst (1,1) with src (2,4) at weight 0.5 gives (2,3) without override and
            // (1,2) with it. A dst that is not a Vector2 throws NullReferenceException.
            if (overrideFlag)
            {
                (dst as Vector2).Set((Vector2)src * weight);
            }
            else
            {
                (dst as Vector2).Set((Vector2)dst + (Vector2)src * weight);
            }
        }

        #endregion Methods
    }
}
