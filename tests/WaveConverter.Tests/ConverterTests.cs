/*
 * Runs the wave converter end to end: writes 16-bit WAV and AIFF inputs into a fresh temporary
 * directory, converts them through ConsoleApplication.Run or the built executable, and reads each
 * output back with CwavReader. Decoded samples are compared exactly for PCM16, with the low byte
 * cleared for PCM8, and by RMS error for the two ADPCM codecs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using BraraTia.WaveConverterCtr;
using Xunit;

namespace WaveConverter.Tests
{
    public class ConverterTests : IDisposable
    {
        private const int Frames = 3000, Rate = 32000;
        /// <summary>
        /// A unique directory per test class instance; xUnit makes one instance per test case, and
        /// Dispose deletes it with everything written into it.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "wcv" + Guid.NewGuid().ToString("N"));

        public ConverterTests() { Directory.CreateDirectory(dir); }
        public void Dispose() { Directory.Delete(dir, true); }

        /// <summary>Sine tones with a little noise, one different tone per channel.</summary>
        private static short[][] Signal(int channels)
        {
            var random = new Random(channels);
            // Channel ch is a sine stepping 0.05 + 0.03 * ch radians per frame at amplitude 12000,
            // so the channels differ and a swapped channel fails the comparison.
            return Enumerable.Range(0, channels).Select(ch => Enumerable.Range(0, Frames).Select(i =>
                (short)(12000 * Math.Sin(i * (0.05 + 0.03 * ch)) + random.Next(-300, 300))).ToArray()).ToArray();
        }

        private string WriteWav(string name, short[][] s)
        {
            var path = Path.Combine(dir, name);
            using (var w = new BinaryWriter(File.Create(path)))
            {
                int ch = s.Length, size = Frames * ch * 2;
                // The RIFF size 36 + size counts "WAVE", the 24-byte fmt chunk and the 8-byte data
                // header.
                w.Write("RIFF".ToCharArray()); w.Write(36 + size); w.Write("WAVEfmt ".ToCharArray());
                w.Write(16); w.Write((short)1); w.Write((short)ch); w.Write(Rate); w.Write(Rate * ch * 2);
                w.Write((short)(ch * 2)); w.Write((short)16); w.Write("data".ToCharArray()); w.Write(size);
                for (int i = 0; i < Frames; i++) foreach (var c in s) w.Write(c[i]);
            }
            return path;
        }

        private string WriteAiff(string name, short[][] s)
        {
            var path = Path.Combine(dir, name);
            using (var w = new BinaryWriter(File.Create(path)))
            {
                // AIFF is big-endian: be32 reverses the bytes BitConverter gives and be16 writes
                // the high byte first.
                Action<int> be32 = v => w.Write(BitConverter.GetBytes(v).Reverse().ToArray());
                Action<int> be16 = v => w.Write(new[] { (byte)(v >> 8), (byte)v });
                int size = Frames * s.Length * 2;
                // FORM size: 4 for "AIFF", 26 for the COMM chunk with its 18-byte body, 16 for the
                // SSND header with its offset and block size, then the samples.
                w.Write("FORM".ToCharArray()); be32(4 + 26 + 16 + size); w.Write("AIFFCOMM".ToCharArray()); be32(18);
                be16(s.Length); be32(Frames); be16(16);
                // 32000 as an 80-bit IEEE extended: exponent 16383 + 14, mantissa 32000 << 49.
                be16(16383 + 14); be32(unchecked((int)0xFA000000)); be32(0);
                w.Write("SSND".ToCharArray()); be32(8 + size); be32(0); be32(0);
                for (int i = 0; i < Frames; i++) foreach (var c in s) be16(c[i]);
            }
            return path;
        }

        /// <summary>
        /// Ten cases: each of the four encodings with and without loop on the stereo WAV, plus an
        /// unlooped mono PCM8 and a looped AIFF in DSP ADPCM.
        /// </summary>
        public static readonly object[][] Cases =
            (from enc in new[] { "--pcm16", "--pcm8", "--dspadpcm", "--imaadpcm" }
             from loop in new[] { false, true }
             select new object[] { enc, "stereo.wav", loop })
            .Concat(new[] { new object[] { "--pcm8", "mono.wav", false }, new object[] { "--dspadpcm", "stereo.aif", true } }).ToArray();

        /// <summary>
        /// Each encoding for a stereo WAV with and without loop points, plus a mono WAV and an AIFF: the
        /// header, the channel table and the samples decoded back. A loop start moves up to the
        /// codec's alignment (256 frames for PCM, 896 for ADPCM) and the loop head is repeated after
        /// the loop end for the shift plus 128 frames.
        /// </summary>
        [Theory, MemberData(nameof(Cases))]
        public void ConvertsEachEncoding(string enc, string input, bool loop)
        {
            var s = Signal(input.StartsWith("mono") ? 1 : 2);
            var inPath = input.EndsWith(".aif") ? WriteAiff(input, s) : WriteWav(input, s);
            var outPath = Path.Combine(dir, "out", "x.bcwav");
            var args = new[] { enc, "-o", outPath, inPath };
            // For the AIFF the loop end is "end", which the expectations below take as all 3000
            // frames.
            if (loop) args = new[] { "--loopStart", "1000", "--loopEnd", input.EndsWith(".aif") ? "end" : "2500" }.Concat(args).ToArray();
            Assert.True(new ConsoleApplication().Run(args));

            var cwav = new CwavReader(outPath);
            int align = enc.Contains("adpcm") ? 896 : 256, loopEnd = input.EndsWith(".aif") ? Frames : 2500;
            // PCM: 1000 % 256 = 232, so start = 1024, end = 2524 and 2652 frames are decoded;
            // ADPCM: 1000 % 896 = 104, so start = 1792, end = 3292, frames = 3420.
            int start = loop ? 1000 + align - 1000 % align : 0, end = loop ? loopEnd + start - 1000 : Frames;
            int frames = loop ? end + 128 : Frames;
            Assert.Equal(Array.IndexOf(new[] { "--pcm8", "--pcm16", "--dspadpcm", "--imaadpcm" }, enc), cwav.Encoding);
            Assert.Equal(new object[] { Rate, loop, start, end }, new object[] { cwav.SampleRate, cwav.IsLoop, cwav.LoopStart, cwav.LoopEnd });
            Assert.Equal(s.Length, cwav.Samples.Length);
            for (int ch = 0; ch < s.Length; ch++)
            {
                // Past the loop end the expected signal wraps back into the input loop from frame
                // 1000; with loop end 2500, frame 2500 expects s[1000].
                var expected = Enumerable.Range(0, frames).Select(i => i < loopEnd || !loop ? s[ch][i] : s[ch][1000 + (i - loopEnd) % (loopEnd - 1000)]).ToArray();
                // For IMA, Decode also fills ImaStates, which the loop check below reads.
                var decoded = cwav.Decode(ch, frames);
                Assert.Equal(new[] { 0, 0, 0x300, 0x301 }[cwav.Encoding], cwav.AdpcmType[ch]);
                // PCM8 keeps only the high byte, so the expected low 8 bits are cleared; the
                // arithmetic shift turns -1 into -256.
                if (cwav.Encoding == 1) Assert.Equal(expected, decoded);
                else if (cwav.Encoding == 0) Assert.Equal(expected.Select(v => (short)(v >> 8 << 8)), decoded);
                else
                {
                    // The lossy codecs pass on RMS error, at most 100 for DSP and 800 for IMA.
                    double rms = Math.Sqrt(expected.Zip(decoded, (a, b) => (double)(a - b) * (a - b)).Average());
                    Assert.InRange(rms, 0, enc == "--dspadpcm" ? 100 : 800);
                }
                if (loop && cwav.Encoding == 2)
                {
                    // Loop context: the header of the frame at the loop start and the history there.
                    int info = cwav.Adpcm[ch];
                    // A DSP frame packs 14 samples into 8 bytes, so start / 14 * 8 is the frame
                    // holding the loop start (1792 / 14 = 128, byte 1024); its header byte and the
                    // two samples before start must match the stored loop context.
                    Assert.Equal(cwav.Bytes[cwav.Samples[ch] + start / 14 * 8], cwav.U16(info + 0x26));
                    Assert.Equal(new[] { decoded[start - 1], decoded[start - 2] }, new[] { cwav.S16(info + 0x28), cwav.S16(info + 0x2A) });
                }
                if (loop && cwav.Encoding == 3)
                {
                    int info = cwav.Adpcm[ch];
                    // The stored IMA loop state must be the decoder's (predictor, step index) just
                    // before the loop start sample.
                    Assert.Equal(cwav.ImaStates[start], new int[] { cwav.S16(info + 4), cwav.Bytes[info + 6] });
                }
            }
        }

        /// <summary>Without -o the output goes beside the input, named after the encoding.</summary>
        [Fact]
        public void DefaultOutputNameAndUpdateOption()
        {
            // Without -o the output goes next to the input, and with no encoding option it is DSP
            // ADPCM.
            var inPath = WriteWav("a.wav", Signal(1));
            var outPath = Path.Combine(dir, "a.dspadpcm.bcwav");
            Assert.True(new ConsoleApplication().Run(new[] { "-u", inPath }));
            Assert.Equal(2, new CwavReader(outPath).Encoding);

            // -u skips an output newer than its input, and converts again once the input is newer.
            File.WriteAllBytes(outPath, new byte[0]);
            File.SetLastWriteTime(inPath, DateTime.Now.AddHours(-1));
            Assert.True(new ConsoleApplication().Run(new[] { "-u", inPath }));
            Assert.Equal(0, new FileInfo(outPath).Length);
            File.SetLastWriteTime(inPath, DateTime.Now.AddHours(1));
            Assert.True(new ConsoleApplication().Run(new[] { "--update", inPath }));
            Assert.Equal(2, new CwavReader(outPath).Encoding);
        }

        /// <summary>Help, a missing input and a bad option each end with exit code 1.</summary>
        [Theory]
        [InlineData("-h", "Usage:", "")]
        [InlineData("nothere.wav", "", "No such file or directory. \"nothere.wav\"")]
        [InlineData("--bogus x.wav", "Usage:", "Invalid parameter")]
        [InlineData("--loopStart -5 x.wav", "Usage:", "Invalid parameter")]
        [InlineData("-v", "Usage:", "The file is not specified.")]
        [InlineData("bad.wav", "", "The converter failed.")]
        public void CommandLineErrors(string args, string stdout, string stderr)
        {
            // Not a WAV, so the conversion itself fails after the file is found.
            File.WriteAllText(Path.Combine(dir, "bad.wav"), "not a wave file");
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ctr_WaveConverter32.exe");
            // Runs the built executable under mono in the temporary directory, so relative names
            // resolve there and the exit code and both streams can be checked.
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + args)
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = dir
            };
            using (var p = Process.Start(info))
            {
                string output = p.StandardOutput.ReadToEnd(), error = p.StandardError.ReadToEnd();
                p.WaitForExit();
                Assert.Equal(1, p.ExitCode);
                // An empty expected string matches any output, leaving that stream unchecked.
                Assert.Contains(stdout, output);
                Assert.Contains(stderr, error);
            }
        }
    }
}
