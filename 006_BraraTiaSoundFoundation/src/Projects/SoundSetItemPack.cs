/*
 * Sound set item acting as a named pack; the constructor rejects a null name.
 */
using System;

namespace BraraTia.SoundFoundation.Projects {
  /// <summary>
  /// サウンドセットのアイテムパックを定義するクラスです。
  /// </summary>
  public class SoundSetItemPack : SoundSetItem
  {
    public SoundSetItemPack(string name) {
      if (name == null) {
        throw new ArgumentNullException("name");
      }

      Name = name;
    }
  }
}
