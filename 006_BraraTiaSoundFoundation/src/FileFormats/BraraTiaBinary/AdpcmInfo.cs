using BraraTia.SoundFoundation.Binarization;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaBinary
{
    /// <summary>
    /// DSP ADPCM information of one channel: 8 coefficient pairs, then the context (predictor/scale
    /// and two history samples) at the start and at the loop start.
    /// </summary>
    [ElementType(0x0300)]
    public class DspAdpcmInfo
    {
        private ushort[] coef = new ushort[16];

        public ushort[] Coef
        {
            get { return this.coef; }
        }

        public ushort PredScale { get; set; }
        public ushort Yn1 { get; set; }
        public ushort Yn2 { get; set; }
        public ushort LoopPredScale { get; set; }
        public ushort LoopYn1 { get; set; }
        public ushort LoopYn2 { get; set; }

        public ushort Padding
        {
            get { return 0; }
        }
    }

    /// <summary>
    /// IMA ADPCM information of one channel: the sample and step table index at the start and at
    /// the loop start, each followed by a padding byte.
    /// </summary>
    [ElementType(0x0301)]
    public class ImaAdpcmInfo
    {
        public short OutPrevSample { get; set; }
        public byte OutPrevTableIndex { get; set; }

        public byte Padding1
        {
            get { return 0; }
        }

        public short OutLoopPrevSample { get; set; }
        public byte OutLoopPrevTableIndex { get; set; }

        public byte Padding2
        {
            get { return 0; }
        }
    }
}
