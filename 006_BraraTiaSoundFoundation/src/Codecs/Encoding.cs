/*
 * Defines encoding name constants and maps a name plus a WaveFormat to a WaveCodecEncoding value.
 * For PCM, the bit depth and byte order choose the variant, while the ADPCM names ignore the
 * format.
 */
using System;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Codecs
{
    public static class Encoding
    {
        public const string Pcm = "PCM";
        public const string DspAdpcm = "DSPADPCM";
        public const string ImaAdpcm = "IMAADPCM";
        public const string PcmStream = "PCM-STREAM";
        public const string DspAdpcmStream = "DSPADPCM-STREAM";

        public static WaveCodecEncoding ToWaveCodecEncoding(this string text, WaveFormat format)
        {
            Ensure.Argument.NotNull(format);

            switch (text)
            {
                case Pcm:
                    // 8-bit PCM maps to PCM8 whatever IsLittleEndian says. A bit depth other than
                    // 8 or 16 falls to break and then to the throw below.
                    if (format.BitsPerSample == 8) return WaveCodecEncoding.PCM8;
                    else if (format.BitsPerSample == 16)
                    {
                        if (format.IsLittleEndian)
                        {
                            return WaveCodecEncoding.PCM16_LE;
                        }
                        else
                        {
                            return WaveCodecEncoding.PCM16_BE;
                        }
                    }
                    break;

                case DspAdpcm:
                    return WaveCodecEncoding.DSP_ADPCM;

                case ImaAdpcm:
                    return WaveCodecEncoding.IMA_ADPCM;
            }

            // Reached by any name not matched above, including null and the two -STREAM constants.
            throw new Exception("invalid wave format.");
        }
    }
}
