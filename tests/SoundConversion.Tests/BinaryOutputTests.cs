/*
 * Checks two results of the binary conversion layer for single components: the loop range a stream
 * file builder gives a stream with no loop, and the file name a wave output factory picks for an
 * IMA ADPCM wave.
 */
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
            // One block holding all 3000 frames and no sample bytes are enough input for the
            // builder.
            var output = new CodecOutput
            {
                Format = new WaveFormat { ChannelCount = 1, SamplingRate = 32000 },
                FrameCount = 3000,
                Data = new byte[0],
                StreamData = new WaveStreamData { BlockCount = 1, LastBlockSamples = 3000 },
            };
            // Without loop settings the stream's loop must span all 3000 frames, from 0 to
            // FrameCount.
            var info = new StreamSoundFileBuilder("CSTM").Build(new StreamSound(), output).InfoBlock.Body.StreamSoundInformation;
            Assert.Equal(new uint[] { 0, 3000 }, new[] { info.LoopStart, info.LoopEnd });
        }

        [Fact]
        public void AnImaAdpcmWaveIsNamedForItsEncoding()
        {
            string dir = Path.Combine(Path.GetTempPath(), "wof-" + Guid.NewGuid().ToString("N"));
            var files = new FileManager(null, new SoundBinaryOutputTraits { WaveBinaryFileExtension = "bcwav" });
            files.Initialize(Path.Combine(dir, "Demo.depend"), dir, dir, false);
            var sound = new WaveSound { FilePath = "wave/jump.wav", Encoding = WaveEncoding.ImaAdpcm };
            new WaveOutputFactory<BankContext, WaveSound>(files).Run(new BankContext(new BankConversionTraits(true)), sound);
            // The encoding name is put between the base name and the configured extension.
            Assert.Equal("jump.imaadpcm.bcwav", Path.GetFileName(sound.GetOutputTarget().ItemDictionary[string.Empty].Path));
        }
    }
}
