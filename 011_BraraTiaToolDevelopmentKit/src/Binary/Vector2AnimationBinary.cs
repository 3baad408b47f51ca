/*
 * Binary-side form of a two-component animation, coupled to Vector2Animation through its
 * attribute, holding the X and Y curves. Set copies both curve fields from another
 * Vector2AnimationBinary and then calls the base Set to copy the inherited state.
 */
using BraraTia.ToolDevelopmentKit.Animation.Curve;
using BraraTia.ToolDevelopmentKit.Animation.Primitive;
using BraraTia.ToolDevelopmentKit.Conversion;
using BraraTia.ToolDevelopmentKit.ObjectBinarization;

namespace BraraTia.ToolDevelopmentKit.Binary
{
    [BinaryName("Vector2Animation")]
    [CoupledType(typeof(Vector2Animation))]
    public class Vector2AnimationBinary : PrimitiveAnimationBinary
    {
        private FloatCurve xCurve;
        private FloatCurve yCurve;

        public Vector2AnimationBinary()
        {
            XCurve = null;
            YCurve = null;
        }

        #region Property

        public FloatCurve XCurve
        {
            get { return xCurve; }
            set { xCurve = value; }
        }

        public FloatCurve YCurve
        {
            get { return yCurve; }
            set { yCurve = value; }
        }

        #endregion

        public override void Set(object source)
        {
            // The as-cast turns a source of any other type into null, which the typed overload's
            // null check rejects.
            Set(source as Vector2AnimationBinary);
        }

        protected void Set(Vector2AnimationBinary source)
        {
            Ensure.Argument.NotNull(source);

            XCurve = source.XCurve;
            YCurve = source.YCurve;

            // Runs after the curves are copied so the base class copies its own part of the same
            // source.
            base.Set(source);
        }
    }
}
