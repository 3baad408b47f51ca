// Small working replacement for the maker's texture converter tool (VALLELIO_TextureConverter.exe), which is not
// in the repo. It does what 009 TgaConverter asks of it: `"<in.tga>" -ap -f=RGB565 -o="<out.tga>"` reads an
// uncompressed 24/32-bit TGA and writes a TGA carrying the vallelio_tfm/txd/gnm/gvr/end blocks laid out as 010
// Bmp2Tga writes them, with the texels in 8x8 Z-order tiles padded to power-of-two sizes (filler #ff7f7f).
// Only RGB565 is converted; -ap is accepted and has no other effect. Messages go to stderr, as 009 expects.
using System;
using System.IO;
using System.Text;

static class TextureConverter
{
    static int Main(string[] args)
    {
        string input = null, output = null, format = null;
        foreach (string arg in args)
        {
            if (arg.StartsWith("-f=")) format = arg.Substring(3);
            else if (arg.StartsWith("-o=")) output = arg.Substring(3);
            else if (!arg.StartsWith("-")) input = arg;
        }
        try
        {
            if (input == null || output == null) throw new ArgumentException("usage: VALLELIO_TextureConverter <in.tga> -f=RGB565 -o=<out.tga>");
            if (!string.Equals(format, "RGB565", StringComparison.OrdinalIgnoreCase)) throw new NotSupportedException("unsupported format: " + format);
            File.WriteAllBytes(output, Convert(File.ReadAllBytes(input)));
            Console.Error.WriteLine("Converted [" + input + "] -> [" + output + "] (Rgb565)");
            return 0;
        }
        catch (Exception e)
        {
            Console.Error.WriteLine("Error: " + e.Message);
            return 1;
        }
    }

    static int RoundUpIn2Power(int n)
    {
        int p = 8;
        while (p < n) p *= 2;
        return p;
    }

    public static byte[] Convert(byte[] tga)
    {
        int idLength = tga[0], width = BitConverter.ToUInt16(tga, 12), height = BitConverter.ToUInt16(tga, 14);
        int bytesPerPixel = tga[16] / 8;
        bool topDown = (tga[17] & 32) != 0;
        if (tga[1] != 0 || tga[2] != 2 || (bytesPerPixel != 3 && bytesPerPixel != 4)) throw new NotSupportedException("only uncompressed 24/32-bit TGA input");
        int pixelStart = 18 + idLength, pixelLength = width * height * bytesPerPixel;

        int rW = RoundUpIn2Power(width), rH = RoundUpIn2Power(height);
        byte[] txd = new byte[rW * rH * 2];
        for (int i = 0; i < rW * rH; i++)
        {
            // i walks tiles in row order, and inside a tile the Z-order with y above x at each level (Bmp2Tga).
            int tile = i / 64, s = i % 64;
            int x = tile % (rW / 8) * 8 + (s & 1) + (s >> 1 & 2) + (s >> 2 & 4);
            int y = tile / (rW / 8) * 8 + (s >> 1 & 1) + (s >> 2 & 2) + (s >> 3 & 4);
            int r = 255, g = 127, b = 127;
            if (x < width && y < height)
            {
                int p = pixelStart + ((topDown ? y : height - 1 - y) * width + x) * bytesPerPixel;
                b = tga[p]; g = tga[p + 1]; r = tga[p + 2];
            }
            ushort texel = (ushort)((r * 31 + 127) / 255 << 11 | (g * 63 + 127) / 255 << 5 | (b * 31 + 127) / 255);
            txd[i * 2] = (byte)texel;
            txd[i * 2 + 1] = (byte)(texel >> 8);
        }

        MemoryStream ms = new MemoryStream();
        BinaryWriter w = new BinaryWriter(ms);
        w.Write((byte)20);
        w.Write(tga, 1, 17);
        w.Write(Encoding.ASCII.GetBytes("VALLELIO_Tga Ver1.0"), 0, 16);
        w.Write((uint)(18 + 20 + pixelLength));
        w.Write(tga, pixelStart, pixelLength);
        WriteBlock(w, "vallelio_tfm", Encoding.ASCII.GetBytes("Rgb565"));
        WriteBlock(w, "vallelio_txd", txd);
        WriteBlock(w, "vallelio_gnm", Encoding.ASCII.GetBytes("VALLELIO_TextureConverter"));
        WriteBlock(w, "vallelio_gvr", Encoding.ASCII.GetBytes("0.1.0"));
        WriteBlock(w, "vallelio_end", new byte[0]);
        return ms.ToArray();
    }

    // As in Bmp2Tga: the 12-character ASCII key, then a size of the 16-byte block header plus the data length, then the data.
    static void WriteBlock(BinaryWriter w, string key, byte[] data)
    {
        w.Write(Encoding.ASCII.GetBytes(key));
        w.Write((uint)(16 + data.Length));
        w.Write(data);
    }
}
