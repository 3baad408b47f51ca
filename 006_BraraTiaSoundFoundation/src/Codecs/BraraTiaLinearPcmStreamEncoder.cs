/*
 * Builds the filter graph that encodes several wave streams as linear PCM into one mixed stream.
 * InitializeFilters creates a reader per input stream and passes normalizeFrameCount to each
 * normalizer. It then splits the channels, aligns each one with loop expansion on, and encodes it.
 * Every channel encoder output feeds one StreamChannelMixer, and a SampleGrabber keeps the mixer's
 * output. CreateOutput packages the grabbed samples with the mixer's stream data, and it needs
 * InitializeFilters to have run first because grabber starts null.
 */
using System;
using System.Collections.Generic;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Codecs
{
    internal class BraraTiaLinearPcmStreamEncoder : BraraTiaStreamEncoder
    {
        private StreamChannelMixer mixer;
        private SampleGrabber grabber;

        public BraraTiaLinearPcmStreamEncoder()
        {
            BitsPerSample = 16;
        }

        public int BitsPerSample { get; set; }

        protected override SourceStreamReader[] InitializeFilters(
            WaveStream[] waveStreams, int normalizeFrameCount)
        {
            grabber = null;

            var readers = new List<SourceStreamReader>();
            var encoders = new List<OutputConnectionPoint>();
            foreach (var waveStream in waveStreams)
            {
                readers.Add(
                    new SourceStreamReader()
                    {
                        Source = waveStream.Payload,
                        SourceFormat = waveStream.Format
                    });
            }

            foreach (var reader in readers)
            {
                var normalizer = new LinearPcmNormalizer()
                    {
                        FrameCount = normalizeFrameCount
                    };
                reader.Outputs[0].ConnectTo(normalizer.Inputs[0]);
                var divider = new ChannelDivider();
                normalizer.Outputs[0].ConnectTo(divider.Inputs[0]);
                // Every channel of every stream becomes one mixer input, in stream-then-channel
                // order, so the input indices follow the order of waveStreams.
                for (var ch = 0; ch < divider.Outputs.Length; ch++)
                {
                    var aligner = new LoopedSampleAligner()
                    {
                        AlignmentFrameCount = CalculateAlignmentFrameCount(divider.Outputs[ch].StreamInformation.Format),
                        IsExpandLoop = true
                    };
                    divider.Outputs[ch].ConnectTo(aligner.Inputs[0]);
                    var encoder = new LinearPcmEncoder()
                    {
                        BitsPerSample = BitsPerSample
                    };
                    aligner.Outputs[0].ConnectTo(encoder.Inputs[0]);
                    encoders.Add(encoder.Outputs[0]);
                }
            }

            var mixer = new StreamChannelMixer(encoders.Count);
            for (var encoderIndex = 0; encoderIndex < encoders.Count; encoderIndex++)
            {
                encoders[encoderIndex].ConnectTo(mixer.Inputs[encoderIndex]);
            }

            // Assigns the field explicitly because the local mixer above shadows it.
            this.mixer = mixer;
            {
                var grabber = new SampleGrabber();
                mixer.Outputs[0].ConnectTo(grabber.Inputs[0]);
                this.grabber = grabber;
            }

            return readers.ToArray();
        }

        protected override CodecOutput CreateOutput()
        {
            return new CodecOutput()
            {
                Data = grabber.Samples,
                Format = grabber.Inputs[0].StreamInformation.Format,
                FrameCount = grabber.Inputs[0].StreamInformation.FrameCount,
                StreamData = mixer.WaveStreamData,
            };
        }

        /// <summary>
        /// Gives the number of frames in 8192 bytes at the output sample width. With Bit.BitsInByte
        /// of 8, 16 bits gives 8192 / 2 = 4096 frames and 8 bits gives 8192. A BitsPerSample below
        /// Bit.BitsInByte makes the divisor 0 and throws.
        /// </summary>
        private int CalculateAlignmentFrameCount(WaveFormat waveFormat)
        {
            return
                8192 / (BitsPerSample / Bit.BitsInByte);
        }
    }
}
