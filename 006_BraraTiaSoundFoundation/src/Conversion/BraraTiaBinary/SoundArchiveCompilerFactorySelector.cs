/*
 * Adds one entry to the base compiler factory selector: a sound set bank factory that needs the
 * sound archive builder passed to the constructor.
 */
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    internal class SoundArchiveCompilerFactorySelector
        : CompilerFactorySelector
    {
        public SoundArchiveCompilerFactorySelector(SoundArchiveBuilder builder)
        {
            ToolDevelopmentKit.Ensure.Argument.NotNull(builder);

            AddProcessor(typeof(SoundSetBank), new SoundSetBankCompilerFactory(builder));
        }
    }
}
