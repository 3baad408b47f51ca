/*
 * Turns per-channel codec outputs into a WaveBinary. Build fills the info block (encoding,
 * sampling rate, loop range) from the first output only, then adds one channel per output in array
 * order. Each channel gets the output's encoded bytes and, for IMA or DSP ADPCM, the codec state
 * converted by CreateChannelInfo. The signature comes from the constructor and the version from
 * Version, which can be changed before calling Build.
 */
using System;
using BraraTia.SoundFoundation.Codecs;
using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary;
using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.WaveElements;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    internal class WaveFileBuilder
    {
        #region constructor

        public WaveFileBuilder(string signature)
        {
            Ensure.Argument.NotNull(signature);

            this.Signature = signature;
        }

        #endregion
        #region public properties

        public string Signature
        {
            get { return this.m_signature; }
            set { this.m_signature = value; }
        }

        /// <summary>
        /// Build reads Major, Minor, Micro and Release from this; it defaults to BinaryVersion(2,
        /// 1, 0, 0).
        /// </summary>
        public BinaryVersion Version
        {
            get { return this.m_version; }
            set { this.m_version = value; }
        }

        #endregion
        #region public methods

        public WaveBinary Build(WaveEncoding encoding, CodecOutput[] codecOutputs)
        {
            Ensure.Argument.NotNull(codecOutputs);
            // An empty array is rejected because the shared format and frame count are read from
            // element 0.
            Ensure.Argument.True(codecOutputs.Length > 0);

            WaveBinary file = new WaveBinary(this.Signature, this.Version.Major, this.Version.Minor, this.Version.Micro, this.Version.Release);
            // Every channel is assumed to share this format; later outputs are not checked against
            // it.
            WaveFormat format = codecOutputs[0].Format;

            file.InfoBlock.Body.Encoding = encoding;
            file.InfoBlock.Body.SamplingRate = (uint)format.SamplingRate;
            file.InfoBlock.Body.IsLoop = format.HasLoop;

            // Without a loop the range covers the whole first channel, e.g. 48000 frames gives
            // LoopStart 0 and LoopEnd 48000.
            if (!format.HasLoop)
            {
                file.InfoBlock.Body.LoopStart = 0;
                file.InfoBlock.Body.LoopEnd = (uint)codecOutputs[0].FrameCount;
            }
            else
            {
                file.InfoBlock.Body.LoopStart = (uint)format.LoopStartFrame;
                file.InfoBlock.Body.LoopEnd = (uint)format.LoopEndFrame;
            }

            // The codec state is passed boxed as Object, so CreateChannelInfo can tell the two
            // ADPCM kinds apart with type tests.
            for (int i = 0; i < codecOutputs.Length; ++i)
            {
                if (codecOutputs[i].CodecData is ImaAdpcmData)
                {
                    var adpcmData = (ImaAdpcmData)codecOutputs[i].CodecData;
                    file.AddChannel(this.CreateChannelInfo(adpcmData, codecOutputs[i].Data));
                }
                else if (codecOutputs[i].CodecData is DspAdpcmData)
                {
                    var adpcmData = (DspAdpcmData?)codecOutputs[i].CodecData;
                    file.AddChannel(this.CreateChannelInfo(adpcmData, codecOutputs[i].Data));
                }
                else
                {
                    // Any other codec data leaves CodecInformation unset on the channel.
                    file.AddChannel(this.CreateChannelInfo(null, codecOutputs[i].Data));
                }
            }

            return file;
        }

        #endregion
        #region private methods



        private ChannelInfo CreateChannelInfo(Object codecInfo, byte[] waveImage)
        {
            // The encoded bytes are wrapped in a MemoryStream over the same array.
            ChannelInfo info = new ChannelInfo
            {
                Data = new ByteStream(new System.IO.MemoryStream(waveImage)),
            };

            // The two type tests are independent ifs, but a boxed value matches at most one of
            // them.
            if (codecInfo is DspAdpcmData)
            {
                DspAdpcmData? adpcmData = codecInfo as DspAdpcmData?;

                DspAdpcmInfo adpcmInfo = new DspAdpcmInfo();

                // Loops over the source coefficient count, so adpcmInfo.Coef must hold at least
                // that many entries.
                for (int i = 0; i < adpcmData.Value.Coef.Length; ++i)
                {
                    // unchecked keeps the low 16 bits, so a negative value such as -1 is stored as
                    // 65535 instead of throwing.
                    adpcmInfo.Coef[i]       = unchecked((ushort)adpcmData.Value.Coef[i]);
                }
                adpcmInfo.PredScale     = adpcmData.Value.Pred_scale;
                adpcmInfo.Yn1           = unchecked((ushort)adpcmData.Value.Yn1);
                adpcmInfo.Yn2           = unchecked((ushort)adpcmData.Value.Yn2);

                adpcmInfo.LoopPredScale = adpcmData.Value.Loop_pred_scale;
                adpcmInfo.LoopYn1       = unchecked((ushort)adpcmData.Value.Loop_yn1);
                adpcmInfo.LoopYn2       = unchecked((ushort)adpcmData.Value.Loop_yn2);

                info.CodecInformation   = adpcmInfo;
            }
            if (codecInfo is ImaAdpcmData)
            {
                ImaAdpcmData? adpcmData = codecInfo as ImaAdpcmData?;

                ImaAdpcmInfo adpcmInfo = new ImaAdpcmInfo();
                adpcmInfo.OutPrevSample         = adpcmData.Value.OutPrevSample;
                adpcmInfo.OutPrevTableIndex     = adpcmData.Value.OutPrevTableIndex;
                adpcmInfo.OutLoopPrevSample     = adpcmData.Value.OutLoopPrevSample;
                adpcmInfo.OutLoopPrevTableIndex = adpcmData.Value.OutLoopPrevTableIndex;
                info.CodecInformation   = adpcmInfo;
            }

            return info;
        }

        #endregion
        #region data members

        private string m_signature;
        private BinaryVersion m_version = new BinaryVersion(2, 1, 0, 0);

        #endregion
    }
}
