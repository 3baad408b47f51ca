using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Xunit;

namespace ThemeMaker.Tests
{
    public class SoundTests
    {
        static readonly Assembly ThemeMaker = typeof(ThemeBinaryConverter.YamlData).Assembly;

        static object Call(object o, string method, params object[] args)
        {
            return o.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
        }

        // ThemeBgmConverter.Convert writes theme.cspj and theme.csst side by side for the sound
        // project converter (005): Ctr files in 006's format, with one stream sound "bgm" on the
        // chosen file, played by DEFAULT_PLAYER, converted into output/stream.
        // (006's SoundProjectService does not open them yet: it rejects the nameless SoundSet and
        // StreamSoundTrack and the pan curve text "Sqrt(-3dB)".)
        [Fact]
        public void BgmSoundProjectIsACtrProjectFor005()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            string wav = Path.Combine(dir, "a & b.wav");
            string project = Path.Combine(dir, "theme.cspj"), soundSet = Path.Combine(dir, "theme.csst");
            object bgm = Activator.CreateInstance(ThemeMaker.GetType("ThemeMaker.ThemeBgmConverter"));
            Call(bgm, "CreateProjectFile", project);
            Call(bgm, "CreateCsstFile", soundSet, wav);
            XNamespace ns = "BraraTia.SoundFoundation.FileFormats.BraraTia";
            XDocument cspj = XDocument.Load(project), csst = XDocument.Load(soundSet);
            Assert.Equal(new[] { "Ctr", "Ctr" }, new[] { cspj.Root, csst.Root }.Select(e => e.Attribute("Platform").Value));
            Assert.Equal(new[] { ns + "SoundProject", ns + "SoundSet" }, new[] { cspj.Root.Name, csst.Root.Name });
            Assert.Equal("theme.csst", cspj.Descendants(ns + "ProjectSoundSet").Single().Element(ns + "Parameters").Element(ns + "FilePath").Value);
            Assert.Equal(new[] { "stream", "output" }, new[] { "ExternalFileDirectoryPath", "OutputDirectoryPath" }.Select(n => cspj.Descendants(ns + n).Single().Value));
            XElement stream = csst.Descendants(ns + "StreamSound").Single();
            Assert.Equal("bgm", stream.Attribute("Name").Value);
            Assert.Equal(new[] { wav, wav }, stream.Descendants(ns + "FilePath").Select(e => e.Value));
            Assert.Equal("Adpcm", stream.Descendants(ns + "WaveEncoding").Single().Value);
            Assert.Equal(csst.Descendants(ns + "Player").Single().Attribute("Name").Value, stream.Descendants(ns + "PlayerReference").Single().Attribute("Target").Value);
        }

        // Mo.Spectrum: FFT, cepstrum and pitch of a 200 Hz pulse train at 16 kHz (13 pulses in the
        // frame, so the first bin is 13).
        [Fact]
        public void SpectrumFindsThePitch()
        {
            object spectrum = Activator.CreateInstance(ThemeMaker.GetType("Mo.Spectrum"), true);
            Call(spectrum, "Initialize", 512);
            Call(spectrum, "Fft", Enumerable.Range(0, 1024).Select(n => n % 80 == 0 ? 1.0 : 0.0).ToArray());
            Assert.Equal(13, ((double[])spectrum.GetType().GetProperty("m_Spectrum").GetValue(spectrum))[0], 9);
            Call(spectrum, "ConvCepstrum");
            Call(spectrum, "EstimatePitch", 16000);
            Assert.Equal(200.0, (double)spectrum.GetType().GetProperty("m_Pitch").GetValue(spectrum), 0);
        }
    }
}
