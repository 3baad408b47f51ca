/*
 * Key region within an instrument, holding a key range as two int parameters, KeyMin and KeyMax.
 * Both are set up with 0 and the pair 0 and 127.
 */
#region Using Directives


using BraraTia.SoundFoundation.Core;

#endregion

namespace BraraTia.SoundFoundation.Projects {
  public class KeyRegion : BankItem {
    public int KeyMin {
      get {
        return GetIntValue("KeyMin");
      }
      set {
        SetIntValue("KeyMin", value);
      }
    }

    public int KeyMax {
      get {
        return GetIntValue("KeyMax");
      }
      set {
        SetIntValue("KeyMax", value);
      }
    }

    protected override void InitializeParameters() {
      base.InitializeParameters();

      SetInstanceIntValue("KeyMin", 0, 0, 127);
      SetInstanceIntValue("KeyMax", 0, 0, 127);
    }
  }
}
