/*
 * Extension methods for IAnimator: one copies a single frame controller's settings into each of
 * the animator's frame controllers, and the other reports whether any curve parameter has an
 * animation assigned.
 */
using System.Linq;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    public static class AnimatorUtility
    {
        public static void SetupAnimationFrameControllers(this IAnimator target, IAnimationFrameController settingFrameController)
        {
            foreach (var c in target.AnimationFrameControllers)
            {
                c.Set(settingFrameController);
            }

            // Called with a step of zero only after every controller has received the new
            // settings.
            target.UpdateAll(0.0f);
        }

        public static bool HasAnimationCurve(this IAnimator animator)
        {
            // Parameters that are not ICurveParameter count as having no curve. An empty parameter
            // list gives false.
            return animator.Parameters.Any(parameter =>
            {
                if (parameter is ICurveParameter)
                {
                    return (parameter as ICurveParameter).Animation != null;
                }
                return false;
            });
        }
    }
}
