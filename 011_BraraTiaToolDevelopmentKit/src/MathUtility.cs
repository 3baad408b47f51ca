/*
 * Converts angles between degrees and radians by scaling with π/180 in float precision, so 180
 * degrees gives π.
 */
using System;

namespace BraraTia.ToolDevelopmentKit
{
    public static class MathUtility
    {
        public static float ConvertDegreeToRadians(float degree)
        {
            return degree * (float)Math.PI / 180f;
        }

        public static float ConvertRadianToDegrees(float radian)
        {
            return radian * 180f / (float)Math.PI;
        }
    }
}
