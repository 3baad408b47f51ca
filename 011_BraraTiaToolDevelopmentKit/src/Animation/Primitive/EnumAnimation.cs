/*
 * Animates a value of TEnum by sampling one float curve at a frame and passing the sample to
 * EnumUtility<TEnum>.ToEnum. With no curve set, Evaluate returns the caller's default.
 */
namespace BraraTia.ToolDevelopmentKit.Animation.Primitive
{
    public class EnumAnimation<TEnum> : SingleCurveAnimation<Curve.IFloatCurve, TEnum>, IEnumAnimation<TEnum> where TEnum : struct
    {
        public EnumAnimation()
        {
        }

        public EnumAnimation(IEnumAnimation<TEnum> animation)
            : base(animation)
        {
        }

        public override object Clone()
        {
            return new EnumAnimation<TEnum>(this);
        }

        public override TEnum Evaluate(float frame, TEnum defaultValue)
        {
            return Curve == null ?
                defaultValue :
                EnumUtility<TEnum>.ToEnum(Curve.Evaluate(frame));
        }
    }
}
