/*
 * Fills in missing parts of a primitive animation with new empty objects, roughly the reverse of
 * the clearing in GraphPrimitiveUtilityClear. FillNullMember picks a per-type filler by interface
 * test. Each filler assigns a new empty curve only where the current one is null and leaves
 * existing curves untouched. Transform animations first get new part animations where they are
 * missing, and then every part's axes are filled through the Vector3 filler.
 */
using C = BraraTia.ToolDevelopmentKit.Animation.Curve;
using PA = BraraTia.ToolDevelopmentKit.Animation.Primitive;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    internal static class GraphPrimitiveUtilityFill
    {
        /// <summary>
        /// 指定した<see cref="PrimitiveAnimation"/>継承クラスのnullである要素を補完します。
        /// </summary>
        /// <param name="target">補完対象のオブジェクト</param>
        public static void FillNullMember(PA::IPrimitiveAnimation target)
        {
            // The first match wins, so a type implementing several interfaces is filled as the
            // earliest one. Unlike SetNullEmptyMember there is no final else, so a null target or
            // an unlisted type is left as it is without an exception.
            if (target is PA::IRgbaColorAnimation)
            {
                FillRgbaColorNullMember(target);
            }
            else if (target is PA::IVector3Animation)
            {
                FillVector3NullMember(target);
            }
            else if (target is PA::IVector2Animation)
            {
                FillVector2NullMember(target);
            }
            else if (target is PA::IFloatAnimation)
            {
                FillFloatNullMember(target);
            }
            else if (target is PA::IIntAnimation)
            {
                FillIntNullMember(target);
            }
            else if (target is PA::IBoolAnimation)
            {
                FillBoolNullMember(target);
            }
            else if (target is PA::ITransformAnimation)
            {
                FillTransformNullMember(target);
            }
        }

        /// <summary>
        /// 指定した<see cref="PrimitiveAnimation"/>を継続しているオブジェクトのnullである部位を補完します。
        /// </summary>
        /// <param name="source">操作対象アニメーション</param>
        private static void FillBoolNullMember(PA::IPrimitiveAnimation source)
        {
            PA::IBoolAnimation animation = source as PA::IBoolAnimation;
            // Only a null curve is replaced; a curve with no keys is kept as it is.
            if (animation.Curve == null)
            {
                animation.Curve = new C::BoolCurve();
            }
        }
        /// <summary>
        /// 指定した<see cref="PrimitiveAnimation"/>を継続しているオブジェクトのnullである部位を補完します。
        /// </summary>
        /// <param name="source">操作対象アニメーション</param>
        private static void FillIntNullMember(PA::IPrimitiveAnimation source)
        {
            PA::IIntAnimation animation = source as PA::IIntAnimation;
            if (animation.Curve == null)
            {
                // Integer animations get a SegmentsFloatCurve, the same curve type used for
                // floats.
                animation.Curve = new C::SegmentsFloatCurve();
            }
        }
        /// <summary>
        /// 指定した<see cref="PrimitiveAnimation"/>を継続しているオブジェクトのnullである部位を補完します。
        /// </summary>
        /// <param name="source">操作対象アニメーション</param>
        private static void FillFloatNullMember(PA::IPrimitiveAnimation source)
        {
            PA::IFloatAnimation animation = source as PA::IFloatAnimation;
            if (animation.Curve == null)
            {
                animation.Curve = new C::SegmentsFloatCurve();
            }
        }
        /// <summary>
        /// 指定した<see cref="PrimitiveAnimation"/>を継続しているオブジェクトのnullである部位を補完します。
        /// </summary>
        /// <param name="source">操作対象アニメーション</param>
        private static void FillVector2NullMember(PA::IPrimitiveAnimation source)
        {
            PA::IVector2Animation animation = source as PA::IVector2Animation;
            // Each axis is checked on its own. For example, X present and Y null leaves X as it is
            // and adds a new Y curve.
            if (animation.XCurve == null)
            {
                animation.XCurve = new C::SegmentsFloatCurve();
            }
            if (animation.YCurve == null)
            {
                animation.YCurve = new C::SegmentsFloatCurve();
            }
        }
        /// <summary>
        /// 指定した<see cref="PrimitiveAnimation"/>を継続しているオブジェクトのnullである部位を補完します。
        /// </summary>
        /// <param name="source">操作対象アニメーション</param>
        private static void FillVector3NullMember(PA::IPrimitiveAnimation source)
        {
            PA::IVector3Animation animation = source as PA::IVector3Animation;
            // Same rule as the Vector2 case, with a third Z axis.
            if (animation.XCurve == null)
            {
                animation.XCurve = new C::SegmentsFloatCurve();
            }
            if (animation.YCurve == null)
            {
                animation.YCurve = new C::SegmentsFloatCurve();
            }
            if (animation.ZCurve == null)
            {
                animation.ZCurve = new C::SegmentsFloatCurve();
            }
        }
        /// <summary>
        /// 指定した<see cref="PrimitiveAnimation"/>を継続しているオブジェクトのnullである部位を補完します。
        /// </summary>
        /// <param name="source">操作対象アニメーション</param>
        private static void FillRgbaColorNullMember(PA::IPrimitiveAnimation source)
        {
            PA::IRgbaColorAnimation animation = source as PA::IRgbaColorAnimation;
            // Channels are filled one by one, so a colour with only A set gains new R, G and B
            // curves.
            if (animation.RCurve == null)
            {
                animation.RCurve = new C::SegmentsFloatCurve();
            }
            if (animation.GCurve == null)
            {
                animation.GCurve = new C::SegmentsFloatCurve();
            }
            if (animation.BCurve == null)
            {
                animation.BCurve = new C::SegmentsFloatCurve();
            }
            if (animation.ACurve == null)
            {
                animation.ACurve = new C::SegmentsFloatCurve();
            }
        }
        /// <summary>
        /// 指定した<see cref="PrimitiveAnimation"/>を継続しているオブジェクトのnullである部位を補完します。
        /// </summary>
        /// <param name="source">操作対象アニメーション</param>
        private static void FillTransformNullMember(PA::IPrimitiveAnimation source)
        {
            PA::ITransformAnimation animation = source as PA::ITransformAnimation;

            // The parts must exist before the calls below, because FillVector3NullMember reads
            // their curves directly.
            if (animation.Scale == null)
            {
                animation.Scale = new PA::Vector3Animation();
            }
            if (animation.Rotate == null)
            {
                // A missing rotate part is created as an Euler angle rotation rather than a plain
                // Vector3Animation.
                animation.Rotate = new PA::EulerAngleRotateAnimation();
            }
            if (animation.Translate == null)
            {
                animation.Translate = new PA::Vector3Animation();
            }

            // Runs on every part, new or existing. After this, a transform whose Rotate was null
            // holds an Euler rotation with new X, Y and Z curves.
            FillVector3NullMember(animation.Scale);
            FillVector3NullMember(animation.Rotate);
            FillVector3NullMember(animation.Translate);
        }
    }
}
