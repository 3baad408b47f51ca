/*
 * Declares an exception that passes its message and inner exception straight to
 * ConverterException2.
 */
using System;

public class LayoutException : ConverterException2
{
    public LayoutException()
    {
    }
    public LayoutException(string message) : base(message)
    {
    }
    public LayoutException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
