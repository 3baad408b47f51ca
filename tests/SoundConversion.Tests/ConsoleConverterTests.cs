/*
 * Checks that a console converter fails on the exit code alone: the subclass runs a shell that
 * ends with status 3 and prints nothing, and the test expects an exception whose message names
 * code 3.
 */
using System;
using BraraTia.SoundFoundation.Conversion;
using Xunit;

namespace SoundConversion.Tests
{
    public class ConsoleConverterTests
    {
        /// <summary>A tool that fails without a word on standard error.</summary>
        private class SilentlyFailingConverter : ConsoleBasedConverter<ConversionContext>
        {
            protected override string GetFileName(ConversionContext context) { return "/bin/sh"; }
            protected override string GetArguments(ConversionContext context) { return "-c \"exit 3\""; }
        }

        [Fact]
        public void ANonzeroExitCodeFailsTheRun()
        {
            var context = new ConversionContext(new ConversionTraits(true));
            // ThrowsAny accepts any exception type, so only the message is pinned down.
            var e = Assert.ThrowsAny<Exception>(() => new SilentlyFailingConverter().Run(context));
            Assert.Contains("exited with code 3", e.Message);
        }
    }
}
