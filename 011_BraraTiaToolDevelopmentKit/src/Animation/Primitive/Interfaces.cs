/*
 * Contracts for animations that produce a value of a fixed type at each frame by evaluating curves
 * or sub-animations. Colour and vector animations keep one float curve per channel, and a
 * transform keeps three sub-animations. Each kind offers a typed Evaluate next to the object-based
 * one from IPrimitiveAnimation, and both take a default value as well as the frame. Factory sets
 * expose the factories that create these animations and their curves.
 */
using System;
using System.ComponentModel;

using BraraTia.ToolDevelopmentKit.Animation.Curve;

namespace BraraTia.ToolDevelopmentKit.Animation.Primitive
{
    public interface IPrimitiveAnimation : ICloneable, INotifyPropertyChanged, ISettable
    {
        Type PrimitiveType { get; }

        void Set(IPrimitiveAnimation animation);

        /// <summary>
        /// Untyped entry point; the derived interfaces add Evaluate overloads that take and return
        /// the concrete value type.
        /// </summary>
        object Evaluate(float frame, object defaultValue);
    }

    public interface IPrimitiveAnimationFactorySet
    {
        IPrimitiveAnimationFactory PrimitiveAnimationFactory { get; set; }
        IAnimationCurveFactory AnimationCurveFactory { get; set; }
    }

    public interface IRgbaColorAnimation : IPrimitiveAnimation
    {
        IFloatCurve RCurve { get; set; }
        IFloatCurve GCurve { get; set; }
        IFloatCurve BCurve { get; set; }
        IFloatCurve ACurve { get; set; }

        RgbaColor Evaluate(float frame, RgbaColor defaultValue);
    }

    /// <summary>
    /// Generic form for an animation driven by a single curve, typed by both the curve and the
    /// value it yields.
    /// </summary>
    public interface ISingleCurveAnimation<TCurve, TValue> : IPrimitiveAnimation
        where TCurve : IAnimationCurve
    {
        TCurve Curve { get; set; }
        TValue Evaluate(float frame, TValue defaultValue);
    }

    /// <summary>
    /// Builds a Transform from scale, rotation and translation sub-animations, each of which is an
    /// IPrimitiveAnimation that can be replaced through its setter.
    /// </summary>
    public interface ITransformAnimation : IPrimitiveAnimation
    {
        IVector3Animation Scale { get; set; }
        IRotateAnimation Rotate { get; set; }
        IVector3Animation Translate { get; set; }

        Transform Evaluate(float frame, Transform defaultValue);
    }

    public interface IVector2Animation : IPrimitiveAnimation
    {
        IFloatCurve XCurve { get; set; }
        IFloatCurve YCurve { get; set; }

        Vector2 Evaluate(float frame, Vector2 defaultValue);
    }

    public interface IVector3Animation : IPrimitiveAnimation
    {
        IFloatCurve XCurve { get; set; }
        IFloatCurve YCurve { get; set; }
        IFloatCurve ZCurve { get; set; }

        Vector3 Evaluate(float frame, Vector3 defaultValue);
    }
}
