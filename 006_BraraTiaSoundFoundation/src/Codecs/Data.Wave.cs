/*
 * DSP ADPCM decoder parameters in a layout that can be marshalled, plus a holder for an array of
 * such parameters and raw seek bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace BraraTia.SoundFoundation.Codecs
{
    public struct WaveCodecDspAdpcmData
    {
        /// <summary>
        /// Marshalled inline as exactly 16 values.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public Int16[] Coef;
        public UInt16 Gain;
        public UInt16 Pred_scale;
        public Int16 Yn1;
        public Int16 Yn2;
        public UInt16 Loop_pred_scale;
        public Int16 Loop_yn1;
        public Int16 Loop_yn2;

        /// <summary>
        /// Copies every field except Gain; the Coef array is shared by reference, so changes to its
        /// elements show in both objects.
        /// </summary>
        public DspAdpcmData ToAdpcmInformation()
        {
            var adpcmInfo = new DspAdpcmData();
            {
                adpcmInfo.Coef = this.Coef;
                adpcmInfo.Pred_scale = this.Pred_scale;
                adpcmInfo.Yn1 = this.Yn1;
                adpcmInfo.Yn2 = this.Yn2;
                adpcmInfo.Loop_pred_scale = this.Loop_pred_scale;
                adpcmInfo.Loop_yn1 = this.Loop_yn1;
                adpcmInfo.Loop_yn2 = this.Loop_yn2;
            }

            return adpcmInfo;
        }
    }

    public class DspAdpcmStreamData
    {
        public DspAdpcmData[] DspAdpcmData {get; set;}
        public byte[] DspAdpcmSeekDatas { get; set; }
    }
}
