/*
 * Stores a track's channel count as a UInt parameter under a fixed key in the track's own
 * parameter collection, so the count travels with the track object. Both accessors first add that
 * key with value 0 when it is absent. As a result, reading an unset track returns 0, which
 * StreamSoundExtension rejects, and setting never meets a missing key.
 */
using BraraTia.SoundFoundation.Core.Parameters;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
  public static class StreamSoundTrackExtension
  {
    public static uint GetChannelCount(this StreamSoundTrack track)
    {
      Ensure.Argument.NotNull(track);

      if (track.Parameters.ContainsKey("StreamSoundTrackChannelCount@Temporary") == false)
      {
        track.Parameters.AddValue("StreamSoundTrackChannelCount@Temporary",
                                  new UIntParameterValue(0));
      }

      // The value is cast straight back to uint, so whatever is stored under this key must be a
      // uint.
      return (uint)track.Parameters["StreamSoundTrackChannelCount@Temporary"].Value;
    }

    public static void SetChannelCount(this StreamSoundTrack track, uint value)
    {
      Ensure.Argument.NotNull(track);

      if (track.Parameters.ContainsKey("StreamSoundTrackChannelCount@Temporary") == false)
      {
        track.Parameters.AddValue("StreamSoundTrackChannelCount@Temporary",
                                  new UIntParameterValue(0));
      }

      track.Parameters["StreamSoundTrackChannelCount@Temporary"].Value = value;
    }
  }
}
