/*
 * A Vector3 animation used as a rotation whose overrides all forward to Vector3Animation, so it
 * copies and evaluates exactly like its base; its own runtime type still matters because Equals
 * requires identical types.
 */
using BraraTia.ToolDevelopmentKit.Animation.Curve;

namespace BraraTia.ToolDevelopmentKit.Animation.Primitive
{
    /// <summary>
    /// EulerAngleRotateAnimation
    /// </summary>
    public class EulerAngleRotateAnimation : Vector3Animation, IRotateAnimation
    {
        public EulerAngleRotateAnimation()
        {
        }

        public EulerAngleRotateAnimation(EulerAngleRotateAnimation animation)
        {
            // The base constructor runs first and leaves all curves unset, then Set copies the
            // source's three curves as clones.
            Set(animation);
        }

        /// <summary>
        /// EulerAngleRotateAnimation のインスタンスを複製する
        /// </summary>
        public override object Clone()
        {
            return new EulerAngleRotateAnimation(this);
        }

        /// <summary>
        /// キーフレーム情報を元にアニメーションをコピーする
        /// </summary>
        public override void Set(object source)
        {
            base.Set(source);
        }

        /// <summary>
        /// キーフレーム情報を元にアニメーションをコピーする
        /// </summary>
        public override void Set(IPrimitiveAnimation animation)
        {
            base.Set(animation);
        }

        /// <summary>
        /// 指定フレーム数でのアニメーションを評価する
        /// </summary>
        new public Vector3 Evaluate(float frame, Vector3 defaultValue)
        {
            // This hides rather than overrides the base method, so a call through a
            // Vector3Animation reference reaches the base version; both give the same result.
            return base.Evaluate(frame, defaultValue);
        }
    }
}
