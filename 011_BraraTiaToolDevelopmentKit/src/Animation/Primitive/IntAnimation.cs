/*
 * Animates an int by sampling one float curve and casting the sample; without a curve, Evaluate
 * returns the caller's default.
 */
namespace BraraTia.ToolDevelopmentKit.Animation.Primitive
{
    public class IntAnimation : SingleCurveAnimation<Curve.IFloatCurve, int>, IIntAnimation
    {
        public IntAnimation()
        {
        }

        public IntAnimation(IIntAnimation animation)
            : base(animation)
        {
        }

        public override object Clone()
        {
            return new IntAnimation(this);
        }

        public override int Evaluate(float frame, int defaultValue)
        {
            // The cast truncates toward zero, so samples of 2.9 and -2.9 give 2 and -2 rather than
            // rounding.
            return Curve == null ? defaultValue : (int)Curve.Evaluate(frame);
        }
    }
}
