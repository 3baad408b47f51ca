namespace BraraTia.SoundFoundation.Codecs
{
    /// <summary>
    /// The DSP ADPCM graph with the IMA ADPCM encoding.
    /// </summary>
    internal class BraraTiaImaAdpcmEncoder : BraraTiaDspAdpcmEncoder
    {
        public BraraTiaImaAdpcmEncoder()
        {
            OutputEncoding = "IMAADPCM";
        }
    }
}
