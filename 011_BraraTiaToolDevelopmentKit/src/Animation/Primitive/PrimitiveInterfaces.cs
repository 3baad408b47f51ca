/*
 * Declares member-less interfaces that fix the curve and value types of single-curve animations.
 * Bool uses a bool curve, while float, int and enum animations all use float curves. It also names
 * rotation and the animation factory.
 */
using BraraTia.ToolDevelopmentKit.Animation.Curve;

namespace BraraTia.ToolDevelopmentKit.Animation.Primitive
{
    public interface IBoolAnimation : ISingleCurveAnimation<IBoolCurve, bool>
    {
    }

    public interface IFloatAnimation : ISingleCurveAnimation<IFloatCurve, float>
    {
    }

    public interface IIntAnimation : ISingleCurveAnimation<IFloatCurve, int>
    {
    }

    public interface IEnumAnimation<TEnum> : ISingleCurveAnimation<IFloatCurve, TEnum> where TEnum : struct
    {
    }

    /// <summary>
    /// Rotation as three angle curves (radians per axis).
    /// </summary>
    public interface IRotateAnimation : IVector3Animation
    {
    }

    public interface IPrimitiveAnimationFactory : Factory.INameTypeFactory<IPrimitiveAnimation>
    {
    }
}
