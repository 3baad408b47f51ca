#region Using Directives

using System;
using System.ComponentModel;

#endregion

namespace BraraTia.SoundFoundation.Core {
  /// <summary>
  /// ルーティングイベント情報を格納するデータクラスです。
  /// </summary>
  public class RoutingEventArgs : CancelEventArgs {
    private RoutingEvent _Event;
    private IEventRoutable _Destination;

    /// <summary>
    /// 新しい <see cref="RoutingEventArgs"/> クラスのインスタンスを初期化します。
    /// </summary>
    /// <param name="e">ルーティングイベントの情報を持つ <see cref="RoutingEvent"/> クラスのインスタンス</param>
    public RoutingEventArgs(RoutingEvent e)
      : this(e, null) {
    }

    /// <summary>
    /// 新しい <see cref="RoutingEventArgs"/> クラスのインスタンスを初期化します。
    /// </summary>
    /// <param name="e">ルーティングイベントの情報を持つ <see cref="RoutingEvent"/> クラスのインスタンス</param>
    /// <param name="destination">ルーティング先の <see cref="IEventRoutable"/> クラスのインスタンス</param>
    public RoutingEventArgs(RoutingEvent e, IEventRoutable destination) {
      // Every args instance carries an event; a null event throws.
      if (e == null) {
        throw new ArgumentNullException("e");
      }

      // Exact match, not assignability: a subclass of the expected args type is rejected. A plain
      // RoutingEventArgs therefore needs an event whose EventArgsType is RoutingEventArgs itself.
      if (e.EventArgsType != this.GetType()) {
        throw new ArgumentException("invalid event args type.");
      }

      _Event       = e;
      _Destination = destination;
    }

    /// <summary>
    /// ルーティングするイベントの情報を持つクラスのインスタンスを取得します。
    /// </summary>
    public RoutingEvent Event {
      get { return _Event; }
    }
    /// <summary>
    /// ルーティング先のインスタンスを取得します。
    /// </summary>
    public IEventRoutable Destination {
      get { return _Destination; }
    }
  }
}
