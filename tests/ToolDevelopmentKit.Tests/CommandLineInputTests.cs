/*
 * Checks two command-line paths: an integer option value too large for int makes CreateParseObject
 * return null, and an @-prefixed parameter file expands into its tokens with no carriage returns
 * left on them.
 */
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

    [Fact]
    public void ParameterFileWithWindowsLineEndsSplitsCleanly()
    {
        var path = Path.GetTempFileName();
        File.WriteAllText(path, "-a in.wav\r\n-b\r\n");
        try
        {
            Assert.Equal(new[] { "-a", "in.wav", "-b" }, CommandLineUtil.ExpandParameterFiles(new[] { "@" + path }));
        }
        finally
        {
            File.Delete(path);
        }
    }
}
