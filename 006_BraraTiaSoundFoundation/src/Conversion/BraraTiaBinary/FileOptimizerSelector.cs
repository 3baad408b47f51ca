/*
 * Registers file optimizers for two component types, wave archives and groups, each with its own
 * optimizer.
 */
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    internal class FileOptimizerSelector
        : ComponentProcessorSelector
    {
        public FileOptimizerSelector()
        {
            AddProcessor(typeof(WaveArchive), new WaveArchiveFileOptimizer());
            AddProcessor(typeof(Group), new GroupFileOptimizer());
        }
    }
}
