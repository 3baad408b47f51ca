/*
 * Checks that ConvertList yields a real int[] when the target type is an array, and that
 * ExceptionLogLocation for an exception that was not thrown prints just its type name.
 */
using System;
using System.Collections.Generic;
using BraraTia.ToolDevelopmentKit.Conversion;
using BraraTia.ToolDevelopmentKit.Logs;
using Xunit;

public class ConversionAndLogTests
{
    [Fact]
    public void ListConvertedToArrayTypeIsAnArray()
    {
        var result = DefaultConverters.ConvertList(new List<int> { 1, 2 }, typeof(int[]), new Converter());
        Assert.Equal(new[] { 1, 2 }, Assert.IsType<int[]>(result));
    }

    [Fact]
    public void UnthrownExceptionLocationPrintsItsType()
    {
        Assert.Equal("InvalidOperationException", new ExceptionLogLocation(new InvalidOperationException("x")).ToString());
    }
}
