/*
 * Supplies a report's group list for one sound set, under the caption "Group List". It lazily
 * yields every Group held in the set's GroupPack children.
 */
using System.Collections.Generic;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaReport
{
    internal class SoundSetGroupListInfoProvider : ListInfoProvider<Group>
    {
        private SoundSet m_SoundSet;

        public SoundSetGroupListInfoProvider(SoundProjectReportTraits traits, SoundSet soundSet, ListOutput listOutput)
            : base(traits, listOutput)
        {
            m_SoundSet = soundSet;
        }

        public override string Caption { get { return "Group List"; } }

        public override IEnumerable<Group> Items
        {
            get
            {
                foreach (var soundSetItem in m_SoundSet.Children)
                {
                    // Only GroupPack children contribute, so a set with no GroupPack yields an
                    // empty list. The foreach casts each of the pack's children to Group.
                    if (soundSetItem is GroupPack)
                    {
                        foreach (Group group in soundSetItem.Children)
                        {
                            yield return group;
                        }
                    }
                }
            }
        }
    }
}
