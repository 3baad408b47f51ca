/*
 * Re-encodes incoming samples into linear PCM at BitsPerSample bits, 16 by default, through one of
 * three native encoders. The output format copies the input format with only the bit depth
 * changed. CreateOutputs and Process both size data with CalculateLength. Process picks the
 * encoder from the output format's bit depth and, for 16 bits, its byte order.
 */
using System;
using System.Runtime.InteropServices;

namespace BraraTia.SoundFoundation.Codecs
{
    internal class LinearPcmEncoder : Filter
    {
        int bitsPerSample;

        [DllImport("WaveCodec.dll")]
        static extern bool EncodePcm8(System.IntPtr output, System.IntPtr input, int frameCount);
        [DllImport("WaveCodec.dll")]
        static extern bool EncodePcm16BE(System.IntPtr output, System.IntPtr input, int frameCount);
        [DllImport("WaveCodec.dll")]
        static extern bool EncodePcm16LE(System.IntPtr output, System.IntPtr input, int frameCount);

        public LinearPcmEncoder()
            : base(new InputConnectionPoint())
        {
            BitsPerSample = 16;
        }

        /// <summary>
        /// Set this before outputs are created. Process sizes buffers from this property but picks
        /// the encoder from the output format fixed in CreateOutputs, so the two agree only if it
        /// is not changed afterward.
        /// </summary>
        public int BitsPerSample
        {
            get { return bitsPerSample; }
            set { bitsPerSample = value; }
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
            return new[]
            {
                new OutputConnectionPoint(new WaveStreamInformation(
                    CalculateLength(InputStreamInformation.Length),
                    InputStreamInformation.FrameCount,
                    NewFormat())),
            };
        }

        protected override void Process(InputConnectionPoint input, Packet packet)
        {
            var outputPacket = packet;
            var outputLength = CalculateLength(packet.Samples.Length);

            // When the encoded size equals the input size, the input packet is reused, so both
            // pointers below address the same array and the encoder writes over its own input.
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

                // Frames are counted with the input FrameLength, so a trailing partial frame in a
                // packet is not passed to the encoder.
                var frameCount = packet.Samples.Length / InputFormat.FrameLength;
                switch (OutputFormat.BitsPerSample)
                {
                    case 8:
                        EncodePcm8(outAddress, inAddress, frameCount);
                        break;

                    case 16:
                        if (OutputFormat.IsLittleEndian)
                        {
                            EncodePcm16LE(outAddress, inAddress, frameCount);
                        }
                        else
                        {
                            EncodePcm16BE(outAddress, inAddress, frameCount);
                        }
                        break;

                    default:
                        // Any bit depth other than 8 or 16 throws here, and the finally block
                        // still releases both pins.
                        throw new Exception("invalid format.");
                }
            }
            finally
            {
                inPinned.Free();
                outPinned.Free();
            }

            SendToAll(outputPacket);
        }

        private int CalculateLength(int length)
        {
            // Division comes first, so a partial sample is dropped before scaling. For example,
            // 4000 bytes with SampleLength 2 at 8 bits gives 4000 / 2 * 8 / 8 = 2000.
            return length / InputFormat.SampleLength * BitsPerSample / 8;
        }

        private WaveFormat NewFormat()
        {
            var format = new WaveFormat(InputFormat);
            format.BitsPerSample = BitsPerSample;
            return format;
        }
    }
}
