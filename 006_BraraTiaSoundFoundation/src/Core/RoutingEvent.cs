/*
 * Abstract base for routed events; each subclass names its required argument type.
 */
#region Using Directives

using System;

#endregion

namespace BraraTia.SoundFoundation.Core {
  public abstract class RoutingEvent {
    public abstract Type EventArgsType {
      get;
    }

    protected RoutingEvent() {
    }
  }
}
