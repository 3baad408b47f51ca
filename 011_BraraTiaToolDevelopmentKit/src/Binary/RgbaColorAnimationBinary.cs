/*
 * Binary form of an RGBA color animation, coupled to RgbaColorAnimation. It holds one FloatCurve
 * per channel, and each curve stays null until it is assigned or copied in by Set. Set takes all
 * four curves from another instance and then lets the base class copy PrimitiveType, so one call
 * transfers the whole state.
 */
using BraraTia.ToolDevelopmentKit.Animation.Primitive;
using BraraTia.ToolDevelopmentKit.Animation.Curve;
using BraraTia.ToolDevelopmentKit.Conversion;
using BraraTia.ToolDevelopmentKit.ObjectBinarization;

namespace BraraTia.ToolDevelopmentKit.Binary
{
    [CoupledType(typeof(RgbaColorAnimation))]
    [BinaryName("RgbaColorAnimation")]
    public class RgbaColorAnimationBinary : PrimitiveAnimationBinary
    {

        public RgbaColorAnimationBinary()
        {
            RCurve = null;
            GCurve = null;
            BCurve = null;
            ACurve = null;
        }

        public FloatCurve RCurve
        {
            get;
            set;
        }
        public FloatCurve GCurve
        {
            get;
            set;
        }
        public FloatCurve BCurve
        {
            get;
            set;
        }
        public FloatCurve ACurve
        {
            get;
            set;
        }

        /// <summary>
        /// A source that is not an RgbaColorAnimationBinary becomes null and fails the argument
        /// check, rather than being copied in part.
        /// </summary>
        public override void Set(object source)
        {
            Set(source as RgbaColorAnimationBinary);
        }
        protected void Set(RgbaColorAnimationBinary source)
        {
            Ensure.Argument.NotNull(source);
            // The curves are assigned straight from the source properties, so a null curve on the
            // source leaves that channel null here too.
            RCurve = source.RCurve;
            GCurve = source.GCurve;
            BCurve = source.BCurve;
            ACurve = source.ACurve;

            // Overload resolution picks the base's typed Set, so PrimitiveType is copied without
            // calling back into this override.
            base.Set(source);
        }
    }
}
