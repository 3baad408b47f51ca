/*
 * Argument type for the velocity region path event, carrying no data beyond the base class.
 */
#region Using Directives


using BraraTia.SoundFoundation.Core;

#endregion

namespace BraraTia.SoundFoundation.Projects {
  public class VelocityRegionFilePathChangedEventArgs : RoutingEventArgs {
    public VelocityRegionFilePathChangedEventArgs()
      : base(new UpdateVelocityRegionFilePathChangedEvent()) {
    }
  }
}
