/*
 * Registers, for each component type, the factory that sets up that component's output files.
 * Every factory except the group factory is built over the file manager given to the constructor,
 * which is checked for null first.
 */
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    internal class OutputItemFactorySelector
        : ComponentProcessorSelector
    {
        public OutputItemFactorySelector(FileManager fileManager)
        {
            Ensure.Argument.NotNull(fileManager);

            AddProcessor(typeof(StreamSound)        , new StreamSoundOutputFactory(fileManager));
            AddProcessor(typeof(WaveSoundSet)       , new WaveSoundOutputFactory(fileManager));
            // WaveSound and VelocityRegion share the generic wave output factory. Its RunInternal
            // accepts only these two component types.
            AddProcessor(typeof(WaveSound)          , new WaveOutputFactory<ComponentContext, WaveSound>(fileManager));
            AddProcessor(typeof(SequenceSound)      , new SequenceSoundOutputFactory(fileManager));
            AddProcessor(typeof(WaveArchive)        , new WaveArchiveOutputFactory(fileManager));
            AddProcessor(typeof(SoundSetBank)       , new SoundSetBankOutputFactory(fileManager));
            // The one factory here created without the file manager.
            AddProcessor(typeof(Group)              , new GroupOutputFactory());
            AddProcessor(typeof(VelocityRegion)     , new WaveOutputFactory<ComponentContext, VelocityRegion>(fileManager));

        }
    }
}
