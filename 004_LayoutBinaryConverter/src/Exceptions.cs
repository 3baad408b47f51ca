using System;

/// <summary>
/// Base of the converter's own failures; the program reports any of them and exits with 1.
/// </summary>
public class ConverterException2 : Exception
{
    public ConverterException2() { }
    public ConverterException2(string message) : base(message) { }
    public ConverterException2(string message, Exception innerException) : base(message, innerException) { }
}

public class ConverterException : ConverterException2
{
    public ConverterException(string message) : base(message) { }
}

public class ConversionException : ConverterException2
{
    public ConversionException(string message) : base(message) { }
}

/// <summary>Texture metadata is missing.</summary>
public class IncompleteDataException : ConverterException2
{
}

/// <summary>Texture metadata is present but out of range.</summary>
public class MalformedDataException : ConverterException2
{
}
