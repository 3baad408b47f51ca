/*
 * Sound set item pack for group items, created under the fixed name @Groups.
 */
#region Using Directives


using BraraTia.SoundFoundation.Core;

#endregion // Using Directives

namespace BraraTia.SoundFoundation.Projects {
  /// <summary>
  /// グループアイテムを持つサウンドセットアイテムパッククラスです。
  /// </summary>
  public class GroupPack : SoundSetItemPack {
    public const string ComponentName = "@Groups";

    public GroupPack()
      : base(ComponentName) {
    }
  }
}
