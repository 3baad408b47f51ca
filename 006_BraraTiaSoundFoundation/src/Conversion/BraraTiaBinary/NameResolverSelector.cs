/*
 * Registers a name resolver for each of six component types. Every resolver is built over the one
 * component dictionary passed to the constructor.
 */
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    internal class NameResolverSelector
        : ComponentProcessorSelector
    {
        public NameResolverSelector(ComponentDictionary componentDictionary)
        {
            // The dictionary is checked before any resolver is created, so a null argument fails
            // before anything is registered.
            Ensure.Argument.NotNull(componentDictionary);

            // Stream sounds and wave sounds share the generic sound resolver class. Sequence
            // sounds, sound set banks, wave sound sets and groups have dedicated resolvers.
            AddProcessor(typeof(StreamSound)        , new SoundNameResolver<StreamSound>(componentDictionary));
            AddProcessor(typeof(WaveSound)          , new SoundNameResolver<WaveSound>(componentDictionary));
            AddProcessor(typeof(SequenceSound)      , new SequenceSoundNameResolver(componentDictionary));
            AddProcessor(typeof(SoundSetBank)       , new SoundSetBankNameResolver(componentDictionary));
            AddProcessor(typeof(WaveSoundSet)       , new WaveSoundSetNameResolver(componentDictionary));
            AddProcessor(typeof(Group)              , new GroupNameResolver(componentDictionary));
        }
    }
}
