/*
 * Registers the same NameValidator class for each of nine component types, ranging from sounds and
 * sound sets to wave archives, players and groups.
 */
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    internal class NameValidatorSelector
        : ComponentProcessorSelector
    {
        public NameValidatorSelector()
        {
            // A new validator instance is created for each type; no single instance is shared
            // between types.
            AddProcessor(typeof(StreamSound)        , new NameValidator());
            AddProcessor(typeof(WaveSoundSet)       , new NameValidator());
            AddProcessor(typeof(WaveSound)          , new NameValidator());
            AddProcessor(typeof(SequenceSoundSet)   , new NameValidator());
            AddProcessor(typeof(SequenceSound)      , new NameValidator());
            AddProcessor(typeof(SoundSetBank)       , new NameValidator());
            AddProcessor(typeof(WaveArchive)        , new NameValidator());
            AddProcessor(typeof(Player)             , new NameValidator());
            AddProcessor(typeof(Group)              , new NameValidator());
        }
    }
}
