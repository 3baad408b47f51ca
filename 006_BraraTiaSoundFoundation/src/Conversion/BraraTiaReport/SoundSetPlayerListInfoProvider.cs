/*
 * Lists the players of one sound set for a report, using the base list provider with a fixed
 * caption.
 */
using System.Collections.Generic;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaReport
{
    class SoundSetPlayerListInfoProvider : ListInfoProvider<Player>
    {
        #region Fields

        private readonly SoundSet _soundSet;

        #endregion

        #region Constructor

        public SoundSetPlayerListInfoProvider(SoundProjectReportTraits traits, SoundSet soundSet, ListOutput listOutput) : base(traits, listOutput)
        {
            _soundSet = soundSet;
        }

        #endregion

        #region Implementation of ListInfoProvider<Player>

        public override string Caption
        {
            get { return "Player List"; }
        }

        /// <summary>
        /// Lazily walks the sound set's direct children and skips any that are not player packs.
        /// Each child of a pack is cast to Player, so a non-Player child throws
        /// InvalidCastException during enumeration. Children are read when the sequence is
        /// enumerated, not at construction.
        /// </summary>
        public override IEnumerable<Player> Items
        {
            get
            {
                foreach (SoundSetItem soundSetItem in _soundSet.Children)
                {
                    if (soundSetItem is PlayerPack)
                    {
                        foreach (var playerItem in soundSetItem.Children)
                        {
                            yield return (Player) playerItem;
                        }
                    }
                }
            }
        }

        #endregion
    }
}
