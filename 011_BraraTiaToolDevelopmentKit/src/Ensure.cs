/*
 * Argument checks that run in every build and throw at once. A false condition gives
 * ArgumentException, and a null gives ArgumentNullException, optionally naming the parameter.
 * StringNotEmpty, ArrayNotEmpty and EnumerableNotEmpty are built from these two.
 */
using System;
using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.ToolDevelopmentKit
{
    public static partial class Ensure
    {
        public static partial class Argument
        {
            public static void True(bool status)
            {
                if (status == false)
                {
                    // Thrown without message or parameter name, so only the stack trace shows
                    // which check failed.
                    throw new ArgumentException();
                }
            }


            public static void NotNull(object argument)
            {
                if (argument == null)
                {
                    throw new ArgumentNullException();
                }
            }


            public static void NotNull(object argument, string paramName)
            {
                if (argument == null)
                {
                    throw new ArgumentNullException(paramName);
                }
            }


            public static void StringNotEmpty(string stringArg)
            {
                // Null is checked first and reports ArgumentNullException. "" then gives
                // ArgumentException, while a whitespace string such as " " passes.
                NotNull(stringArg);
                True(stringArg != string.Empty);
            }


            public static void ArrayNotEmpty(Array argument)
            {
                // Array implements IEnumerable, so emptiness is decided by
                // EnumerableUtility.NotEmpty.
                EnumerableNotEmpty(argument);
            }


            public static void EnumerableNotEmpty(System.Collections.IEnumerable argument)
            {
                True(EnumerableUtility.NotEmpty(argument));
            }
        }
    }
}
