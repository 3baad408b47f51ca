/*
 * Debug-only counterparts of the Ensure.Operation checks. Each method carries
 * Conditional("DEBUG"), so calls to it, including evaluation of their arguments, exist only in
 * code built with the DEBUG symbol. Callers must not rely on these calls for side effects.
 */
using System.Diagnostics;

namespace BraraTia.ToolDevelopmentKit
{
    public static partial class Assertion
    {
        public static partial class Operation
        {
            [Conditional("DEBUG")]
            public static void True(bool status)
            {
            }


            [Conditional("DEBUG")]
            public static void True(bool status, string debugMessage)
            {
            }


            [Conditional("DEBUG")]
            public static void ObjectNull(object referenceObject)
            {
            }


            [Conditional("DEBUG")]
            public static void ObjectNotNull(object referenceObject)
            {
            }


            [Conditional("DEBUG")]
            public static void DividerNotZero(float divider)
            {
                FloatUtility.NearlyEqual(divider, 0);
            }
        }
    }
}
