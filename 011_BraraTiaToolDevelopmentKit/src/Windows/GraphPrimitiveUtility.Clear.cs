/*
 * Reduces a primitive animation so that empty curves become null, and an animation with nothing
 * left becomes null itself. SetNullEmptyMember picks a per-type converter by interface test. Each
 * converter pulls out its curves, nulls every curve that is missing or has no keys, and then
 * checks whether any curve survives. If none does, it returns null, which replaces the caller's
 * reference; otherwise it writes the nulled curves back onto the same object and returns it.
 * Transform animations reuse the Vector3 converter for their scale, rotate and translate parts,
 * and become null only when all three come back null.
 */
using System;
using System.Collections.Generic;

using C = BraraTia.ToolDevelopmentKit.Animation.Curve;
using PA = BraraTia.ToolDevelopmentKit.Animation.Primitive;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    internal static class GraphPrimitiveUtilityClear
    {
        /// <summary>
        /// 対象のオブジェクトをnullまたは空の状態にします。
        /// </summary>
        /// <param name="target">操作対象のオブジェクト</param>
        /// <exception cref="NotImplementedException">未定義の<see cref="PrimitiveAnimation"/>を継承したオブジェクトを指定した</exception>
        public static void SetNullEmptyMember(ref PA::IPrimitiveAnimation target)
        {
            // The tests run in this order and the first match wins, so an object that implements
            // several of these interfaces is handled as the earliest one. For example, an object
            // that is both IVector3Animation and IVector2Animation is cleared as a Vector3.
            if (target is PA::IRgbaColorAnimation)
            {
                // The ref parameter lets the converter's result, which may be null, replace the
                // caller's variable.
                target = ConvertRgbaColorNullEmptyMember(target);
            }
            else if (target is PA::IVector3Animation)
            {
                target = ConvertVector3NullEmptyMember(target);
            }
            else if (target is PA::IVector2Animation)
            {
                target = ConvertVector2NullEmptyMember(target);
            }
            else if (target is PA::IFloatAnimation)
            {
                target = ConvertFloatNullEmptyMember(target);
            }
            else if (target is PA::IIntAnimation)
            {
                target = ConvertIntNullEmptyMember(target);
            }
            else if (target is PA::ITransformAnimation)
            {
                target = ConvertTransformNullEmptyMember(target);
            }
            else if (target is PA::IBoolAnimation)
            {
                target = ConvertBoolNullEmptyMember(target);
            }
            else
            {
                // Reached for any other type, and also for a null target, because a null reference
                // matches none of the is tests.
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// 指定した<see cref="PrimitiveAnimation"/>を継続しているオブジェクトをnullまたは空の状態に変換します。
        /// </summary>
        /// <param name="source">操作対象アニメーション</param>
        /// <returns>nullまたは空の状態となった<see cref="PrimitiveAnimation"/>を継続しているオブジェクトを返します。</returns>
        private static PA::IRgbaColorAnimation ConvertRgbaColorNullEmptyMember(PA::IPrimitiveAnimation source)
        {
            // Collected only so IsAllEmptyOrNull can test all four channels at once.
            List<C::ISegmentsFloatCurve> curves = new List<C::ISegmentsFloatCurve>();

            PA::IRgbaColorAnimation animation = source as PA::IRgbaColorAnimation;

            // A curve that is not an ISegmentsFloatCurve becomes null here through as, and from
            // then on is treated the same as a missing curve.
            C::ISegmentsFloatCurve curveR = animation.RCurve as C::ISegmentsFloatCurve;
            C::ISegmentsFloatCurve curveG = animation.GCurve as C::ISegmentsFloatCurve;
            C::ISegmentsFloatCurve curveB = animation.BCurve as C::ISegmentsFloatCurve;
            C::ISegmentsFloatCurve curveA = animation.ACurve as C::ISegmentsFloatCurve;

            // After these calls, each channel is either null or a curve whose first segment has
            // keys.
            ConvertCurveNullEmptyMember(ref curveR);
            ConvertCurveNullEmptyMember(ref curveG);
            ConvertCurveNullEmptyMember(ref curveB);
            ConvertCurveNullEmptyMember(ref curveA);

            curves.Add(curveR);
            curves.Add(curveG);
            curves.Add(curveB);
            curves.Add(curveA);
            
            // Returning null here leaves the animation object itself untouched; only the caller's
            // reference becomes null.
            if (IsAllEmptyOrNull(curves))
            {
                return null;
            }
            else
            {
                // Written back only when some channel survived. For example, R with keys and G, B,
                // A empty keeps R and stores null in G, B and A.
                animation.RCurve = curveR;
                animation.GCurve = curveG;
                animation.BCurve = curveB;
                animation.ACurve = curveA;
                return animation;
            }
        }
        /// <summary>
        /// 指定した<see cref="PrimitiveAnimation"/>を継続しているオブジェクトをnullまたは空の状態に変換します。
        /// </summary>
        /// <param name="source">操作対象アニメーション</param>
        /// <returns>nullまたは空の状態となった<see cref="PrimitiveAnimation"/>を継続しているオブジェクトを返します。</returns>
        private static PA::IVector3Animation ConvertVector3NullEmptyMember(PA::IPrimitiveAnimation source)
        {
            List<C::ISegmentsFloatCurve> curves = new List<C::ISegmentsFloatCurve>();

            // Called both from the dispatcher and from ConvertTransformNullEmptyMember with one
            // part of a transform.
            PA::IVector3Animation animation = source as PA::IVector3Animation;

            C::ISegmentsFloatCurve curveX = animation.XCurve as C::ISegmentsFloatCurve;
            C::ISegmentsFloatCurve curveY = animation.YCurve as C::ISegmentsFloatCurve;
            C::ISegmentsFloatCurve curveZ = animation.ZCurve as C::ISegmentsFloatCurve;

            ConvertCurveNullEmptyMember(ref curveX);
            ConvertCurveNullEmptyMember(ref curveY);
            ConvertCurveNullEmptyMember(ref curveZ);

            curves.Add(curveX);
            curves.Add(curveY);
            curves.Add(curveZ);
            
            // Same rule as the colour case: if all three axes are null, the whole animation
            // becomes null.
            if (IsAllEmptyOrNull(curves))
            {
                return null;
            }
            else
            {
                animation.XCurve = curveX;
                animation.YCurve = curveY;
                animation.ZCurve = curveZ;
                return animation;
            }
        }
        /// <summary>
        /// 指定した<see cref="PrimitiveAnimation"/>を継続しているオブジェクトをnullまたは空の状態に変換します。
        /// </summary>
        /// <param name="source">操作対象アニメーション</param>
        /// <returns>nullまたは空の状態となった<see cref="PrimitiveAnimation"/>を継続しているオブジェクトを返します。</returns>
        private static PA::IVector2Animation ConvertVector2NullEmptyMember(PA::IPrimitiveAnimation source)
        {
            List<C::ISegmentsFloatCurve> curves = new List<C::ISegmentsFloatCurve>();

            // Same steps as the Vector3 case, with only the X and Y axes.
            PA::IVector2Animation animation = source as PA::IVector2Animation;

            C::ISegmentsFloatCurve curveX = animation.XCurve as C::ISegmentsFloatCurve;
            C::ISegmentsFloatCurve curveY = animation.YCurve as C::ISegmentsFloatCurve;

            ConvertCurveNullEmptyMember(ref curveX);
            ConvertCurveNullEmptyMember(ref curveY);

            curves.Add(curveX);
            curves.Add(curveY);
            
            if (IsAllEmptyOrNull(curves))
            {
                return null;
            }
            else
            {
                animation.XCurve = curveX;
                animation.YCurve = curveY;
                return animation;
            }
        }
        /// <summary>
        /// 指定した<see cref="PrimitiveAnimation"/>を継続しているオブジェクトをnullまたは空の状態に変換します。
        /// </summary>
        /// <param name="source">操作対象アニメーション</param>
        /// <returns>nullまたは空の状態となった<see cref="PrimitiveAnimation"/>を継続しているオブジェクトを返します。</returns>
        private static PA::IFloatAnimation ConvertFloatNullEmptyMember(PA::IPrimitiveAnimation source)
        {
            List<C::ISegmentsFloatCurve> curves = new List<C::ISegmentsFloatCurve>();

            // With a single curve, the animation becomes null exactly when that curve is missing
            // or empty.
            PA::IFloatAnimation animation = source as PA::IFloatAnimation;

            C::ISegmentsFloatCurve curve = animation.Curve as C::ISegmentsFloatCurve;

            ConvertCurveNullEmptyMember(ref curve);

            curves.Add(curve);

            if (IsAllEmptyOrNull(curves))
            {
                return null;
            }
            else
            {
                animation.Curve = curve;
                return animation;
            }
        }
        /// <summary>
        /// 指定した<see cref="PrimitiveAnimation"/>を継続しているオブジェクトをnullまたは空の状態に変換します。
        /// </summary>
        /// <param name="source">操作対象アニメーション</param>
        /// <returns>nullまたは空の状態となった<see cref="PrimitiveAnimation"/>を継続しているオブジェクトを返します。</returns>
        private static PA::IIntAnimation ConvertIntNullEmptyMember(PA::IPrimitiveAnimation source)
        {
            List<C::ISegmentsFloatCurve> curves = new List<C::ISegmentsFloatCurve>();

            PA::IIntAnimation animation = source as PA::IIntAnimation;

            // The integer animation's curve is handled as an ISegmentsFloatCurve, the same type
            // the float case uses.
            C::ISegmentsFloatCurve curve = animation.Curve as C::ISegmentsFloatCurve;

            ConvertCurveNullEmptyMember(ref curve);

            curves.Add(curve);

            if (IsAllEmptyOrNull(curves))
            {
                return null;
            }
            else
            {
                animation.Curve = curve;
                return animation;
            }
        }
        /// <summary>
        /// 指定した<see cref="PrimitiveAnimation"/>を継続しているオブジェクトをnullまたは空の状態に変換します。
        /// </summary>
        /// <param name="source">操作対象アニメーション</param>
        /// <returns>nullまたは空の状態となった<see cref="PrimitiveAnimation"/>を継続しているオブジェクトを返します。</returns>
        private static PA::IBoolAnimation ConvertBoolNullEmptyMember(PA::IPrimitiveAnimation source)
        {
            // Boolean curves use IBoolCurve and their own overloads, where emptiness is judged by
            // Keys rather than by segments.
            List<C::IBoolCurve> curves = new List<C::IBoolCurve>();

            PA::IBoolAnimation animation = source as PA::IBoolAnimation;

            C::IBoolCurve curve = animation.Curve as C::IBoolCurve;

            ConvertCurveNullEmptyMember(ref curve);

            curves.Add(curve);

            if (IsAllEmptyOrNull(curves))
            {
                return null;
            }
            else
            {
                animation.Curve = curve;
                return animation;
            }
        }
        /// <summary>
        /// 指定した<see cref="PrimitiveAnimation"/>を継続しているオブジェクトをnullまたは空の状態に変換します。
        /// </summary>
        /// <param name="source">操作対象アニメーション</param>
        /// <returns>nullまたは空の状態となった<see cref="PrimitiveAnimation"/>を継続しているオブジェクトを返します。</returns>
        private static PA::IPrimitiveAnimation ConvertTransformNullEmptyMember(PA::IPrimitiveAnimation source)
        {
            PA::ITransformAnimation animation = source as PA::ITransformAnimation;

            PA::IVector3Animation vector3X = animation.Scale;
            PA::IVector3Animation vector3Y = animation.Rotate;
            PA::IVector3Animation vector3Z = animation.Translate;

            // Each part is replaced with the Vector3 result, so an empty part becomes null on the
            // transform even when this method later returns non-null.
            animation.Scale = ConvertVector3NullEmptyMember(vector3X);
            // The Vector3 converter returns either null or the same object it was given, so
            // casting back to IRotateAnimation keeps the original rotate instance.
            animation.Rotate = (PA::IRotateAnimation)ConvertVector3NullEmptyMember(vector3Y);
            animation.Translate = ConvertVector3NullEmptyMember(vector3Z);

            // Unlike the other converters, the parts have already been assigned at this point, so
            // the transform is changed even when null is returned. For example, if all three parts
            // are empty, Scale, Rotate and Translate are set to null and the result is null.
            if (animation.Scale == null && animation.Rotate == null && animation.Translate == null)
            {
                return null;
            }
            else
            {
                return source;
            }
        }


        /// <summary>
        /// Only tests for null, so it relies on ConvertCurveNullEmptyMember having already turned
        /// empty curves into null. An empty list counts as all empty.
        /// </summary>
        private static bool IsAllEmptyOrNull(List<C::IBoolCurve> curves)
        {
            foreach (var curve in curves)
            {
                if (curve != null)
                {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Same null-only check for segment curves.
        /// </summary>
        private static bool IsAllEmptyOrNull(List<C::ISegmentsFloatCurve> curves)
        {
            foreach (var curve in curves)
            {
                if (curve != null)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Nulls the caller's variable when the curve counts as empty, so empty and missing curves
        /// look the same afterwards.
        /// </summary>
        private static void ConvertCurveNullEmptyMember(ref C::ISegmentsFloatCurve curve)
        {
            if (IsEmptyOrNull(curve))
            {
                curve = null;
            }
        }
        private static void ConvertCurveNullEmptyMember(ref C::IBoolCurve curve)
        {
            if (IsEmptyOrNull(curve))
            {
                curve = null;
            }
        }

        /// <summary>
        /// A boolean curve is empty when it is null or has no keys.
        /// </summary>
        private static bool IsEmptyOrNull(C::IBoolCurve curve)
        {
            if (curve == null)
            {
                return true;
            }
            else if (curve.Keys.Count == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Only the first segment's keys are checked. A curve with no segments, or whose first
        /// segment has zero keys, counts as empty, and later segments are not looked at.
        /// </summary>
        private static bool IsEmptyOrNull(C::ISegmentsFloatCurve curve)
        {
            if (curve == null)
            {
                return true;
            }
            else if (curve.Segments.Count == 0)
            {
                return true;
            }
            else if (curve.Segments[0].Keys.Count == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
