namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>
    /// Defines utility methods for blending.
    /// </summary>
    public static class AnimationBlendUtility
    {
        /// <summary>
        /// The tolerance of blend weight.
        /// </summary>
        public const float BlendWeightTolelance = 0.001f;

        /// <summary>
        /// Determines whether the specified blend weight is approximately
        /// 0 considering <see cref="BlendWeightTolelance"/>.
        /// </summary>
        /// <param name="weight">The blend weight.</param>
        /// <returns><c>True</c> if the specified blend weight is approximately
        /// 0; <c>False</c> otherwise.</returns>
        public static bool IsBlendWeightNearlyEqualZero(float weight)
        {
            return NearlyEqual(weight, 0.0f);
        }

        /// <summary>
        /// Determines whether the specified blend weight is approximately
        /// 1 considering <see cref="BlendWeightTolelance"/>.
        /// </summary>
        /// <param name="weight">The blend weight.</param>
        /// <returns><c>True</c> if the specified blend weight is approximately
        /// 1; <c>False</c> otherwise.</returns>
        public static bool IsBlendWeightNearlyEqualOne(float weight)
        {
            return NearlyEqual(weight, 1.0f);
        }

        static bool NearlyEqual(float value0, float value1)
        {
            // Tolerance is 0.001, so a weight of 0.9995 counts as 1 and 0.0008 counts as 0.
            return FloatUtility.NearlyEqual(value0, value1, BlendWeightTolelance);
        }
    }
}
