/*
 * Float helpers for the graph code: comparisons within a fixed tolerance of 1e-6, and in-place
 * swaps of two ints or two floats.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.Windows
{
  internal static class GraphMath
  {
    #region Constants

    public const float Epsilon = 1e-6f;

    #endregion
    #region Static Methods

    public static bool NearlyEqualZero(float v)
    {
      return NearlyEqual(v, 0.0f, Epsilon);
    }

    public static bool NearlyEqual(float v0, float v1)
    {
      return NearlyEqual(v0, v1, Epsilon);
    }

    public static bool NearlyEqual(float v0, float v1, float epsilon)
    {
      // The bound is inclusive, so a difference equal to epsilon still counts as equal; a NaN on
      // either side always compares unequal.
      return Math.Abs(v0 - v1) <= epsilon;
    }

    public static void Swap(ref int lhs, ref int rhs)
    {
      int tmp = lhs;
      lhs = rhs;
      rhs = tmp;
    }

    public static void Swap(ref float lhs, ref float rhs)
    {
      float tmp = lhs;
      lhs = rhs;
      rhs = tmp;
    }

    #endregion
  }
}
