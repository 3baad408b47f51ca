using System;

namespace BraraTia.SoundFoundation.Codecs
{
    /// <summary>
    /// Per-channel DSP ADPCM state: 8 coefficient pairs, the first frame's predictor/scale and
    /// history, and the same at the loop start.
    /// </summary>
    public struct DspAdpcmData
    {
        public Int16[] Coef;
        public UInt16 Pred_scale;
        public Int16 Yn1;
        public Int16 Yn2;
        public UInt16 Loop_pred_scale;
        public Int16 Loop_yn1;
        public Int16 Loop_yn2;
    }

    /// <summary>
    /// Per-channel IMA ADPCM state at the start and at the loop start.
    /// </summary>
    public struct ImaAdpcmData
    {
        public Int16 OutPrevSample;
        public Byte OutPrevTableIndex;
        public Int16 OutLoopPrevSample;
        public Byte OutLoopPrevTableIndex;
    }

    public struct WaveCodecImaAdpcmData
    {
        public Int16 OutPrevSample;
        public Byte OutPrevTableIndex;
        public Int16 OutLoopPrevSample;
        public Byte OutLoopPrevTableIndex;

        public ImaAdpcmData ToAdpcmInformation()
        {
            return new ImaAdpcmData
            {
                OutPrevSample = this.OutPrevSample,
                OutPrevTableIndex = this.OutPrevTableIndex,
                OutLoopPrevSample = this.OutLoopPrevSample,
                OutLoopPrevTableIndex = this.OutLoopPrevTableIndex,
            };
        }
    }

    /// <summary>
    /// Encodings as WaveCodec.dll numbers them (PCM8 = 0 ... IMA_ADPCM = 4).
    /// </summary>
    public enum WaveCodecEncoding
    {
        PCM8,
        PCM16_LE,
        PCM16_BE,
        DSP_ADPCM,
        IMA_ADPCM,
    }

    public static class Bit
    {
        public const int BitsInByte = 8;
    }
}
