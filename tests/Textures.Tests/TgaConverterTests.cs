using System;
using System.Drawing;
using System.IO;
using Xunit;

public class TgaConverterTests
{
    // Job: `TgaConverter a.png b.png` started from its folder, with the texture converter stand-in under
    // tool/TextureConverter, writes a.tga and b.tga and removes the temp files.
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
        // The stand-in keeps the 24-bit image 009 wrote after a 20-byte ID field: pixel (0,0) red in BGR order.
        Assert.Equal(new byte[] { 0, 0, 255 }, new[] { tga[38], tga[39], tga[40] });
        // The first tag block, at the offset of the ID field: its size counts the 16-byte block header, as in 010's Bmp2Tga.
        Assert.Equal("vallelio_tfm\x16\0\0\0Rgb565", System.Text.Encoding.ASCII.GetString(tga, BitConverter.ToInt32(tga, 34), 22));
        Directory.Delete(dir, true);
    }
}
