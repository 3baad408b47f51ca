using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Xunit;

namespace ThemeMaker.Tests
{
    public class TgaTests
    {
        static readonly Assembly ThemeMaker = typeof(ThemeBinaryConverter.YamlData).Assembly;

        // A tagged TGA: header, version and block offset, raw image, then tfm, txd and end blocks.
        internal static byte[] Tga(int width, int height, string format, byte[] txd)
        {
            var b = new List<byte> { 20, 0, 2, 0, 0, 0, 0, 0, 0, 0, 0, 0 };
            b.AddRange(BitConverter.GetBytes((ushort)width));
            b.AddRange(BitConverter.GetBytes((ushort)height));
            b.AddRange(new byte[] { 32, 8 });
            b.AddRange(Encoding.ASCII.GetBytes("VALLELIO_Tga Ver"));
            b.AddRange(BitConverter.GetBytes(46u));
            b.AddRange(new byte[8]);
            Action<string, byte[]> block = (key, data) =>
            {
                b.AddRange(Encoding.ASCII.GetBytes(key));
                b.AddRange(BitConverter.GetBytes((uint)(16 + data.Length)));
                b.AddRange(data);
            };
            block("vallelio_tfm", Encoding.ASCII.GetBytes(format));
            block("vallelio_txd", txd);
            block("vallelio_end", new byte[0]);
            return b.ToArray();
        }

        // NW4CTGARotator as ThemeWriter calls it, then the texture the converter takes from the result.
        static byte[] Rotate(string path, string next)
        {
            object rotator = Activator.CreateInstance(ThemeMaker.GetType("NW4CTGARotator.Program"), true);
            rotator.GetType().GetMethod("ConvertMain").Invoke(rotator, new object[] { path, next });
            var args = new object[] { next, 0u };
            return (byte[])ThemeMaker.GetType("ThemeBinaryConverter.Tga2Tex").GetMethod("convert").Invoke(null, args);
        }

        // ThemeWriter turns each L8 pattern image a quarter before converting: pixel (1,0) of the
        // 8x8-tiled texture goes to (63,1), and four turns give the image back.
        [Fact]
        public void L8PatternIsTurnedAQuarter()
        {
            byte[] texture = new byte[64 * 64];
            texture[1] = 9;
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, Tga(64, 64, "L8", texture));
            var turned = new List<byte[]>();
            for (int i = 0; i < 4; i++)
            {
                string next = Path.GetTempFileName();
                turned.Add(Rotate(path, next));
                path = next;
            }
            Assert.Equal(9, turned[0][7 * 64 + 23]);
            Assert.Equal(1, Array.FindAll(turned[0], v => v != 0).Length);
            Assert.Equal(texture, turned[3]);
        }

        // Other formats (here an Rgba8 image made by Bmp2Tga) are written back with their pixels.
        [Fact]
        public void OtherFormatsKeepTheirPixels()
        {
            string bmp = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".bmp");
            ConverterTests.Bmp(bmp, 64, 32, 1, 2, 3);
            string tga = Path.ChangeExtension(bmp, ".tga");
            var args = new object[] { tga, 0u };
            byte[] texture = (byte[])ThemeMaker.GetType("ThemeBinaryConverter.Tga2Tex").GetMethod("convert").Invoke(null, args);
            Assert.Equal(64 * 32 * 4, texture.Length);
            Assert.Equal(new byte[] { 0xff, 1, 2, 3 }, new[] { texture[0], texture[1], texture[2], texture[3] });
            string next = Path.GetTempFileName();
            Assert.Equal(texture, Rotate(tga, next));
            Assert.Contains("vallelio_tfm\x15\0\0\0Rgba8", Encoding.ASCII.GetString(File.ReadAllBytes(next)));
        }

        // Bmp2Tga takes the pixels from the offset in the BMP header (here after a 124-byte V5
        // header), and tiles 24-bit rows padded to four bytes into the same 4-byte texels, on a
        // texture as wide as the next power of two, also above 1024.
        [Theory]
        [InlineData(16, 124, 32, 16)]
        [InlineData(10, 40, 24, 16)]
        [InlineData(1100, 40, 24, 2048)]
        public void Bmp2TgaTilesTheBmpPixels(int width, int header, int bpp, int textureWidth)
        {
            string bmp = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".bmp");
            ConverterTests.Bmp(bmp, width, 8, 1, 2, 3, header, bpp);
            var args = new object[] { Path.ChangeExtension(bmp, ".tga"), 0u };
            byte[] texture = (byte[])ThemeMaker.GetType("ThemeBinaryConverter.Tga2Tex").GetMethod("convert").Invoke(null, args);
            Assert.Equal(textureWidth * 8 * 4, texture.Length);
            Assert.Equal(new byte[] { 0xff, 1, 2, 3 }, new[] { texture[0], texture[1], texture[2], texture[3] });
        }

        // The TGA's raw image holds the 24-bit BMP rows without their padding to four bytes, also
        // when the BMP leaves its image size 0, and the blocks follow it.
        [Theory]
        [InlineData(240)]
        [InlineData(0)]
        public void Bmp2TgaDropsTheRowPadding(int sizeImage)
        {
            string bmp = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".bmp");
            var file = new byte[54 + 6 * 40];
            file[0] = (byte)'B'; file[1] = (byte)'M';
            int[] fields = { 2, file.Length, 10, 54, 14, 40, 18, 13, 22, 6, 34, sizeImage };
            for (int i = 0; i < fields.Length; i += 2) BitConverter.GetBytes(fields[i + 1]).CopyTo(file, fields[i]);
            file[26] = 1; file[28] = 24;
            // 13x6 pixels of 3 bytes, all different, in rows of 39 bytes and one byte of padding.
            for (int i = 0; i < 6 * 40; i++) file[54 + i] = i % 40 < 39 ? (byte)(i - i / 40 + 1) : (byte)0xee;
            File.WriteAllBytes(bmp, file);
            object bmp2tga = Activator.CreateInstance(ThemeMaker.GetType("Bmp2Tga.Converter"), true);
            bmp2tga.GetType().GetMethod("Run").Invoke(bmp2tga, new object[] { bmp, true });
            byte[] tga = File.ReadAllBytes(Path.ChangeExtension(bmp, ".tga"));
            Assert.Equal(38 + 234, BitConverter.ToInt32(tga, 34));
            Assert.Equal(file.Skip(54).Where((v, i) => i % 40 < 39).ToArray(), tga.Skip(38).Take(234).ToArray());
        }
    }
}
