/*
 * Adds a GetChannelCount extension to StreamSound that sums the per-track channel counts stored by
 * StreamSoundTrackExtension. A track that reports zero channels fails the Ensure check instead of
 * adding to the sum.
 */
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
  public static class StreamSoundExtension
  {
    public static uint GetChannelCount(this StreamSound streamSound)
    {
      Ensure.Argument.NotNull(streamSound);

      // Gets channel count by accumulating the channel count of StreamSoundTrack.
      uint channelCount = 0;
      // A sound with no tracks returns 0.
      foreach (StreamSoundTrack track in streamSound.Children)
      {
        uint trackChannelCount = track.GetChannelCount();
        Ensure.Operation.True(trackChannelCount != 0, "invalid track channel count.");
        channelCount += trackChannelCount;
      }
      return channelCount;
    }
  }
}
