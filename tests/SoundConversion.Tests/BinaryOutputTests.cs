using System;
using System.IO;
using BraraTia.SoundFoundation.Codecs;
using BraraTia.SoundFoundation.Conversion.BraraTiaBinary;
using BraraTia.SoundFoundation.Projects;
using Xunit;

namespace SoundConversion.Tests
{
    /// <summary>What the project converter's builders and output factories make of one component.</summary>
    public class BinaryOutputTests
    {
        [Fact]
        public void AStreamWithoutALoopLoopsOverEveryFrame()
        {
            var output = new CodecOutput
            {
                Format = new WaveFormat { ChannelCount = 1, SamplingRate = 32000 },
                FrameCount = 3000,
                Data = new byte[0],
                StreamData = new WaveStreamData { BlockCount = 1, LastBlockSamples = 3000 },
            };
            var info = new StreamSoundFileBuilder("CSTM").Build(new StreamSound(), output).InfoBlock.Body.StreamSoundInformation;
            Assert.Equal(new uint[] { 0, 3000 }, new[] { info.LoopStart, info.LoopEnd });
        }
    }
}
