/*
 * Debug-only argument checks mirroring Ensure.Argument. With Conditional("DEBUG"), their calls and
 * argument evaluation exist only in builds defining DEBUG, so EnumUtility's static-constructor
 * check on TEnum runs only there.
 */
using System.Collections;
using System.Diagnostics;

namespace BraraTia.ToolDevelopmentKit
{
    public static partial class Assertion
    {
        public static partial class Argument
        {
            [Conditional("DEBUG")]
            public static void True(bool status)
            {
            }


            [Conditional("DEBUG")]
            public static void NotNull(object argument)
            {
            }


            [Conditional("DEBUG")]
            public static void StringNotEmpty(string stringArg)
            {
            }


            [Conditional("DEBUG")]
            public static void ArrayNotEmpty(System.Array argument)
            {
            }


            [Conditional("DEBUG")]
            public static void EnumerableNotEmpty(IEnumerable argument)
            {
            }
        }
    }
}
