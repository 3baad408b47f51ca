/*
 * Blends Vector3 values in place. The existing dst object is overwritten through Set, so anyone
 * holding dst sees the result.
 */
namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    public class Vector3BlendOperation : NoConversionBlendOperation
    {
        #region Properties

        public override string Name
        {
            get
            {
                return "Vector3";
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
            // Example: dst (0,0,1) with src (2,0,0) at weight 0.5 gives (1,0,1) without override
            // and (1,0,0) with it. A dst that is not a Vector3 throws NullReferenceException.
            if (overrideFlag)
            {
                (dst as Vector3).Set((Vector3)src * weight);
            }
            else
            {
                (dst as Vector3).Set((Vector3)dst + (Vector3)src * weight);
            }
        }

        #endregion Methods
    }
}
