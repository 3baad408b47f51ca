using System;

namespace BraraTia.ToolDevelopmentKit
{
    public static class FloatUtility
    {
        /// <summary>
        /// Tolerance used when NearlyEqual is called without one.
        /// </summary>
        public const float DefaultTolerance = 1e-6f;

        public static bool NearlyEqual(float lhs, float rhs, float tolerance = DefaultTolerance)
        {
            return Math.Abs(lhs - rhs) <= tolerance;
        }

        public static float Clamp(float value, float min, float max)
        {
            // An inverted range throws InvalidOperationException, as IntUtility.Clamp does.
            Ensure.Operation.True(min <= max);
            return value < min ? min : (value > max ? max : value);
        }

        public static int Floor(float value)
        {
            return (int)Math.Floor(value);
        }

        /// <summary>
        /// Values within the default tolerance of zero become exactly zero.
        /// </summary>
        public static float RoundToZero(float value)
        {
            return NearlyEqual(value, 0f) ? 0f : value;
        }
    }
}
