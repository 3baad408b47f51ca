/*
 * Routing event whose arguments must be VelocityRegionFilePathChangedEventArgs; Instrument rescans
 * its regions on it.
 */
using System;
using BraraTia.SoundFoundation.Core;

namespace BraraTia.SoundFoundation.Projects{
  public class UpdateVelocityRegionFilePathChangedEvent : RoutingEvent {
    public override Type EventArgsType {
      get { return typeof(VelocityRegionFilePathChangedEventArgs); }
    }
  }
}
