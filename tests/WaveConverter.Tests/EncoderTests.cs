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

        /// <summary>
        /// A stream of two 8-bit tracks of different lengths: the shorter track is padded to the
        /// longer one's frame count, so both reach the channel mixer with the same length.
        /// </summary>
        [Fact]
        public void StreamOfTwo8BitTracksOfDifferentLengths()
        {
            var format = new WaveFormat { Encoding = "PCM", SamplingRate = 32000, ChannelCount = 1, BitsPerSample = 8, IsLittleEndian = true, IsSigned = false };
            Func<int, WaveStream> track = frames => new WaveStream(format, new MemoryStream(Enumerable.Range(0, frames).Select(i => (byte)(128 + 100 * Math.Sin(i * 0.05))).ToArray()));
            var output = new BraraTiaLinearPcmStreamEncoder().Run(new[] { track(3000), track(2000) })[0];
            Assert.Equal(3000, output.FrameCount);
        }
    }
}
