/*
 * Builds the filter graph that encodes several wave streams as DSP ADPCM into a single mixed
 * stream, and packages the result. InitializeFilters makes one reader per input stream and runs
 * each through a normalizer and a ChannelDivider. Every channel gets its own aligner, spooler and
 * AdpcmEncoder with 8192-byte blocks. All encoder outputs feed one StreamChannelMixer, and a
 * SampleGrabber keeps the mixer's output. The readers go back to the caller, and CreateOutput
 * later reads the grabber, the mixer and each encoder's ADPCM information.
 */
using System;
using System.Collections.Generic;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Codecs
{
    internal class BraraTiaDspAdpcmStreamEncoder : BraraTiaStreamEncoder
    {
        private StreamChannelMixer mixer;
        private List<AdpcmEncoder> adpcmEncoders = new List<AdpcmEncoder>();
        private SampleGrabber grabber;

        public BraraTiaDspAdpcmStreamEncoder()
        {
            OutputEncoding = "DSPADPCM";
        }

        public string OutputEncoding { get; set; }

        protected override SourceStreamReader[] InitializeFilters(
            WaveStream[] waveStreams, int normalizeFrameCount)
        {
            // Resets per-graph state so that a second call keeps no encoders or grabber from the
            // previous graph.
            grabber = null;
            adpcmEncoders.Clear();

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
                // Channels are numbered stream by stream. With two stereo inputs, the mixer gets
                // inputs 0-1 from the first stream and 2-3 from the second, and adpcmEncoders
                // keeps the same order.
                for (var ch = 0; ch < divider.Outputs.Length; ch++)
                {
                    var aligner = new LoopedSampleAligner()
                    {
                        AlignmentFrameCount = CalculateAlignmentFrameCount(),
                        IsExpandLoop = true
                    };
                    divider.Outputs[ch].ConnectTo(aligner.Inputs[0]);
                    var spooler = new SampleSpooler();
                    aligner.Outputs[0].ConnectTo(spooler.Inputs[0]);
                    var adpcmEncoder = new AdpcmEncoder()
                    {
                        OutputEncoding = OutputEncoding,
                        BlockLength = 8192
                    };
                    spooler.Outputs[0].ConnectTo(adpcmEncoder.Inputs[0]);
                    encoders.Add(adpcmEncoder.Outputs[0]);
                    adpcmEncoders.Add(adpcmEncoder);
                }
            }

            // Sized to the total channel count over all streams, with one input for each encoder
            // output.
            var mixer = new StreamChannelMixer(encoders.Count);
            for (var encoderIndex = 0; encoderIndex < encoders.Count; encoderIndex++)
            {
                encoders[encoderIndex].ConnectTo(mixer.Inputs[encoderIndex]);
            }

            // The local mixer shadows the field, so the field is set explicitly; the braced block
            // below does the same for grabber.
            this.mixer = mixer;
            {
                var grabber = new SampleGrabber();
                mixer.Outputs[0].ConnectTo(grabber.Inputs[0]);
                this.grabber = grabber;
            }

            return readers.ToArray();
        }

        /// <summary>
        /// Dereferences grabber and mixer, so InitializeFilters must run first; until then grabber
        /// is null.
        /// </summary>
        protected override CodecOutput CreateOutput()
        {
            return new CodecOutput()
            {
                Data = grabber.Samples,
                Format = grabber.Inputs[0].StreamInformation.Format,
                FrameCount = grabber.Inputs[0].StreamInformation.FrameCount,
                StreamData = mixer.WaveStreamData,
                CodecData = new DspAdpcmStreamData()
                {
                    DspAdpcmData = CreateAdpcmData(),
                    DspAdpcmSeekDatas = mixer.AdpcmSeekInformations
                }
            };
        }

        /// <summary>
        /// Returns the ADPCM information in the encoders' channel order, which matches the mixer
        /// inputs. The cast throws InvalidCastException if an encoder reports anything other than
        /// DspAdpcmData.
        /// </summary>
        private DspAdpcmData[] CreateAdpcmData()
        {
            var adpcmDatas = new List<DspAdpcmData>();
            foreach (var adpcmEncoder in adpcmEncoders)
            {
                adpcmDatas.Add((DspAdpcmData)adpcmEncoder.AdpcmInformation);
            }
            return adpcmDatas.ToArray();
        }

        private int CalculateAlignmentFrameCount()
        {
            return 14336;
        }
    }
}
