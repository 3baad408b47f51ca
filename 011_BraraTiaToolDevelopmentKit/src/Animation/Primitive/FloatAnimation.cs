/*
 * Animates a float by sampling one float curve at the requested frame and returning the curve's
 * value as is, or the caller's default while no curve is assigned.
 */
namespace BraraTia.ToolDevelopmentKit.Animation.Primitive
{
    public class FloatAnimation : SingleCurveAnimation<Curve.IFloatCurve, float>, IFloatAnimation
    {
        public FloatAnimation()
        {
        }

        public FloatAnimation(IFloatAnimation animation) :
            base(animation)
        {
        }

        public override object Clone()
        {
            return new FloatAnimation(this);
        }

        public override float Evaluate(float frame, float defaultValue)
        {
            return Curve == null ? defaultValue : Curve.Evaluate(frame);
        }
    }
}
