/*
 * Immutable value that pairs a stream's byte length and frame count with its WaveFormat; since it
 * is a struct, copies are independent.
 */
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Codecs
{
    internal struct WaveStreamInformation
    {
        readonly int length;
        readonly int frameCount;
        readonly WaveFormat format;

        public WaveStreamInformation(WaveFormat format)
            : this(0, 0, format)
        {
        }

        public WaveStreamInformation(int length, int frameCount, WaveFormat format)
        {
            // A negative length or frame count is rejected; the format-only constructor sets both
            // to 0.
            Ensure.Argument.True(length >= 0);
            Ensure.Argument.True(frameCount >= 0);

            this.length = length;
            this.frameCount = frameCount;
            this.format = format;
        }

        public int Length
        {
            get { return length; }
        }

        public int FrameCount
        {
            get { return frameCount; }
        }

        public WaveFormat Format
        {
            get { return format; }
        }
    }
}
