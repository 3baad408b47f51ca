/*
 * Lists the banks of a single sound set, found inside its bank packs, under the caption Bank List.
 */
using System.Collections.Generic;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaReport
{
    internal class SoundSetBankListInfoProvider : ListInfoProvider<SoundSetBank>
    {
        private SoundSet m_soundSet;

        public SoundSetBankListInfoProvider(
            SoundProjectReportTraits    traits, 
            SoundSet                    soundSet, 
            ListOutput                  listOutput )
            : base(traits, listOutput)
        {
            m_soundSet = soundSet;
        }

        //--------------------------------------------------
        //
        // ListInfoProvider
        //
        //--------------------------------------------------

        public override string Caption
        {
            get { return "Bank List"; }
        }

        public override IEnumerable<SoundSetBank> Items
        {
            get 
            {
                // This iterator runs only when the report enumerates Items, and each enumeration
                // walks the set's current children again, yielding banks pack by pack in child
                // order.
                foreach (SoundSetItem soundSetItem in m_soundSet.Children)
                {
                    // Only direct children of the set are checked, and any child that is not a
                    // bank pack is skipped.
                    if (soundSetItem is SoundSetBankPack)
                    {
                        foreach (SoundSetBank soundSetBank in soundSetItem.Children)
                        {
                            yield return (soundSetBank);
                        }
                    }
                }
            }
        }
    }
}
