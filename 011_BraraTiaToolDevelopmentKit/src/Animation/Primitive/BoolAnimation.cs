/*
 * A boolean animation driven by one bool curve: evaluating a frame returns the curve's value, or
 * the caller's default when no curve is set, and cloning copies through the base-class copy
 * constructor.
 */
using BraraTia.ToolDevelopmentKit.Animation.Curve;

namespace BraraTia.ToolDevelopmentKit.Animation.Primitive
{
    public class BoolAnimation : SingleCurveAnimation<IBoolCurve, bool>, IBoolAnimation
    {
        public BoolAnimation()
        {

        }

        public BoolAnimation(IBoolAnimation animation)
            : base(animation)
        {
        }

        public override object Clone()
        {
            return new BoolAnimation(this);
        }

        public override bool Evaluate(float frame, bool defaultValue)
        {
            return Curve != null ? Curve.Evaluate(frame) : defaultValue;
        }
    }
}
