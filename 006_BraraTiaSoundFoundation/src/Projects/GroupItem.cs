/*
 * Keeps a group entry pointing at a sound set item by name, using router events. A change to the
 * TargetItemReference text parameter clears Target and bubbles a rebinding request. The
 * update-binding handler then looks the item up in the component manager and writes its name and
 * sound set name back while SuspendSendEvent is on, so that write raises no new request. The dirty
 * query compares the current reference with a snapshot that the reset handler records.
 */
#region Using Directives

using System;

using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Core.Parameters;

#endregion

namespace BraraTia.SoundFoundation.Projects {
  /// <summary>
  /// グループ化されたアイテムを現わすコンポーネントです。
  /// </summary>
  /// <remarks>同一のグループに属するコンポーネントはお互いに対し維持するべき制約?を持ち、なおかつ開始属性が伝播する。</remarks>
  public class GroupItem : Component {
    private string _TargetSoundSet;
    private SoundSetItem _Target;
    /// <summary>
    /// Raised around the write-back in the binding update, so the resulting parameter change does
    /// not clear Target and bubble another request.
    /// </summary>
    private bool _SuspendSendEvent;
    /// <summary>
    /// Reference text at the last dirty reset. It starts empty, so a nonempty reference reads as
    /// dirty until the first reset.
    /// </summary>
    private string _TargetItemReference = string.Empty;

    public GroupItem() {
      Router.Bindings.Add(
        new RoutingEventBinding<ComponentManagerEventArgs>(
          typeof(UpdateSoundProjectItemBindingEvent),
          null,
          OnUpdateSoundProjectItemBindingEvent
        )
      );

      Router.Bindings.Add(
        new RoutingEventBinding<QuerySoundProjectItemBindingEventArgs>(
          typeof(QuerySoundProjectItemBindingEvent),
          null,
          Router_OnQuerySoundProjectItemBindingEvent
        )
      );

      Router.Bindings.Add(
        new RoutingEventBinding<QueryComponentDirtyEventArgs>(
          typeof(QueryComponentDirtyEvent),
          null,
          Router_OnQueryComponentDirtyEvent
        )
      );

      Router.Bindings.Add(
        new RoutingEventBinding<RoutingEventArgs>(
          typeof(ResetComponentDirtyEvent),
          null,
          Router_OnResetComponentDirtyEvent
        )
      );

      TargetSoundSet = string.Empty;
    }

    /// <summary>
    /// グループアイテムが指定する対象が属するのサウンドセットの名前を取得または設定します。
    /// </summary>
    /// <value>対象が属するサウンドセットの名前</value>
    public string TargetSoundSet {
      get {
        return _TargetSoundSet;
      }
      set {
        _TargetSoundSet = value;
      }
    }

    /// <summary>
    /// グループアイテムが指定の対象を取得または設定します。
    /// </summary>
    /// <value>対象となるサウンドセットアイテム</value>
    public SoundSetItem Target {
      get {
        return _Target;
      }
      set {
        _Target = value;
      }
    }

    /// <summary>
    /// グループアイテムが指定する対象を文字列で取得または設定します。
    /// </summary>
    /// <value>対象のCanonicalName文字列</value>
    public string TargetItemReference {
      get {
        return GetTextValue("TargetItemReference");
      }
      set {
        SetTextValue("TargetItemReference", value);
      }
    }

    /// <summary>
    /// このグループメンバーでの開始属性の割り当てタイプを取得または設定します。
    /// </summary>
    /// <value>開始属性の割り当てタイプ</value>
    public GroupItemRegisterType RegisterType {
      get {
        return GetValue<GroupItemRegisterType>("GroupItemRegisterType");
      }
      set {
        SetValue<GroupItemRegisterType>("GroupItemRegisterType", value);
      }
    }

    protected override void InitializeParameters() {
      base.InitializeParameters();

      SetInstanceTextValue("TargetItemReference", string.Empty);
      SetInstanceTextValue("GroupItemTargetSoundSet", string.Empty);

      Parameters.AddValue("GroupItemRegisterType", new GroupItemRegisterTypeParameterValue());

      // ルータイベントバインディングの ParameterValueChanged イベントは Parameters の Parameters_ParameterValueChanged を直接呼んでいるため、バインディング後に Parameters の ParameterValueChanged にイベント追加しても動く
      ((ParameterDictionary)Parameters).ParameterValueChanged += Parameters_ParameterValueChanged;
    }

    protected bool SuspendSendEvent {
      get {
        return _SuspendSendEvent;
      }
      set {
        _SuspendSendEvent = value;
      }
    }

    /// <summary>
    /// Reacts to TargetItemReference only. Clearing Target first makes the next binding update
    /// search by the reference text alone rather than by the old target's name.
    /// </summary>
    private void Parameters_ParameterValueChanged(object sender, ParameterEventArgs e) {
      if (e.Key == "TargetItemReference") {
        if (!SuspendSendEvent) {
          // 通知するとターゲットへの参照を取得し直す
          Target = null;
          Router.BubbleEvent(new RoutingEventArgs(new RequestUpdateSoundProjectItemBindingEvent(), this));
        }
        return;
      }
    }

    /// <summary>
    /// Search names are the current target's name followed by the reference text, or just the
    /// reference text when Target is null. For Target SE_A and reference SE_B that is {SE_A, SE_B}.
    /// Target is replaced by the result, which may be null.
    /// </summary>
    private void OnUpdateSoundProjectItemBindingEvent(object sender, ComponentManagerEventArgs e) {
      string[] searchNames = null;

      if (Target != null) {
        string[] names = {
          Target.Name,
          TargetItemReference
        };
        searchNames = names;
      }
      if (searchNames == null) {
        searchNames = new string[] {
          TargetItemReference
        };
      }

      Target = FindComponent<SoundSetItem>(e.ComponentManager, searchNames);

      // A found item makes TargetItemReference and TargetSoundSet match it; with no match, both
      // keep their old values.
      if (Target != null) {
        SuspendSendEvent = true;

        // 整合を取る
        TargetItemReference = Target.Name;
        TargetSoundSet = Target.SoundSet.Name;

        SuspendSendEvent = false;
      }
    }

    /// <summary>
    /// Adds this item to the bound list for e.Component only once. It is added only when the
    /// reference text equals that component's name and the component is the resolved Target.
    /// </summary>
    private void Router_OnQuerySoundProjectItemBindingEvent(object sender, QuerySoundProjectItemBindingEventArgs e) {
      if (e.BindingComponents.Contains(this)) {
        return;
      }

      if (e.Component.Name != TargetItemReference) {
        return;
      }

      if (e.Component == Target) {
        e.BindingComponents.Add(this);
      }
    }

    /// <summary>
    /// Only ever sets Result to true, so a clean item leaves a result set by other handlers
    /// unchanged.
    /// </summary>
    private void Router_OnQueryComponentDirtyEvent(object sender, QueryComponentDirtyEventArgs e) {
      if (_TargetItemReference != TargetItemReference) {
        e.Result = true;
      }
    }

    /// <summary>
    /// Takes the current reference as the clean baseline for the dirty query.
    /// </summary>
    private void Router_OnResetComponentDirtyEvent(object sender, RoutingEventArgs e) {
      _TargetItemReference = TargetItemReference;
    }
  }
}
