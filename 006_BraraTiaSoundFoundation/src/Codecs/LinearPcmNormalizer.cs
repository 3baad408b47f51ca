/*
 * Converts PCM input to 16-bit little-endian signed samples through the native Normalize. It trims
 * or pads the stream to a target frame count: FrameCount when it is positive, otherwise the output
 * length set in CreateOutputs. Process finds where each packet starts, drops packets past the
 * target and cuts the one that crosses it. ProcessEndOfAllStreams sends a zero-filled packet for
 * any missing frames before the base end handling runs.
 */
using System;
using System.Runtime.InteropServices;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Codecs
{
    /// <summary>
    /// 正規化します。
    /// </summary>
    /// <remarks>
    /// <para>入力された PCM 系の波形フォーマットを、線形 PCM の 16LE/SIGNED に変換します。(上位ビットのみ正規化します。)</para>
    /// </remarks>
    internal class LinearPcmNormalizer : Filter
    {
        [DllImport("WaveCodec.dll")]
        static extern int GetBufferSizeForNormalize(int length, int sampleLength);

        [DllImport("WaveCodec.dll")]
        static extern bool Normalize(System.IntPtr output, System.IntPtr input, int length, int sampleLength, bool isLittleEndian, bool isSigned);

        int frameCount;

        public LinearPcmNormalizer()
            : base(new InputConnectionPoint())
        {
        }

        /// <summary>
        /// A value of 0 or below sets no limit. Set it before outputs are created, since
        /// CreateOutputs, Process and the end-of-stream padding all read it.
        /// </summary>
        public int FrameCount
        {
            get { return frameCount; }
            set { frameCount = value; }
        }

        WaveStreamInformation InputStreamInformation
        {
            get { return Inputs[0].StreamInformation; }
        }

        WaveFormat InputFormat
        {
            get { return InputStreamInformation.Format; }
        }

        WaveStreamInformation OutputStreamInformation
        {
            get { return Outputs[0].StreamInformation; }
        }

        WaveFormat OutputFormat
        {
            get { return OutputStreamInformation.Format; }
        }

        protected override OutputConnectionPoint[] CreateOutputs()
        {
            var format = NewFormat();

            int length;
            // A FrameCount equal to the input's frame count is treated like no limit, which keeps
            // the input's exact byte length rather than a whole multiple of FrameLength.
            if (FrameCount <= 0 || FrameCount == InputStreamInformation.Length / InputFormat.FrameLength)
            {
                length = InputStreamInformation.Length;
            }
            else
            {
                length = FrameCount * InputFormat.FrameLength;
            }

            return new[]
            {
                new OutputConnectionPoint(new WaveStreamInformation(
                    CalculateBufferSize(length),
                    CalculateFrameCount(length),
                    format))
            };
        }

        protected override void Process(InputConnectionPoint input, Packet packet)
        {
            // Subtracting this packet's bytes from ReceivedLength gives the frame where the packet
            // starts, which relies on ReceivedLength already including this packet.
            var frameIndex = (input.ReceivedLength - packet.Samples.Length) / InputFormat.FrameLength;
            if (FrameCount > 0 && frameIndex >= FrameCount)
            {
                return;
            }

            var outputPacket = packet;
            // Taking the smaller of the packet's normalized size and the bytes still allowed cuts
            // the packet that crosses the target. For example, with FrameCount 1000, output
            // FrameLength 4 and an 800-byte normalized packet starting at frame 900, 100 frames
            // remain, so 400 bytes are produced.
            var outputLength = Math.Min(CalculateBufferSize(packet.Samples.Length), CalculateOutputLength(frameIndex));

            if (packet.Samples.Length != outputLength)
            {
                var buffer = new byte[outputLength];
                outputPacket = Packet.Create(buffer);
            }

            var inPinned = GCHandle.Alloc(packet.Samples, GCHandleType.Pinned);
            var outPinned = GCHandle.Alloc(outputPacket.Samples, GCHandleType.Pinned);
            try
            {
                var inAddress = inPinned.AddrOfPinnedObject();
                var outAddress = outPinned.AddrOfPinnedObject();

                var frameCount = outputLength / OutputFormat.FrameLength;
                var inpartFormat = input.StreamInformation.Format;
                // dataSize is the input byte count for the frames being produced, so only the
                // leading part of a cut packet is read.
                var dataSize = frameCount * inpartFormat.FrameLength;
                var sampleLength = InputFormat.SampleLength;
                var isLittleEndian = InputFormat.IsLittleEndian;
                var isSigned = InputFormat.IsSigned;

                // A false result from the native call becomes an exception, and the finally block
                // still releases both pins.
                Ensure.Operation.True(
                    BraraTia.SoundFoundation.Codecs.LinearPcmNormalizer.Normalize(outAddress, inAddress, dataSize, sampleLength, isLittleEndian, isSigned),
                    "Failed to normalize samples.");
            }
            finally
            {
                inPinned.Free();
                outPinned.Free();
            }

            SendToAll(outputPacket);
        }

        protected override void ProcessEndOfAllStreams()
        {
            // Counts the input frames received; padding makes up the difference to the target
            // frame count.
            var sentFrameCount = Inputs[0].ReceivedLength / InputFormat.FrameLength;
            var restFrameCount = CalculateRestFrameCount(sentFrameCount);

            if (restFrameCount > 0)
            {
                var buffer = CreateOutputBuffer(restFrameCount);
                var packet = Packet.Create(buffer);

                SendToAll(packet);
            }

            base.ProcessEndOfAllStreams();
        }

        private int CalculateBufferSize(int length)
        {
            return BraraTia.SoundFoundation.Codecs.LinearPcmNormalizer.GetBufferSizeForNormalize(length, InputFormat.SampleLength);
        }

        private int CalculateFrameCount(int length)
        {
            return length / InputFormat.FrameLength;
        }

        private WaveFormat NewFormat()
        {
            var format = new WaveFormat(InputFormat);
            format.BitsPerSample = 16;
            format.IsLittleEndian = true;
            format.IsSigned = true;
            return format;
        }

        private int CalculateRestFrameCount(int sentFrameCount)
        {
            // A FrameCount of 0 or below counts against the output length from CreateOutputs; a positive
            // one counts against FrameCount itself. A result of 0 or less means nothing is padded.
            if (FrameCount <= 0)
            {
                return OutputStreamInformation.Length / OutputFormat.FrameLength - sentFrameCount;
            }
            else
            {
                return FrameCount - sentFrameCount;
            }
        }

        private int CalculateOutputLength(int sentFrameCount)
        {
            return CalculateRestFrameCount(sentFrameCount) * OutputFormat.FrameLength;
        }

        private byte[] CreateOutputBuffer(int frameCount)
        {
            // New arrays are zero-filled, so padding frames hold the sample value 0.
            return new byte[frameCount * OutputFormat.FrameLength];
        }
    }
}
