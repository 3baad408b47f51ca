namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>
    /// Unboxes ints, but int times float is a float, so dst is a boxed float after blending.
    /// </summary>
    public class IntBlendOperation : NoConversionBlendOperation
    {
        #region Properties

        public override string Name
        {
            get
            {
                return "Int";
            }
            set
            {
                // Assertion: Unreachable
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Example: src 3, weight 0.5 in overwrite gives dst 1.5 as a float; a later non-overwrite
        /// call then reads dst as a float and adds to it.
        /// </summary>
        public override void Blend(ref object dst, object src, float weight, int byteSize, bool overrideFlag)
        {
            if (overrideFlag)
            {
                dst = (int)src * weight;
            }
            else
            {
                dst = System.Convert.ToSingle(dst) + (int)src * weight;
            }
        }

        #endregion Methods
    }
}
