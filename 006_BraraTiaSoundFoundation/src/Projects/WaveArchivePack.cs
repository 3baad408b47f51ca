/*
 * A sound set item pack whose component name is fixed to "@WaveArchives" and passed to the base
 * constructor.
 */
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// Defines the wave archive pack object.
    /// </summary>
    public class WaveArchivePack : SoundSetItemPack
    {
        #region Variable

        public const string ComponentName = "@WaveArchives";

        #endregion

        #region Constructor

        public WaveArchivePack() : base(WaveArchivePack.ComponentName) { }

        #endregion
    }
}
