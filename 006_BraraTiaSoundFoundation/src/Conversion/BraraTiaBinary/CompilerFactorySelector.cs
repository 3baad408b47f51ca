/*
 * Maps each component type to the factory that creates its compiler. Stream sounds, wave sound
 * sets, sequence sounds and wave archives each get their own factory. WaveSound and VelocityRegion
 * share the generic wave compiler factory, one instance for each type.
 */
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    internal class CompilerFactorySelector
        : ComponentProcessorSelector
    {
        public CompilerFactorySelector()
        {
            AddProcessor(typeof(StreamSound)     , new StreamSoundCompilerFactory());
            AddProcessor(typeof(WaveSoundSet)    , new WaveSoundCompilerFactory());
            AddProcessor(typeof(WaveSound)       , new WaveCompilerFactory<WaveSound>());
            AddProcessor(typeof(SequenceSound)   , new SequenceSoundCompilerFactory());
            AddProcessor(typeof(WaveArchive)     , new WaveArchiveCompilerFactory());
            AddProcessor(typeof(VelocityRegion)  , new WaveCompilerFactory<VelocityRegion>());
        }
    }
}
