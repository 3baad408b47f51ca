/*
 * Encodes one wave stream into linear PCM with a configurable sample width and returns one
 * CodecOutput per channel. Run builds the graph, runs the reader, then reads each grabber. Per
 * channel, the data flows through the normalizer, ChannelDivider, LoopedSampleAligner and
 * LinearPcmEncoder into a SampleGrabber, with no spooler stage.
 */
using System.Collections.Generic;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Codecs
{
    internal class BraraTiaLinearPcmEncoder : BraraTiaWaveEncoder
    {
        private SourceStreamReader source;
        private List<SampleGrabber> grabbers = new List<SampleGrabber>();
        private int bitsPerSample;

        public BraraTiaLinearPcmEncoder()
        {
            BitsPerSample = 16;
        }

        /// <summary>
        /// The sample width given to every LinearPcmEncoder in the graph, 16 by default. It is read
        /// when InitializeFilters builds the graph, so it must be set before Run.
        /// </summary>
        public int BitsPerSample
        {
            get { return bitsPerSample; }
            set { bitsPerSample = value; }
        }

        public override CodecOutput[] Run(WaveStream[] waveStreams)
        {
            Ensure.Argument.NotNull(waveStreams);
            Ensure.Argument.True(waveStreams.Length == 1);

            InitializeFilters(waveStreams[0]);
            source.Run();
            var codecOutputs = new List<CodecOutput>();
            foreach (var grabber in grabbers)
            {
                var codecOutput = new CodecOutput
                {
                    Data = grabber.Samples,
                    Format = grabber.Inputs[0].StreamInformation.Format,
                    FrameCount = grabber.Inputs[0].StreamInformation.FrameCount,
                };
                codecOutputs.Add(codecOutput);
            }

            return codecOutputs.ToArray();
        }

        private void InitializeFilters(WaveStream waveStream)
        {
            grabbers.Clear();

            source = new SourceStreamReader()
            {
                Source = waveStream.Payload,
                SourceFormat = waveStream.Format
            };
            var normalizer = new LinearPcmNormalizer();
            source.Outputs[0].ConnectTo(normalizer.Inputs[0]);
            var divider = new ChannelDivider();
            normalizer.Outputs[0].ConnectTo(divider.Inputs[0]);
            for (var ch = 0; ch < divider.Outputs.Length; ch++)
            {
                // The alignment comes from the divider's per-channel output format, not from
                // BitsPerSample, so it follows the normalized sample width.
                var aligner = new LoopedSampleAligner()
                {
                    AlignmentFrameCount = CalculateAlignmentFrameCount(divider.Outputs[ch].StreamInformation.Format)
                };
                divider.Outputs[ch].ConnectTo(aligner.Inputs[0]);
                var encoder = new LinearPcmEncoder()
                {
                    BitsPerSample = BitsPerSample
                };
                aligner.Outputs[0].ConnectTo(encoder.Inputs[0]);
                var grabber = new SampleGrabber();
                encoder.Outputs[0].ConnectTo(grabber.Inputs[0]);
                grabbers.Add(grabber);
            }
        }

        /// <summary>
        /// Expresses 512 bytes in frames by integer division. A FrameLength of 2 gives 256 frames
        /// and 3 gives 170, while a FrameLength of 0 throws DivideByZeroException.
        /// </summary>
        private int CalculateAlignmentFrameCount(WaveFormat waveFormat)
        {
            return 512 / waveFormat.FrameLength;
        }
    }
}
