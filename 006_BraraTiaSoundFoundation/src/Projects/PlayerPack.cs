/*
 * Sound set item pack for players, created under the fixed name @Players.
 */
namespace BraraTia.SoundFoundation.Projects {
  public class PlayerPack : SoundSetItemPack {
    /// <summary>
    /// 組み込みのコンポーネントを表わす定数です。
    /// </summary>
    public const string ComponentName = "@Players";

    public PlayerPack()
      : base(ComponentName) {
    }
  }
}
