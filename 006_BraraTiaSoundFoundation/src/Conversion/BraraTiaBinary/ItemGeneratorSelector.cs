/*
 * Registers item generators for three component types: wave sound sets, sound set banks and
 * groups. Each type has a generator of its own.
 */
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    internal class ItemGeneratorSelector
        : ComponentProcessorSelector
    {
        public ItemGeneratorSelector()
        {
            AddProcessor(typeof(WaveSoundSet)   , new WaveSoundSetItemGenerator());
            AddProcessor(typeof(SoundSetBank)   , new SoundSetBankItemGenerator());
            AddProcessor(typeof(Group)          , new GroupItemGenerator());
        }
    }
}
