using System.Linq;



namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>
    /// Provides the utility creating new <see cref="IAnimationEvaluator"/>
    /// instances.
    /// </summary>
    public static class AnimationEvaluatorFactory
    {
        /// <summary>
        /// Creates the animation evaluator for specified animation group from
        /// specified animation data.
        /// </summary>
        /// <param name="animationGroup">The animation group.</param>
        /// <param name="animationData">
        /// The animation data to be assigned to this animation evaluator.
        /// </param>
        /// <returns>An animation evaluator.</returns>
        public static AnimationEvaluator Create(
                IAnimationGroup animationGroup, AnimationData animationData)
        {
            // The group is checked but not bound. The caller must call Bind before evaluating.
            Ensure.Argument.NotNull(animationGroup);
            Ensure.Argument.NotNull(animationData);
            Ensure.Argument.NotNull(animationData.MemberAnimationDataSet);

            AnimationEvaluator evaluator = new AnimationEvaluator()
                                           {AnimationData = animationData,
                                            BindIndexTable = null};

            return evaluator;
        }
    }
}
