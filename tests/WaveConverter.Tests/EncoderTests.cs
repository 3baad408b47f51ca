using System;
using System.IO;
using System.Linq;
using BraraTia.SoundFoundation.Codecs;
using Xunit;

namespace WaveConverter.Tests
{
    public class EncoderTests
    {
        private static WaveStream Mono(double step)
        {
            var bytes = Enumerable.Range(0, 2000).SelectMany(i => BitConverter.GetBytes((short)(10000 * Math.Sin(i * step)))).ToArray();
            var format = new WaveFormat { Encoding = "PCM", SamplingRate = 32000, ChannelCount = 1, BitsPerSample = 16, IsLittleEndian = true, IsSigned = true };
            return new WaveStream(format, new MemoryStream(bytes));
        }

        /// <summary>
        /// A second Run of the same DSP ADPCM encoder reports the codec data of the second stream,
        /// not the first (the per-channel encoders were kept from the first run).
        /// </summary>
        [Fact]
        public void SecondRunReportsItsOwnCodecData()
        {
            var encoder = new BraraTiaDspAdpcmEncoder();
            encoder.Run(Mono(0.3));
            var second = (DspAdpcmData)encoder.Run(Mono(0.01))[0].CodecData;
            var fresh = (DspAdpcmData)new BraraTiaDspAdpcmEncoder().Run(Mono(0.01))[0].CodecData;
            Assert.Equal(fresh.Coef, second.Coef);
        }
    }
}
