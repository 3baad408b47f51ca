/*
 * Encodes one wave stream into DSP ADPCM and returns one CodecOutput per channel. Run builds a
 * filter graph with InitializeFilters, then source.Run pushes the payload through it. The reader
 * feeds a normalizer, and a ChannelDivider splits the channels; each channel then passes an
 * aligner, a spooler and an AdpcmEncoder before a SampleGrabber collects the result. Run reads
 * each grabber's samples, format and frame count, and takes the ADPCM information from the encoder
 * at the same index.
 */
using System.Collections.Generic;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Codecs
{
    internal class BraraTiaDspAdpcmEncoder : BraraTiaWaveEncoder
    {
        private SourceStreamReader source;
        /// <summary>
        /// Filled in step with adpcmEncoders inside one loop, so index i in both lists refers to
        /// the same channel, and Run relies on this pairing.
        /// </summary>
        private List<SampleGrabber> grabbers = new List<SampleGrabber>();
        private List<AdpcmEncoder> adpcmEncoders = new List<AdpcmEncoder>();

        public BraraTiaDspAdpcmEncoder()
        {
            OutputEncoding = "DSPADPCM";
        }

        public string OutputEncoding { get; set; }

        public override CodecOutput[] Run(WaveStream[] waveStreams)
        {
            Ensure.Argument.NotNull(waveStreams);
            Ensure.Argument.True(waveStreams.Length == 1);

            InitializeFilters(waveStreams[0]);
            // Must follow InitializeFilters, because the grabbers hold data only after the reader
            // has run through the graph built there.
            source.Run();
            var codecOutputs = new List<CodecOutput>();
            for (var i = 0; i < grabbers.Count; i++)
            {
                var codecOutput = new CodecOutput
                {
                    Data = grabbers[i].Samples,
                    Format = grabbers[i].Inputs[0].StreamInformation.Format,
                    FrameCount = grabbers[i].Inputs[0].StreamInformation.FrameCount,
                    CodecData = adpcmEncoders[i].AdpcmInformation
                };
                codecOutputs.Add(codecOutput);
            }

            return codecOutputs.ToArray();
        }

        private void InitializeFilters(WaveStream waveStream)
        {
            // Cleared on each call so that results from an earlier Run on this instance do not mix
            // into the new outputs.
            grabbers.Clear();
            adpcmEncoders.Clear();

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
                var aligner = new LoopedSampleAligner()
                {
                    AlignmentFrameCount = CalculateAlignmentFrameCount()
                };
                divider.Outputs[ch].ConnectTo(aligner.Inputs[0]);
                var spooler = new SampleSpooler();
                aligner.Outputs[0].ConnectTo(spooler.Inputs[0]);
                var adpcmEncoder = new AdpcmEncoder()
                {
                    OutputEncoding = OutputEncoding
                };
                spooler.Outputs[0].ConnectTo(adpcmEncoder.Inputs[0]);
                adpcmEncoders.Add(adpcmEncoder);
                var grabber = new SampleGrabber();
                adpcmEncoder.Outputs[0].ConnectTo(grabber.Inputs[0]);
                grabbers.Add(grabber);
            }
        }

        /// <summary>
        /// A fixed alignment of 896 frames for the loop start; loop expansion is left off in this
        /// encoder.
        /// </summary>
        private int CalculateAlignmentFrameCount()
        {
            return 896;
        }
    }
}
