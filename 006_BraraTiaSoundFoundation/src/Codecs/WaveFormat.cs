/*
 * Describes a wave sample format and its optional loop, and derives byte sizes for samples and
 * frames from it.
 */
using System.Text;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Codecs
{
    public struct WaveFormat
    {
        /// <summary>
        /// Assigning this copies every field of the struct at once.
        /// </summary>
        public WaveFormat(WaveFormat waveFormat)
            : this()
        {
            this = waveFormat;
        }

        public string Encoding { get; set; }

        public int SamplingRate { get; set; }

        public int ChannelCount { get; set; }

        public int BitsPerSample { get; set; }

        public bool IsLittleEndian { get; set; }

        public bool IsSigned { get; set; }

        public int LoopStartFrame { get; set; }

        public int LoopEndFrame { get; set; }

        public bool HasLoop { get; set; }

        /// <summary>
        /// Bytes per sample by integer division, so a width that is not a multiple of
        /// Bit.BitsInByte is truncated.
        /// </summary>
        public int SampleLength
        {
            get { return BitsPerSample / Bit.BitsInByte; }
        }

        /// <summary>
        /// Bytes per frame, one sample per channel: 2-byte samples with 2 channels give 4.
        /// </summary>
        public int FrameLength
        {
            get { return SampleLength * ChannelCount; }
        }
    }
}
