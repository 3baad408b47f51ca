using System.IO;
using BraraTia.SoundFoundation.Core.IO;
using BraraTia.SoundFoundation.Logs;
using BraraTia.SoundFoundation.Projects;
using Xunit;

namespace BraraTia.SoundFoundation.Tests
{
    public class CoreTests
    {
        [Fact]
        public void MakeRelativeWalksUpFromTheBaseDirectory()
        {
            string root = Path.GetTempPath();
            string path = Path.Combine(root, "a", "b", "c.wav");
            Assert.Equal(Path.Combine("..", "b", "c.wav"), PathEx.MakeRelative(path, Path.Combine(root, "a", "d")));
            Assert.Equal("c.wav", PathEx.MakeRelative(path, Path.Combine(root, "a", "b")));
        }

        [Fact]
        public void EndianReadersReadTheirByteOrder()
        {
            byte[] bytes = { 1, 2, 3, 4 };
            Assert.Equal(0x01020304, BigEndianBinaryReader.Create(new MemoryStream(bytes)).ReadInt32());
            Assert.Equal(0x04030201, LittleEndianBinaryReader.Create(new MemoryStream(bytes)).ReadInt32());

            var stream = new MemoryStream();
            BigEndianBinaryWriter.Create(stream).Write((ushort)0x0102);
            Assert.Equal(new byte[] { 1, 2 }, stream.ToArray());
        }

        [Fact]
        public void AliasNamesShareTheirValues()
        {
            // 001 writes Pcm16Bit/DspAdpcm, the files carry Pcm16/Adpcm; 005 reads Error/Warning.
            Assert.Equal("Adpcm", WaveEncodingEx.ToText(WaveEncoding.DspAdpcm));
            Assert.Equal(WaveEncoding.Pcm16Bit, WaveEncodingEx.Parse("Pcm16"));
            Assert.Equal(OutputLevel.Error, new ErrorLine("x").Level);
            Assert.Equal(OutputLevel.Warning, new WarningLine("x").Level);
        }
    }
}
