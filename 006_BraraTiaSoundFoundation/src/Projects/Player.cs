/*
 * Player component of a sound set, storing a sound limit and a heap size as int parameters.
 */
#region Using Directives

using BraraTia.SoundFoundation.Core;

#endregion

namespace BraraTia.SoundFoundation.Projects {
  /// <summary>
  /// 一組のサウンドプレイヤー パラメータを現わすコンポーネントです。
  /// </summary>
  public class Player : SoundSetItem {
    public int SoundLimit {
      get {
        return GetIntValue("PlayerSoundLimit");
      }
      set {
        SetIntValue("PlayerSoundLimit", value);
      }
    }

    public int HeapSize {
      get {
        return GetIntValue("PlayerHeapSize");
      }
      set {
        SetIntValue("PlayerHeapSize", value);
      }
    }

    protected override void InitializeParameters() {
      base.InitializeParameters();

      // Sound limit starts at 1 with the pair 0 and 255; heap size starts at 0 with the pair 0 and
      // int.MaxValue.
      SetInstanceIntValue("PlayerSoundLimit", 1, 0, 255);
      SetInstanceIntValue("PlayerHeapSize", 0, 0, int.MaxValue);
    }
  }
}
