/*
 * Base class for the binary form of primitive animations. It records the primitive's Type and,
 * through ISettable, copies that value from another instance of a compatible type.
 */
using System;

using BraraTia.ToolDevelopmentKit.Animation;
using BraraTia.ToolDevelopmentKit.Animation.Curve;
using BraraTia.ToolDevelopmentKit.Animation.Primitive;
using BraraTia.ToolDevelopmentKit.Conversion;
using BraraTia.ToolDevelopmentKit.ObjectBinarization;

namespace BraraTia.ToolDevelopmentKit.Binary
{
    [BinaryName("PrimitiveAnimation")]
    public class PrimitiveAnimationBinary : ISettable
    {
        public Type PrimitiveType
        {
            get;
            set;
        }

        /// <summary>
        /// The as-cast turns a source of any other type into null, which the typed overload then
        /// rejects.
        /// </summary>
        public virtual void Set(object source)
        {
            Set(source as PrimitiveAnimationBinary);
        }

        protected void Set(PrimitiveAnimationBinary source)
        {
            Ensure.Argument.NotNull(source);
            PrimitiveType = source.PrimitiveType;
        }

    }
}
