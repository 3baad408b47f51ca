/*
 * Carries audio into and out of the codecs: WaveStream pairs a format with its payload stream,
 * CodecOutput holds an encoded result, and WaveStreamData describes that result's block layout.
 */
using System;
using System.IO;

using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Codecs
{
    public class WaveStream
    {
        private readonly WaveFormat format;
        private readonly Stream payload;
        /// <summary>
        /// Both arguments must be non-null. They are held by reference, so later changes to the
        /// format or to the stream's position show through this object.
        /// </summary>
        public WaveStream(WaveFormat format, Stream payload)
        {
            Ensure.Argument.NotNull(format);
            Ensure.Argument.NotNull(payload);

            this.format = format;
            this.payload = payload;
        }

        public WaveFormat Format
        {
            get { return format;}
        }
        public Stream Payload
        {
            get { return payload; }
        }
    }

    public class CodecOutput
    {
        public CodecOutput(){}

        public WaveFormat Format { get; set; }

        public int FrameCount { get; set; }
        public byte[] Data { get; set; }

        public WaveStreamData StreamData { get; set; }
        /// <summary>
        /// Untyped slot for codec-specific data; readers must cast it to the type the encoder
        /// stored.
        /// </summary>
        public Object CodecData { get; set; }
    }

    public class WaveStreamData
    {
        public WaveStreamData(){}

        public int BlockSamples { get; set; }
        public int BlockCount { get; set; }
        public int BlockByte { get; set; }

        public int LastBlockSamples { get; set; }
        public int LastBlockByte { get; set; }
        public int LastBlockPaddedByte { get; set; }
    }
}
