/*
 * Supplies a report's sound list for one sound set, under the caption "Sound List". It walks the
 * set's children lazily and yields stream, wave and sequence sounds as one Sound sequence. Some
 * packs hold sounds directly and others hold sets of sounds, so the walk goes one or two levels
 * deep depending on the pack type.
 */
using System.Collections.Generic;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaReport
{
    internal class SoundSetSoundListInfoProvider : ListInfoProvider<Sound>
    {
        private SoundSet m_SoundSet;

        public SoundSetSoundListInfoProvider(SoundProjectReportTraits traits, SoundSet soundSet, BraraTia.SoundFoundation.Projects.ListOutput listOutput)
            : base(traits, listOutput)
        {
            m_SoundSet = soundSet;
        }

        public override string Caption { get { return "Sound List"; } }

        public override IEnumerable<Sound> Items
        {
            get
            {
                // Output follows the order of the set's children, then the order inside each pack.
                // For example, a stream pack with two sounds followed by a wave set pack yields
                // those two stream sounds first.
                foreach (var soundSetItem in m_SoundSet.Children)
                {
                    if (soundSetItem is StreamSoundPack)
                    {
                        foreach (StreamSound streamSound in soundSetItem.Children)
                        {
                            yield return streamSound;
                        }
                    }
                    else if (soundSetItem is WaveSoundSetPack)
                    {
                        // Wave sounds sit one level deeper, inside wave sound sets, so each set is
                        // opened in turn.
                        foreach (WaveSoundSet waveSoundSet in soundSetItem.Children)
                        {
                            foreach (WaveSound waveSound in waveSoundSet.Children)
                            {
                                yield return waveSound;
                            }
                        }
                    }
                    else if (soundSetItem is SequenceSoundSetPack)
                    {
                        foreach (SequenceSoundSet sequenceSoundSet in soundSetItem.Children)
                        {
                            foreach (SequenceSound sequenceSound in sequenceSoundSet.Children)
                            {
                                yield return sequenceSound;
                            }
                        }
                    }
                    else if (soundSetItem is SequenceSoundPack)
                    {
                        // Sequence sounds can also sit directly in a pack without an enclosing
                        // set. Children of any pack type not matched above contribute nothing.
                        foreach (SequenceSound sequenceSound in soundSetItem.Children)
                        {
                            yield return sequenceSound;
                        }
                    }
                }  
            }
        }
    }
}
