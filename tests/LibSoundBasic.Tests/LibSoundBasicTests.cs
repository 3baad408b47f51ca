/*
 * Builds small WAV and AIFF files byte by byte in a per-test temporary directory and checks the
 * LibSoundBasic readers, writers and helpers and the SimpleWavConverter executable against them.
 * Put and Pcm encode samples, Wav and Aiff add headers and pass the bytes to Save, and Convert
 * runs the executable through Run and reads its output back.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using LibSoundBasic;
using Xunit;

public class LibSoundBasicTests
{
    /// <summary>
    /// xUnit creates a new instance for every test, so each test gets its own fresh directory and
    /// fixed file names such as out.wav cannot collide.
    /// </summary>
    readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

    // Writes v in n bytes, little- or big-endian.
    static void Put(BinaryWriter w, long v, int n, bool be = false)
    {
        // Byte i holds bits 8*i upward, or the same bytes in reverse for big-endian: v = 0x1234, n
        // = 2 gives 34 12 or 12 34; negative values come out in two's complement.
        for (int i = 0; i < n; i++) w.Write((byte)(v >> (8 * (be ? n - 1 - i : i))));
    }

    /// <summary>
    /// Interleaves channels frame by frame: each function maps a frame index to that channel's
    /// sample, giving L0 R0 L1 R1 and so on.
    /// </summary>
    static byte[] Pcm(int frames, int bits, bool be, params Func<int, int>[] ch)
    {
        var m = new MemoryStream(); var w = new BinaryWriter(m);
        for (int i = 0; i < frames; i++) foreach (var f in ch) Put(w, f(i), bits / 8, be);
        return m.ToArray();
    }

    string Wav(string name, int ch, int rate, byte[] data, int bits = 16, uint[] loop = null)
    {
        var m = new MemoryStream(); var w = new BinaryWriter(m);
        // The RIFF size counts all bytes after its own field: WAVE, the 24-byte fmt chunk and the
        // 8-byte data header make 36, plus the samples, plus 68 for an 8-byte smpl header and its
        // 60-byte body.
        w.Write(Encoding.ASCII.GetBytes("RIFF")); Put(w, 36 + data.Length + (loop == null ? 0 : 68), 4);
        w.Write(Encoding.ASCII.GetBytes("WAVEfmt ")); Put(w, 16, 4); Put(w, 1, 2); Put(w, ch, 2); Put(w, rate, 4);
        Put(w, rate * ch * bits / 8, 4); Put(w, ch * bits / 8, 2); Put(w, bits, 2);
        w.Write(Encoding.ASCII.GetBytes("data")); Put(w, data.Length, 4); w.Write(data);
        if (loop != null)
        {
            w.Write(Encoding.ASCII.GetBytes("smpl")); Put(w, 60, 4);
            // The 1 declares one sample loop, whose start and end fields take loop[0] and loop[1].
            foreach (long v in new long[] { 0, 0, 0, 60, 0, 0, 0, 1, 0, 0, 0, loop[0], loop[1], 0, 0 }) Put(w, v, 4);
        }
        return Save(name, m);
    }

    string Aiff(string name, int ch, int bits, int rate, byte[] data)
    {
        var m = new MemoryStream(); var w = new BinaryWriter(m);
        // FORM size: 4 for AIFF, 8 + 18 for COMM, 8 + 8 for the SSND header with its offset and
        // block-size words, plus the samples.
        w.Write(Encoding.ASCII.GetBytes("FORM")); Put(w, 46 + data.Length, 4, true);
        w.Write(Encoding.ASCII.GetBytes("AIFFCOMM")); Put(w, 18, 4, true);
        Put(w, ch, 2, true); Put(w, data.Length / (ch * bits / 8), 4, true); Put(w, bits, 2, true);
        // The rate is stored as an 80-bit extended float; e ends as the index of the rate's top
        // bit, so 8000 gives e = 12 because 8000 >> 12 is 1.
        int e = 0; while ((rate >> e) > 1) e++;
        // Exponent 16383 + e, then the rate shifted so that top bit lands on bit 31 (8000 << 19),
        // then four zero bytes for the rest of the mantissa.
        Put(w, 16383 + e, 2, true); Put(w, (long)rate << (31 - e), 4, true); Put(w, 0, 4);
        w.Write(Encoding.ASCII.GetBytes("SSND")); Put(w, 8 + data.Length, 4, true); Put(w, 0, 8); w.Write(data);
        return Save(name, m);
    }

    string Save(string name, MemoryStream m)
    {
        string path = Path.Combine(dir, name);
        File.WriteAllBytes(path, m.ToArray());
        return path;
    }

    // Runs SimpleWavConverter.exe (Mono starts a managed exe itself) and returns its exit code.
    static int Run(out string output, params string[] args)
    {
        // Each argument is wrapped in quotes so temporary paths with spaces stay one argument.
        var psi = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SimpleWavConverter.exe"),
            string.Join(" ", args.Select(a => "\"" + a + "\""))) { UseShellExecute = false, RedirectStandardOutput = true };
        using (var p = Process.Start(psi))
        {
            // Reading all output before WaitForExit keeps the child from blocking on a full pipe.
            output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return p.ExitCode;
        }
    }

    /// <summary>
    /// Every conversion writes the same out.wav; a nonzero exit code or an unreadable result fails
    /// the test before any value is checked.
    /// </summary>
    SoundData Convert(string input, params string[] options)
    {
        string outFile = Path.Combine(dir, "out.wav"), text;
        Assert.Equal(0, Run(out text, new[] { input, "-o", outFile }.Concat(options).ToArray()));
        var data = new SoundData();
        Assert.True(data.ReadFile(outFile));
        return data;
    }

    [Fact]
    public void ConvertsStereoWavTo22050MonoAtHalfVolume()
    {
        // Left is i and right -i, so an average would be all zeros; expecting n means output
        // sample n comes from the left value 2n at input frame 2n, halved by -v 50.
        var d = Convert(Wav("in.wav", 2, 44100, Pcm(8820, 16, false, i => i, i => -i)), "-f", "22050", "-c", "1", "-v", "50");
        Assert.Equal(new[] { 22050, 1, 4410 }, new[] { d.SampleRate, d.ChannelNum, d.Samples });
        Assert.Equal(Enumerable.Range(0, 4410).Select(n => (double)n), d[0]);
    }

    [Fact]
    public void ConvertsStereoAiffToWav()
    {
        var d = Convert(Aiff("in.aif", 2, 16, 8000, Pcm(100, 16, true, i => -1000 - 2 * i, i => 3000)), "-v", "50");
        Assert.Equal(new[] { 8000, 2, 100, 16 }, new[] { d.SampleRate, d.ChannelNum, d.Samples, d.Bit });
        // Frame 99 left is -1000 - 198 = -1198, halved to -599; right is always 3000, halved to
        // 1500.
        Assert.Equal(-599, d[0][99]);
        Assert.All(d[1], v => Assert.Equal(1500, v));
    }

    [Fact]
    public void NoInputPrintsUsage()
    {
        string text;
        Assert.Equal(255, Run(out text));
        Assert.Contains("Usage:", text);
    }

    [Fact]
    public void SecondsCutLengthAndKeepLoopPointsInTime()
    {
        string outFile = Path.Combine(dir, "cut.wav"), text;
        Run(out text, Wav("loop.wav", 1, 8000, Pcm(16000, 16, false, i => i % 1000), 16, new uint[] { 2000, 6000 }), "-o", outFile, "-f", "4000", "-s", "1");
        var info = new SoundInfo();
        info.ReadFile(outFile);
        // Two seconds at 8000 Hz cut to one second at 4000 Hz give 4000 frames, and loop frames
        // 2000 and 6000 (0.25 s and 0.75 s) become 1000 and 3000.
        Assert.Equal(new uint[] { 4000, 1000, 3000 }, new[] { info.sampleNum, info.loopStart, info.loopEnd });
    }

    [Fact]
    public void TwoChannelsFromMonoRepeatTheChannel()
    {
        var d = Convert(Wav("mono.wav", 1, 8000, Pcm(50, 16, false, i => i * 7)), "-c", "2");
        Assert.Equal(2, d.ChannelNum);
        Assert.Equal(d[0], d[1]);
        Assert.Equal(49 * 7, d[1][49]);
    }

    [Fact]
    public void UpperCaseExtensionIsRead()
    {
        var info = new SoundInfo();
        Assert.True(info.ReadFile(Wav("UP.WAV", 1, 8000, Pcm(10, 16, false, i => i))));
        Assert.Equal(new uint[] { 1, 8000, 10 }, new[] { info.channel, info.sampleRate, info.sampleNum });
    }

    [Fact]
    public void EightBitWaveIsWrittenWithOffset()
    {
        string path = Path.Combine(dir, "8.wav");
        SaveSoundFile.CreateWaveFile(path, new double[] { -128, -1, 0, 127 }, new SaveSoundFile.CreateArg { channel = 1, bits = 8, sampleRate = 8000 });
        // 8-bit WAV samples are unsigned with zero at 128, so -128, -1, 0, 127 become 0, 127, 128,
        // 255; the 44 skipped bytes are the RIFF, fmt and data headers.
        Assert.Equal(new byte[] { 0, 127, 128, 255 }, File.ReadAllBytes(path).Skip(44).ToArray());
    }

    [Fact]
    public void MonoOverloadWithDefaultArgumentWritesOneChannel()
    {
        string path = Path.Combine(dir, "mono.wav");
        SaveSoundFile.CreateWaveFile(path, new double[] { 1, 2, 3, 4 }, new SaveSoundFile.CreateArg { sampleRate = 8000 });
        var info = new SoundInfo();
        Assert.True(info.ReadFile(path));
        Assert.Equal(new uint[] { 1, 4 }, new uint[] { info.channel, info.sampleNum });
    }

    [Fact]
    public void FmtExtensionBytesAreRead()
    {
        byte[] wav = File.ReadAllBytes(Wav("ext.wav", 1, 8000, Pcm(4, 16, false, i => i)));
        var m = new MemoryStream(); var w = new BinaryWriter(m);
        // Rebuilds the file with a 20-byte fmt chunk: the original header up to the fmt id, size
        // 20, the 16-byte fmt body, an extension size of 2 and two zero bytes, then the data
        // chunk.
        w.Write(wav, 0, 16); Put(w, 20, 4); w.Write(wav, 20, 16); Put(w, 2, 2); Put(w, 0, 2); w.Write(wav, 36, wav.Length - 36);
        // The stream wraps ext at offset 4, so this write patches the RIFF size in place to the
        // new length minus 8.
        byte[] ext = m.ToArray(); Put(new BinaryWriter(new MemoryStream(ext, 4, 4)), ext.Length - 8, 4);
        var info = new SoundInfo();
        Assert.True(info.ReadFile(Save("ext20.wav", new MemoryStream(ext))));
        Assert.Equal(new uint[] { 1, 8000, 4 }, new[] { info.channel, info.sampleRate, info.sampleNum });
    }

    [Fact]
    public void AiffReadAfterLoopedWavHasNoLoop()
    {
        var info = new SoundInfo();
        Assert.True(info.ReadFile(Wav("loop.wav", 1, 8000, Pcm(100, 16, false, i => i), 16, new uint[] { 10, 90 })));
        Assert.True(info.isLoop);
        // The same SoundInfo is reused, so reading the AIFF must clear the loop state left by the
        // WAV.
        Assert.True(info.ReadFile(Aiff("plain.aif", 1, 16, 8000, Pcm(100, 16, true, i => i))));
        Assert.Equal(new object[] { false, 0u, 0u }, new object[] { info.isLoop, info.loopStart, info.loopEnd });
    }

    [Theory]
    [InlineData(8)]
    [InlineData(16)]
    [InlineData(24)]
    public void StereoBigEndianSamplesAreSigned(int bits)
    {
        var d = new SoundData();
        Assert.True(d.ReadFile(Aiff("s.aif", 2, bits, 8000, Pcm(2, bits, true, i => -3 - i, i => 5))));
        // At every width the big-endian bytes of -3 and -4 must come back sign-extended.
        Assert.Equal(new double[] { -3, -4, 5, 5 }, d[0].Concat(d[1]));
    }
    // Each little-endian 8-bit writer (mono, offset overload, stereo) is the inverse of the reader's minus 128.
    [Theory]
    [InlineData("mono")]
    [InlineData("offset")]
    [InlineData("stereo")]
    public void LittleEndianEightBitWritersRoundTrip(string writer)
    {
        var le = Utility.EndianType.LITTLE_ENDIAN;
        double[] src = { -128, 0, 127 }, l = new double[3], r = new double[3];
        byte[] bytes = new byte[writer == "stereo" ? 6 : 3];
        if (writer == "mono") Utility.ChangeSoundArrayType(src, 8, bytes, 8, le);
        if (writer == "offset") Utility.ChangeSoundArrayType(new double[] { 5 }.Concat(src).ToArray(), 1, 3, 8, bytes, 8, le);
        if (writer == "stereo") { Utility.ChangeSoundArrayType(src, src, 8, bytes, 8, le); Utility.ChangeSoundArrayType(bytes, 0, 3, 8, l, r, le); }
        else { Utility.ChangeSoundArrayType(bytes, 0, 3, 8, l, le); r = src; }
        Assert.Equal(src.Concat(src), l.Concat(r));
    }

    // The big-endian stereo writer puts left first in each frame, as the reader expects.
    [Theory]
    [InlineData(8, 8)]
    [InlineData(16, 16)]
    [InlineData(24, 16)]
    [InlineData(24, 24)]
    [InlineData(32, 16)]
    [InlineData(32, 32)]
    public void BigEndianStereoWriterRoundTrips(int srcBits, int dstBits)
    {
        var be = Utility.EndianType.BIG_ENDIAN;
        double[] l = new double[1], r = new double[1];
        byte[] bytes = new byte[dstBits / 4];
        // Inputs are pre-shifted by the width difference so narrowing returns -3 and 5: for 24 to
        // 16 bits, -3 << 8 = -768 becomes -3.
        Utility.ChangeSoundArrayType(new double[] { -3 << (srcBits - dstBits) }, new double[] { 5 << (srcBits - dstBits) }, srcBits, bytes, dstBits, be);
        Utility.ChangeSoundArrayType(bytes, 0, 1, dstBits, l, r, be);
        Assert.Equal(new double[] { -3, 5 }, l.Concat(r));
    }

    [Theory]
    [InlineData("a.b.wav", "a.b")]
    [InlineData("noext", "noext")]
    public void FileNameOnlyDropsTheLastExtension(string name, string expected)
    {
        Assert.Equal(expected, Utility.GetFileNameOnly(name));
    }

    // A chunk header that would run past the buffer end from offset is not found (-1), not an exception.
    [Fact]
    public void ChunkScanStaysInsideTheBuffer()
    {
        // Twelve bytes: RIFF, a size of 4, RIFF; at offset 8 the id matches but only 4 of its 8
        // header bytes remain.
        byte[] buffer = Encoding.ASCII.GetBytes("RIFF\x04\0\0\0RIFF");
        Assert.Equal(-1, Utility.GetChunkData(buffer, 8, "RIFF", Utility.EndianType.LITTLE_ENDIAN));
    }

    [Fact]
    public void LoudnessRateBringsASineToTheTarget()
    {
        Func<double, SoundData> sine = a =>
        {
            var data = new SoundData();
            Assert.True(data.ReadFile(Wav("s" + a + ".wav", 1, 48000,
                Pcm(48000, 16, false, n => (int)(a * 32767 * Math.Sin(2 * Math.PI * 1000 * n / 48000.0))))));
            return data;
        };
        var checker = new LoudnessChecker();
        double half = checker.calcLoundness(sine(0.5));
        // A 1 kHz sine at half scale lies near -9 (full scale gives about -3).
        Assert.InRange(half, -10.0, -8.0);
        double rate = checker.getTargetVolumeRate(half, -24);
        // With the amplitude scaled by the returned rate the loudness must read -24 after rounding
        // to one decimal place.
        Assert.Equal(-24, checker.calcLoundness(sine(0.5 * rate)), 1);
    }
}
