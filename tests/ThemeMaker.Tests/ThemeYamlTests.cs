/*
 * Writes a version number and two sound entries with the theme writer's private methods, then
 * reads them back with the theme reader. Both classes are reached only through reflection on the
 * theme maker assembly. The same base folder is passed to writer and reader, so a file path below
 * it makes a round trip through its relative form.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace ThemeMaker.Tests
{
    public class ThemeYamlTests
    {
        static readonly Assembly ThemeMaker = typeof(ThemeBinaryConverter.YamlData).Assembly;

        /// <summary>
        /// Finds public and non-public instance methods by name alone, so an overloaded name would
        /// make GetMethod throw.
        /// </summary>
        static object Call(object o, string method, params object[] args)
        {
            return o.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
        }

        /// <summary>
        /// Creates the nested SoundContent type and fills its three properties; isChange is passed
        /// as a bool?.
        /// </summary>
        static object Sound(string filePath, uint volume, bool isChange)
        {
            object sound = Activator.CreateInstance(ThemeMaker.GetType("ThemeMaker.SoundTheme+SoundContent"));
            sound.GetType().GetProperty("filePath").SetValue(sound, filePath);
            sound.GetType().GetProperty("volume").SetValue(sound, volume);
            sound.GetType().GetProperty("isChange").SetValue(sound, (bool?)isChange);
            return sound;
        }

        // The parts of ThemeWriter.writeYaml that run without WPF (numbers and sound entries; the
        // theme's colours are WPF Colors) read back equal by ThemeReader: a sound file below the
        // yaml's folder is written relative to it, an unset one empty.
        [Fact]
        public void SoundEntriesWrittenByThemeWriterAreReadBackEqual()
        {
            // The folder ends in a directory separator and serves as the base folder for both
            // writing and reading the sound paths.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + Path.DirectorySeparatorChar;
            string bgm = Path.Combine(dir, "sound", "bgm.wav");
            Directory.CreateDirectory(Path.GetDirectoryName(bgm));
            string yaml = Path.Combine(dir, "theme.yaml");
            object writer = Activator.CreateInstance(ThemeMaker.GetType("ThemeMaker.ThemeWriter"));
            // Disposing the writer flushes and closes the file before it is read back.
            using (var text = new StreamWriter(yaml))
            {
                Call(writer, "writeYamlUInt", text, 5u, "Version");
                Call(writer, "writeSoundContent", text, Sound(bgm, 80, true), "BGM", dir, false);
                Call(writer, "writeSoundContent", text, Sound("", 100, false), "ScrollSE", dir, false);
            }
            // The BGM entry must hold the path relative to the base folder, indented by two spaces
            // and ending in "\n", using the platform's separator.
            Assert.Contains("  filePath: " + Path.Combine("sound", "bgm.wav") + "\n", File.ReadAllText(yaml));

            object reader = Activator.CreateInstance(ThemeMaker.GetType("ThemeMaker.ThemeReader"), yaml);
            Assert.Equal(5u, Call(reader, "getUint", "Version"));
            foreach (object[] expected in new[] { new object[] { "BGM", bgm, 80u, true }, new object[] { "ScrollSE", "", 100u, false } })
            {
                // Given the same base folder, the relative path resolves back to the full bgm
                // path, and the empty ScrollSE path stays empty.
                object sound = Call(reader, "getSoundContentSet", expected[0], dir);
                Assert.Equal(expected[1], sound.GetType().GetProperty("filePath").GetValue(sound));
                Assert.Equal(expected[2], sound.GetType().GetProperty("volume").GetValue(sound));
                Assert.Equal(expected[3], sound.GetType().GetProperty("isChange").GetValue(sound));
            }
        }
    }
}
