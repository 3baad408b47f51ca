/*
 * Makes a ready-to-edit primitive animation for a requested animation interface type, with a fresh
 * empty curve attached to every channel. Build compares the type against seven interfaces and
 * dispatches to a private creator. Each creator sets its curves through object initializers or
 * assignments, and the transform creator reuses the vector and rotation creators for its parts.
 * Float channels get a SegmentsFloatCurve and the boolean channel gets a BoolCurve.
 */
using System;
using BraraTia.ToolDevelopmentKit.Animation.Curve;
using BraraTia.ToolDevelopmentKit.Animation.Primitive;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    public static class GraphPrimitiveBuilder
    {
        /// <summary>
        /// Matching is by exact Type equality against the interface types, so a concrete class such
        /// as typeof(FloatAnimation), or any unlisted interface, returns null rather than throwing.
        /// </summary>
        public static IPrimitiveAnimation Build(Type type)
        {
            if (type == typeof(IRgbaColorAnimation)) return CreateRgbaColor();
            if (type == typeof(ITransformAnimation)) return CreateTransform();
            if (type == typeof(IFloatAnimation)) return CreateFloat();
            if (type == typeof(IIntAnimation)) return CreateInt();
            if (type == typeof(IVector3Animation)) return CreateVector3();
            if (type == typeof(IVector2Animation)) return CreateVector2();
            if (type == typeof(IBoolAnimation)) return CreateBool();
            return null;
        }

        private static IPrimitiveAnimation CreateBool()
        {
            return new BoolAnimation
            {
                Curve = CreateBoolCurve()
            };
        }

        private static IPrimitiveAnimation CreateVector2()
        {
            return new Vector2Animation
            {
                XCurve = CreateFloatCurve(),
                YCurve = CreateFloatCurve()
            };
        }

        private static IPrimitiveAnimation CreateTransform()
        {
            // Scale and Translate each get a separate Vector3Animation with its own three curves,
            // so editing one does not change the other.
            return new TransformAnimation
            {
                Scale = CreateVector3(),
                Rotate = CreateRotate(),
                Translate = CreateVector3()
            };
        }

        private static IPrimitiveAnimation CreateFloat()
        {
            return new FloatAnimation
            {
                Curve = CreateFloatCurve()
            };
        }

        private static IPrimitiveAnimation CreateInt()
        {
            // IntAnimation also samples a float curve; its Evaluate casts the sample to int.
            return new IntAnimation
            {
                Curve = CreateFloatCurve()
            };
        }

        private static IPrimitiveAnimation CreateRgbaColor()
        {
            return new RgbaColorAnimation
            {
                RCurve = CreateFloatCurve(),
                GCurve = CreateFloatCurve(),
                BCurve = CreateFloatCurve(),
                ACurve = CreateFloatCurve()
            };
        }

        private static IBoolCurve CreateBoolCurve()
        {
            return new BoolCurve();
        }

        private static Animation.Primitive.IVector3Animation CreateVector3()
        {
            Animation.Primitive.IVector3Animation animation = new Vector3Animation();
            animation.XCurve = CreateFloatCurve();
            animation.YCurve = CreateFloatCurve();
            animation.ZCurve = CreateFloatCurve();
            return animation;
        }

        private static Animation.Primitive.IRotateAnimation CreateRotate()
        {
            // Rotation uses Euler angles, one curve per axis, assigned through the
            // IRotateAnimation X, Y and Z curve properties.
            Animation.Primitive.IRotateAnimation animation = new EulerAngleRotateAnimation();
            animation.XCurve = CreateFloatCurve();
            animation.YCurve = CreateFloatCurve();
            animation.ZCurve = CreateFloatCurve();
            return animation;
        }

        private static IFloatCurve CreateFloatCurve()
        {
            // Each call returns a new curve, so no two channels share one instance.
            return new SegmentsFloatCurve();
        }
    }
}
