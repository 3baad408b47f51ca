using System.IO;
using BraraTia.ToolDevelopmentKit.CommandLine;
using Xunit;

public class CommandLineInputTests
{
    public class Options
    {
        public int Count { get; set; }
    }

    [Fact]
    public void TooLargeIntegerIsRefused()
    {
        Assert.Null(CommandLineParser<Options>.CreateParseObject(new[] { "--count=99999999999" }, false));
    }
}
