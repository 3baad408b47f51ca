/*
 * Accumulates weighted float values: with the override flag set, dst becomes src times weight.
 * Otherwise src times weight is added to dst, and byteSize is not used.
 */
namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    public class FloatBlendOperation : NoConversionBlendOperation
    {
        #region Properties

        public override string Name
        {
            get
            {
                return "Float";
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
            if (overrideFlag)
            {
                dst = (float)src * weight;
            }
            else
            {
                // Example: an override call with src 2 and weight 0.5 gives 1.0, and a later call
                // with src 2 and weight 0.25 brings dst to 1.5.
                dst = (float)dst + (float)src * weight;
            }
        }

        #endregion Methods
    }
}
