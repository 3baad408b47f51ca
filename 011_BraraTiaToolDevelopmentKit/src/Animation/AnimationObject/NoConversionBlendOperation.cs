/*
 * Base class for blend operations that work on values directly. WithConversion is always false,
 * the three conversion members throw NotImplementedException, and subclasses supply only Name and
 * Blend.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    public abstract class NoConversionBlendOperation : IBlendOperation
    {
        #region Properties

        public abstract string Name
        {
            get;
            set;
        }

        public abstract void Blend(ref object dst, object src, float weight, int byteSize, bool overrideFlag);

        /// <summary>
        /// Always false, and assignments are ignored, for every subclass.
        /// </summary>
        public bool WithConversion
        {
            get
            {
                return false;
            }
            set
            {
                // Assertion: Unreachable
            }
        }

        /// <summary>
        /// This and the two conversion methods below throw unconditionally. Only Blend does work in
        /// this family of operations.
        /// </summary>
        public void BlendOnConverted(ref object dst, object src, float weight, int byteSize, bool overrideFlag)
        {
            throw new NotImplementedException();
        }

        public void Convert(ref object result)
        {
            throw new NotImplementedException();
        }

        public bool BackwardConvert(ref object result)
        {
            throw new NotImplementedException();
        }

        #endregion Methods
    }
}
