/*
 * Splits an interleaved multichannel stream into one output per channel. Each output carries the
 * input format with ChannelCount set to 1. Process pins each packet once, fills a new buffer per
 * channel through the native DevideChannel and sends it to that channel's output. Mono input skips
 * the native calls, so lengths and packets pass through unchanged.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BraraTia.SoundFoundation.Codecs
{
    internal class ChannelDivider : Filter
    {
        [DllImport("WaveCodec.dll")]
        extern static int GetBufferSizeForDevideChannel(int sampleCount, int channelCount);

        [DllImport("WaveCodec.dll")]
        extern static bool DevideChannel(System.IntPtr output, System.IntPtr input, int sampleCount, int channel, int channelCount);

        public ChannelDivider()
            : base(new InputConnectionPoint())
        {
        }

        WaveStreamInformation InputStreamInformation
        {
            get { return Inputs[0].StreamInformation; }
        }

        WaveFormat InputFormat
        {
            get { return Inputs[0].StreamInformation.Format; }
        }

        protected override OutputConnectionPoint[] CreateOutputs()
        {
            var outputPoints = new List<OutputConnectionPoint>();
            // One WaveStreamInformation is built and, being a struct, copied into each output. Its
            // length comes from CalculateOutputLength, so the input must be connected before
            // outputs are created.
            var single = new WaveStreamInformation(CalculateOutputLength(InputStreamInformation.Length), InputStreamInformation.FrameCount, NewFormat());
            for (var index = 0; index < InputFormat.ChannelCount; index++)
            {
                outputPoints.Add(new OutputConnectionPoint(single));
            }

            return outputPoints.ToArray();
        }

        protected override void Process(InputConnectionPoint input, Packet packet)
        {
            // With one channel there is only one output, so forwarding the original packet is
            // enough and no buffer is allocated.
            if (InputFormat.ChannelCount == 1)
            {
                SendToAll(packet);
                return;
            }

            var bufferSize = CalculateOutputLength(packet.Samples.Length);
            // Pinning keeps the managed array from moving while native code reads it. The finally
            // block frees the handle even if a channel fails.
            var inPinned = GCHandle.Alloc(packet.Samples, GCHandleType.Pinned);
            try
            {
                for (var index = 0; index < InputFormat.ChannelCount; index++)
                {
                    var outputBuffer = new byte[bufferSize];
                    var outPacket = Packet.Create(outputBuffer);
                    var outPinned = GCHandle.Alloc(outPacket.Samples, GCHandleType.Pinned);
                    try
                    {
                        var inAddress = inPinned.AddrOfPinnedObject();
                        var outAddress = outPinned.AddrOfPinnedObject();
                        // This is the byte count divided by SampleLength, counting sample values
                        // over all channels, and it is passed as DevideChannel's sampleCount. For
                        // example, 4000 bytes with SampleLength 2 gives 2000, the same value
                        // CalculateOutputLength passes to the size query.
                        var frameCount = packet.Samples.Length / InputFormat.SampleLength;
                        var channel = index;
                        var format = InputFormat;
                        var channelCount = format.ChannelCount;
                        DevideChannel(outAddress, inAddress, frameCount, channel, channelCount);
                        // Output order matches channel order: the buffer built for this index goes
                        // to Outputs[index] and is sent while its pin is still held.
                        Outputs[index].Send(outPacket);
                    }
                    finally
                    {
                        outPinned.Free();
                    }
                }
            }
            finally
            {
                inPinned.Free();
            }
        }

        private int CalculateOutputLength(int length)
        {
            var waveFormat = InputFormat;
            if (waveFormat.ChannelCount == 1)
            {
                return length;
            }
            else
            {
                return GetBufferSizeForDevideChannel(length / InputFormat.SampleLength, InputFormat.ChannelCount);
            }
        }

        private WaveFormat NewFormat()
        {
            var format = new WaveFormat(InputFormat);
            format.ChannelCount = 1;
            return format;
        }
    }
}
