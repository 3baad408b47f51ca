/*
 * State checks that throw whenever their condition fails, in every build, unlike the debug-only
 * Assertion.Operation. A false condition throws InvalidOperationException. DividerNotZero throws
 * DivideByZeroException for a divider that FloatUtility.NearlyEqual treats as equal to 0.
 */
using System;
using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.ToolDevelopmentKit
{
    public static partial class Ensure
    {
        public static partial class Operation
        {
            public static void True(bool status)
            {
                // Passes an empty message, so the exception's Message is empty.
                True(status, string.Empty);
            }


            public static void True(bool status, string debugMessage)
            {
                if (status == false)
                {
                    throw new InvalidOperationException(debugMessage);
                }
            }


            public static void ObjectNull(object referenceObject)
            {
                True(referenceObject == null);
            }


            public static void ObjectNotNull(object referenceObject)
            {
                True(referenceObject != null);
            }


            public static void DividerNotZero(float divider)
            {
                // A divider within NearlyEqual's tolerance of zero is rejected, not just exactly
                // 0.
                if (FloatUtility.NearlyEqual(divider, 0))
                {
                    throw new DivideByZeroException();
                }
            }
        }
    }
}
