/*
 * Groups wave sound set items in a pack component whose name is the fixed ComponentName passed to
 * the base.
 */
namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// SoundSetItem を格納するための SoundSetItemPack。
    /// </summary>
    public class WaveSoundSetPack : SoundSetItemPack
    {
        #region 定義
        public const string ComponentName = "@WaveSoundSets";
        #endregion

        public WaveSoundSetPack() : base(ComponentName) { }
    }
}
