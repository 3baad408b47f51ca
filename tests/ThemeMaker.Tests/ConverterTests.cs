using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ThemeBinaryConverter;
using Xunit;

namespace ThemeMaker.Tests
{
    public class ConverterTests
    {
        static readonly Assembly ThemeMaker = typeof(YamlData).Assembly;

        // A bottom-up 32- or 24-bit BMP with an info header of the given size whose top-left pixel
        // is (b, g, r), for Bmp2Tga.
        internal static void Bmp(string path, int w, int h, byte b, byte g, byte r, int header = 40, int bpp = 32)
        {
            int stride = (w * bpp + 31) / 32 * 4;
            var bmp = new byte[14 + header + h * stride];
            bmp[0] = (byte)'B'; bmp[1] = (byte)'M';
            int[] fields = { 2, bmp.Length, 10, 14 + header, 14, header, 18, w, 22, h, 34, h * stride };
            for (int i = 0; i < fields.Length; i += 2) BitConverter.GetBytes(fields[i + 1]).CopyTo(bmp, fields[i]);
            bmp[26] = 1; bmp[28] = (byte)bpp;
            int top = 14 + header + (h - 1) * stride;
            bmp[top] = b; bmp[top + 1] = g; bmp[top + 2] = r;
            File.WriteAllBytes(path, bmp);
            object bmp2tga = Activator.CreateInstance(ThemeMaker.GetType("Bmp2Tga.Converter"), true);
            bmp2tga.GetType().GetMethod("Run").Invoke(bmp2tga, new object[] { path, true });
        }

        // What Converter.Run does below the compressor: root folder, YamlData, ThemeData,
        // exportBinary, then body.dat / info.dat / icon.ctpk into the output folder.
        static string Export(string dir, string yamlText)
        {
            string yamlPath = Path.Combine(dir, "theme.yaml");
            File.WriteAllText(yamlPath, yamlText);
            Type converter = ThemeMaker.GetType("ThemeBinaryConverter.Converter");
            converter.GetField("mRootDirPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, dir);
            object theme = Activator.CreateInstance(ThemeMaker.GetType("ThemeBinaryConverter.ThemeData"), new YamlData(yamlPath));
            string output = Path.Combine(dir, "output");
            var args = new object[] { new byte[1536000], 0, new byte[409600], 0, new byte[102400], 0, output };
            theme.GetType().GetMethod("exportBinary").Invoke(theme, args);
            Directory.CreateDirectory(output);
            string[] names = { "body.dat", "info.dat", "icon.ctpk" };
            for (int i = 0; i < 3; i++)
                if ((int)args[i * 2 + 1] != 0) File.WriteAllBytes(Path.Combine(output, names[i]), ((byte[])args[i * 2]).Take((int)args[i * 2 + 1]).ToArray());
            return output;
        }

        static string NewDir()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        }

        static uint U(byte[] b, int offset) { return BitConverter.ToUInt32(b, offset); }

        static byte[] At(byte[] b, uint offset, int count) { return b.Skip((int)offset).Take(count).ToArray(); }

        // Pattern top screen, colour bottom screen with plates, cursor, TGA previews and an icon
        // written empty (as ThemeWriter writes an unset path): body and info, no icon.
        [Fact]
        public void PatternThemeGivesBodyAndInfo()
        {
            string dir = NewDir();
            File.WriteAllBytes(Path.Combine(dir, "pattern.tga"), TgaTests.Tga(64, 64, "L8", Enumerable.Repeat((byte)9, 4096).ToArray()));
            File.WriteAllBytes(Path.Combine(dir, "up.tga"), TgaTests.Tga(256, 256, "Rgb565", Enumerable.Repeat((byte)1, 131072).ToArray()));
            File.WriteAllBytes(Path.Combine(dir, "down.tga"), TgaTests.Tga(256, 256, "Rgb565", Enumerable.Repeat((byte)2, 131072).ToArray()));
            string output = Export(dir, "FormatVersion: 3\nRecommendSettingType: 1\nRecommendRowNum: 4\nUseBGM: True\nIconImageName: \n"
                + "UpBgType: 2\nUpBgPatternImageName1: pattern.tga\nUpBgPatternColor_Main:\n  r: 255\n  g: 0\n  b: 51\nUpBgGradAlphaVal: 7\nUpBgAlphaVal: 8\nUpBgAlpha2Val: 100\nUpBgPatternImage2Enable: 0\n"
                + "DownBgType: 1\nDownBgColorPlateEnable: 1\nDownBgColorBgEnable: 1\nDownBgColorPlate_Main:\n  r: 4\n  g: 5\n  b: 6\nDownBgColorPlate_ShadowA: 77\nDownBgColorBg_Light:\n  r: 7\n  g: 8\n  b: 9\n"
                + "CursorType: 1\nCursorColor_Grow:\n  r: 10\n  g: 11\n  b: 12\nPreviewImageU: up.tga\nPreviewImageD: down.tga\n");

            byte[] body = File.ReadAllBytes(Path.Combine(output, "body.dat"));
            Assert.Equal(4368, body.Length);
            Assert.Equal(new uint[] { 3, 0x0104 }, new[] { U(body, 0), U(body, 4) });
            // upBgType, move type, colour offset, image offsets; the colour scaled to 0..100.
            Assert.Equal(new uint[] { 2, 0, 208, 224, 0 }, Enumerable.Range(0, 5).Select(i => U(body, 12 + i * 4)));
            Assert.Equal(new byte[] { 100, 0, 20, 7, 8, 0, 100 }, At(body, 208, 7));
            Assert.All(At(body, 224, 4096), b => Assert.Equal(9, b));
            // Colour bottom screen: type 1, offset where the cursor block starts.
            Assert.Equal(new uint[] { 1, 0, 4320, 1, 4320 }, Enumerable.Range(0, 5).Select(i => U(body, 32 + i * 4)));
            Assert.Equal(new byte[] { 10, 11, 12 }, At(body, 4320 + 9, 3));
            Assert.Equal(new uint[] { 0, 0, 0, 0 }, new[] { U(body, 52), U(body, 60), U(body, 72), U(body, 120) });
            // Icon plate (dark, main, light, shadow, shadow alpha) and plate background.
            Assert.Equal(new uint[] { 1, 4336, 1, 4352 }, Enumerable.Range(0, 4).Select(i => U(body, 128 + i * 4)));
            Assert.Equal(new byte[] { 4, 5, 6 }, At(body, 4339, 3));
            Assert.Equal(77, body[4348]);
            Assert.Equal(new byte[] { 7, 8, 9 }, At(body, 4358, 3));

            byte[] info = File.ReadAllBytes(Path.Combine(output, "info.dat"));
            Assert.Equal(new uint[] { 3, 131072, 32, 131072, 32 + 131072 }, Enumerable.Range(0, 5).Select(i => U(info, i * 4)));
            Assert.Equal(32 + 2 * 131072, info.Length);
            Assert.Equal(new byte[] { 1, 2 }, new[] { info[32 + 131071], info[32 + 131072] });
            Assert.False(File.Exists(Path.Combine(output, "icon.ctpk")));
        }

        // Colour top screen, no bottom screen, folder and icon base images made by Bmp2Tga, a shop
        // icon, the sound effects archive the theme maker leaves in the temp folder and no
        // previews: body and icon, no info.
        [Fact]
        public void ImageThemeGivesBodyAndIcon()
        {
            string dir = NewDir();
            Bmp(Path.Combine(dir, "close.bmp"), 128, 64, 1, 2, 3);
            Bmp(Path.Combine(dir, "open.bmp"), 128, 64, 4, 5, 6);
            Bmp(Path.Combine(dir, "big.bmp"), 128, 64, 7, 8, 9);
            Bmp(Path.Combine(dir, "small.bmp"), 64, 32, 10, 11, 12);
            byte[] icon = Enumerable.Range(0, 48 * 48 * 2).Select(i => (byte)i).ToArray();
            File.WriteAllBytes(Path.Combine(dir, "icon.tga"), TgaTests.Tga(48, 48, "Rgb565", icon));
            File.WriteAllBytes(Path.Combine(Path.GetTempPath(), "SoundTheme.knysnd"), new byte[] { 1, 2, 3, 4, 5 });
            string output = Export(dir, "FormatVersion: 4\nIconImageName: icon.tga\nUpBgType: 1\nUpBgPatternColor_Main:\n  r: 0\n  g: 255\n  b: 0\nUpBgAlphaVal: 50\n"
                + "FolderType: 2\nFolderCloseImage: close.tga\nFolderOpenImage: open.tga\nFolderImageColor_Shadow:\n  r: 13\n  g: 14\n  b: 15\n"
                + "IconBaseType: 2\nIconBaseImage_Big: big.tga\nIconBaseImage_Small: small.tga\nIconBaseInFolderColor_ShadowA: 99\nSePackageType: 1\n");

            byte[] body = File.ReadAllBytes(Path.Combine(output, "body.dat"));
            Assert.Equal(106752 + 16, body.Length);
            Assert.Equal(new uint[] { 4, 0 }, new[] { U(body, 0), U(body, 4) });
            Assert.Equal(new uint[] { 1, 0, 208, 0, 0, 0, 0, 0, 0, 0 }, Enumerable.Range(0, 10).Select(i => U(body, 12 + i * 4)));
            Assert.Equal(new byte[] { 0, 100, 0, 0, 50, 0, 0 }, At(body, 208, 7));
            // Folder: colour and image flags, colour block, then the close and open textures.
            Assert.Equal(new uint[] { 1, 224, 1, 240, 240 + 32768 }, Enumerable.Range(0, 5).Select(i => U(body, 52 + i * 4)));
            Assert.Equal(new byte[] { 13, 14, 15 }, At(body, 224 + 9, 3));
            Assert.Equal(new byte[] { 0xff, 1, 2, 3 }, At(body, 240, 4));
            Assert.Equal(new byte[] { 0xff, 4, 5, 6 }, At(body, 240 + 32768, 4));
            // Icon base: the same, big then small.
            Assert.Equal(new uint[] { 1, 65776, 1, 65792, 65792 + 32768 }, Enumerable.Range(0, 5).Select(i => U(body, 72 + i * 4)));
            Assert.Equal(99, body[65776 + 12]);
            Assert.Equal(new byte[] { 0xff, 7, 8, 9 }, At(body, 65792, 4));
            Assert.Equal(new byte[] { 0xff, 10, 11, 12 }, At(body, 65792 + 32768, 4));
            // Sound effects: type, size, offset, then the archive.
            Assert.Equal(new uint[] { 1, 5, 106752 }, new[] { U(body, 184), U(body, 188), U(body, 192) });
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, At(body, 106752, 5));

            Assert.Equal(icon, File.ReadAllBytes(Path.Combine(output, "icon.ctpk")));
            Assert.False(File.Exists(Path.Combine(output, "info.dat")));
        }

        // A pattern image of the wrong size stops the export with the checker's message.
        [Fact]
        public void WrongPatternImageStopsTheExport()
        {
            string dir = NewDir();
            File.WriteAllBytes(Path.Combine(dir, "up.tga"), TgaTests.Tga(256, 256, "Rgb565", new byte[16]));
            var e = Assert.Throws<TargetInvocationException>(() => Export(dir, "UpBgType: 2\nUpBgPatternImageName1: up.tga\n"));
            Assert.Contains("Wrong image", e.InnerException.Message);
        }

        // -c mode: the console calls are Windows-only and an argument count other than one only
        // prints the usage.
        [Fact]
        public void ConvertMainWithoutYamlPrintsUsage()
        {
            var text = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(text);
            try
            {
                object program = Activator.CreateInstance(ThemeMaker.GetType("ThemeBinaryConverter.Program"), true);
                program.GetType().GetMethod("ConvertMain").Invoke(program, new object[] { new string[0] });
            }
            finally { Console.SetOut(console); }
            Assert.Contains("Usage:", text.ToString());
            Assert.Contains("No yaml file.", text.ToString());
        }
    }
}
