/*
 * Gives an abstract view of a wave file's format and loop points, so callers can read channels,
 * frames, sample size, rate, base key and loop range without knowing the container.
 */
namespace BraraTia.SoundFoundation.FileFormats.Wave
{
    public abstract class WaveFile
    {
        #region Property

        public abstract int ChannelCount { get; set; }

        public abstract long FrameCount { get; set; }

        public abstract int SampleBit { get; set; }

        public abstract int SampleRate { get; set; }

        public abstract int OriginalKey { get; set; }

        public abstract bool IsLoop { get; }

        public abstract long LoopStartFrame { get; set; }

        public abstract long LoopEndFrame { get; set; }

        #endregion
    }
}
