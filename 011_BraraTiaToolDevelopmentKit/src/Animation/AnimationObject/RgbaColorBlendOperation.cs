/*
 * Blends RgbaColor values in place. The existing dst object is overwritten through Set rather than
 * replaced, so anyone holding dst sees the result.
 */
namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    public class RgbaColorBlendOperation : NoConversionBlendOperation
    {
        #region Properties

        public override string Name
        {
            get
            {
                return "RgbaColor";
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
            // With the override flag set, dst receives src times weight. Otherwise it receives dst
            // plus src times weight. A dst that is not an RgbaColor becomes null through the
            // as-cast and throws NullReferenceException.
            if (overrideFlag)
            {
                (dst as RgbaColor).Set((RgbaColor)src * weight);
            }
            else
            {
                (dst as RgbaColor).Set((RgbaColor)dst + (RgbaColor)src * weight);
            }
        }

        #endregion Methods
    }
}
