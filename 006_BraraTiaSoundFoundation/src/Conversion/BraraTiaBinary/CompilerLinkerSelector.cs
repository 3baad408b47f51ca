/*
 * Registers a compiler linker for four component types: sequence sounds, wave sound sets, wave
 * archives and sound set banks. Each type gets its own linker class.
 */
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    internal class CompilerLinkerSelector
        : ComponentProcessorSelector
    {
        public CompilerLinkerSelector()
        {
            AddProcessor(typeof(SequenceSound)     , new SequenceSoundCompilerLinker());
            AddProcessor(typeof(WaveSoundSet)      , new WaveSoundSetCompilerLinker());
            AddProcessor(typeof(WaveArchive)       , new WaveArchiveCompilerLinker());
            AddProcessor(typeof(SoundSetBank)      , new SoundSetBankCompilerLinker());
        }
    }
}
