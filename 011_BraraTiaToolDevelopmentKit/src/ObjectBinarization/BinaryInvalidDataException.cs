/*
 * Exception type with no members of its own; its three constructors pass an optional message and
 * inner exception straight to the base Exception.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    public class BinaryInvalidDataException : Exception
    {
        public BinaryInvalidDataException()
        {
        }

        public BinaryInvalidDataException(string message)
            : base(message)
        {
        }

        public BinaryInvalidDataException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
