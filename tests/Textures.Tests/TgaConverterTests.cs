using System;
using System.Drawing;
using System.IO;
using System.Text;
using Xunit;

public class TgaConverterTests
{
    // Job: `TgaConverter a.png b.png` started from its folder, with the texture converter stand-in under
    // tool/TextureConverter, writes a.tga and b.tga (RGB565 texels in the vallelio blocks) and removes the temp files.
    [Fact]
    public void MainConvertsPngsToRgb565Tgas()
    {
        string dir = Path.Combine(Path.GetTempPath(), "TgaConverterTests" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        using (Bitmap a = new Bitmap(12, 10))
        using (Bitmap b = new Bitmap(3, 2))
        {
            a.SetPixel(0, 0, Color.Red); a.SetPixel(9, 0, Color.Lime); a.SetPixel(0, 9, Color.FromArgb(128, 128, 128));
            a.Save(Path.Combine(dir, "a.png")); b.Save(Path.Combine(dir, "b.png"));
        }
        string bin = AppDomain.CurrentDomain.BaseDirectory, cwd = Environment.CurrentDirectory;
        TextWriter stdout = Console.Out;
        StringWriter log = new StringWriter();
        try
        {
            Environment.CurrentDirectory = bin;
            Console.SetOut(log);
            AppDomain.CurrentDomain.ExecuteAssembly(Path.Combine(bin, "TgaConverter.exe"), new[] { Path.Combine(dir, "a.png"), Path.Combine(dir, "b.png") });
        }
        finally { Console.SetOut(stdout); Environment.CurrentDirectory = cwd; }

        Assert.Contains("Tga convert complete.", log.ToString());
        Assert.True(File.Exists(Path.Combine(dir, "b.tga")), log.ToString());
        string[] files = Array.ConvertAll(Directory.GetFiles(dir), Path.GetFileName);
        Array.Sort(files, StringComparer.Ordinal);
        Assert.Equal(new[] { "a.png", "a.tga", "b.png", "b.tga" }, files);
        byte[] tga = File.ReadAllBytes(Path.Combine(dir, "a.tga"));
        Assert.Equal(new byte[] { 20, 0, 2, 12, 0, 10, 0, 24, 32 }, new[] { tga[0], tga[1], tga[2], tga[12], tga[13], tga[14], tga[15], tga[16], tga[17] });
        int pos = BitConverter.ToInt32(tga, 34);
        Assert.Equal(18 + 20 + 12 * 10 * 3, pos);
        Assert.Equal(new byte[] { 0, 0, 255 }, new[] { tga[38], tga[39], tga[40] });

        string tfm = null, keys = "";
        byte[] txd = null;
        for (string key = ""; key != "vallelio_end"; )
        {
            key = Encoding.ASCII.GetString(tga, pos, 12);
            int size = BitConverter.ToInt32(tga, pos + 12) - 12;
            if (key == "vallelio_tfm") tfm = Encoding.ASCII.GetString(tga, pos + 16, size);
            if (key == "vallelio_txd") { txd = new byte[size]; Array.Copy(tga, pos + 16, txd, 0, size); }
            keys += key + " ";
            pos += 16 + size;
        }
        Assert.Equal(tga.Length, pos);
        Assert.Equal("vallelio_tfm vallelio_txd vallelio_gnm vallelio_gvr vallelio_end ", keys);
        Assert.Equal("Rgb565", tfm);
        Assert.Equal(16 * 16 * 2, txd.Length);
        // Texel index in the 16x16 tiled data: (9,0) is tile 1 texel 1, (0,9) tile 2 texel 2, (15,15) padding.
        Func<int, int> texel = i => BitConverter.ToUInt16(txd, i * 2);
        Assert.Equal(new[] { 0xF800, 0x07E0, 0x8410, 0xFBEF }, new[] { texel(0), texel(64 + 1), texel(128 + 2), texel(255) });
        Directory.Delete(dir, true);
    }
}
