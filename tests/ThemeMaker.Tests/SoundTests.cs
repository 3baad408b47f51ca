/*
 * Builds a one-channel 16-bit PCM WAV and has the BGM converter write a sound project and sound
 * set for it through reflection. It then reopens the project through the sound foundation's Ctr
 * readers to check the stream sound, its track and its player. Finally it runs the project
 * converter in a separate process and expects a .bcstm under output/stream.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using BraraTia.SoundFoundation;
using BraraTia.SoundFoundation.Documents;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundProjectConverter;
using Xunit;

namespace ThemeMaker.Tests
{
    public class SoundTests
    {
        static readonly Assembly ThemeMaker = typeof(ThemeBinaryConverter.YamlData).Assembly;

        /// <summary>
        /// Looks up a public or non-public instance method by name alone, so an overloaded name
        /// makes GetMethod throw AmbiguousMatchException.
        /// </summary>
        static object Call(object o, string method, params object[] args)
        {
            return o.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
        }

        // ThemeBgmConverter.Convert writes theme.cspj and theme.csst side by side: 006 opens them as a
        // Ctr project with one stream sound "bgm" on the chosen file, played by DEFAULT_PLAYER, and
        // the sound project converter (005, run with Convert's "-v") writes output/stream/bgm.bcstm,
        // the file Convert copies.
        [Fact]
        public void BgmSoundProjectOpensIn006AndConvertsWith005()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            // The space and ampersand in the name check that the path is written into the project
            // files and read back exactly, since the assertions below compare it character for
            // character.
            string wav = Path.Combine(dir, "a & b.wav");
            using (var w = new BinaryWriter(File.Create(wav)))
            {
                // RIFF size 36 + 8000 is "WAVE" (4) + fmt chunk with header (24) + data header (8)
                // + the 8000 sample bytes.
                w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + 8000); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                // fmt chunk: 16 bytes, format 1 (PCM), 1 channel, 32000 Hz, byte rate 32000 * 2 =
                // 64000, block align 2, 16 bits per sample.
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(32000); w.Write(64000); w.Write((short)2); w.Write((short)16);
                w.Write(Encoding.ASCII.GetBytes("data")); w.Write(8000);
                // 4000 samples of 2 bytes fill the declared 8000 data bytes, a 0.125 s sine whose
                // peak of 8000 stays inside short range.
                for (int i = 0; i < 4000; i++) { w.Write((short)(8000 * Math.Sin(i * 0.1))); }
            }
            string project = Path.Combine(dir, "theme.cspj");
            object bgm = Activator.CreateInstance(ThemeMaker.GetType("ThemeMaker.ThemeBgmConverter"));
            Call(bgm, "CreateProjectFile", project);
            Call(bgm, "CreateCsstFile", Path.Combine(dir, "theme.csst"), wav);

            // Both the project and the sound set need a factory and a reader registered, or Open
            // cannot load the .csst that the .cspj refers to.
            var traits = new DocumentServiceTraits();
            traits.DocumentFactorys.Add(new SoundProjectDocumentFactoryCtr());
            traits.DocumentFactorys.Add(new SoundSetDocumentFactoryCtr());
            traits.DocumentReaders.Add(new SoundProjectDocumentReaderCtr());
            traits.DocumentReaders.Add(new SoundSetDocumentReaderCtr());
            var service = new SoundProjectService(new DocumentService(traits), new SoundIntermediateOutputTraits()
            {
                SoundProjectDocumentTypeName = PlatformCtr.SoundProjectDocument,
                SoundSetDocumentTypeName = PlatformCtr.SoundSetDocument,
            });
            service.Open(project);
            Assert.False(service.Project.DoWarnUnreferenedItems);
            StreamSound stream = Assert.Single(service.StreamSounds);
            // The sound and its single track must both carry the full WAV path.
            Assert.Equal(new[] { "bgm", wav, wav, "DEFAULT_PLAYER" },
                new[] { stream.Name, stream.FilePath, ((StreamSoundTrack)Assert.Single(stream.Children)).FilePath, stream.PlayerReference });
            Assert.Equal("DEFAULT_PLAYER", Assert.Single(service.Players).Name);
            service.Close();

            // The assembly path and project path are quoted because temp paths can contain spaces.
            var start = new ProcessStartInfo("mono", "\"" + typeof(ConsoleApplication).Assembly.Location + "\" -v \"" + project + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            using (Process process = Process.Start(start))
            {
                // Standard output is read to the end before WaitForExit, so a full pipe buffer
                // cannot block the child while the test waits.
                string log = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // The converter's log becomes the failure message when the .bcstm is missing.
                Assert.True(File.Exists(Path.Combine(dir, "output", "stream", "bgm.bcstm")), log);
            }
            Directory.Delete(dir, true);
        }
    }
}
