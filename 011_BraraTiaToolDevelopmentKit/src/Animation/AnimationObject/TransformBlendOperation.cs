/*
 * Blends Transform values in place: after checking that both arguments are Transforms, it scales
 * the source's scale, rotate and translate by the weight. With the override flag set those
 * weighted values are assigned into dst, and otherwise they are added to dst.
 */
namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    public class TransformBlendOperation : NoConversionBlendOperation
    {
        #region Properties

        public override string Name
        {
            get
            {
                return "Transform";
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
            // These checks run before the as-casts, so a wrong type fails the argument check
            // instead of causing a null dereference further down.
            Ensure.Argument.True(src is Transform);
            Ensure.Argument.True(dst is Transform);

            var srcTransform = src as Transform;
            var dstTransform = dst as Transform;

            if (overrideFlag)
            {
                dstTransform.Scale     = srcTransform.Scale * weight;
                dstTransform.Rotate    = srcTransform.Rotate * weight;
                dstTransform.Translate = srcTransform.Translate * weight;
            }
            else
            {
                // Example: translates (10,0,0) at weight 0.3 with override, then (0,10,0) at
                // weight 0.7 without it, give dst.Translate (3,7,0). Scale and rotate are summed
                // the same way.
                dstTransform.Scale     += srcTransform.Scale * weight;
                dstTransform.Rotate    += srcTransform.Rotate * weight;
                dstTransform.Translate += srcTransform.Translate * weight;
            }
        }

        #endregion Methods
    }
}
