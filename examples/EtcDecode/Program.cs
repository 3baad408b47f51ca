// Example for 008 EtcDecoder: decodes raw tiled texel data and saves each mip level as PNG.
//   EtcDecode <out dir>                                  decodes a built-in 16x16 ETC1 sample
//   EtcDecode <out dir> <data file> <width> <height> <decoder> [levels] [alpha]
// <decoder> names an EtcDecoder.DecodeXxx method without "Decode", e.g. Etc2Rgba, Rgba8888Tiles, Gray8Plane;
// "alpha" is passed to the decoders that take a hasAlpha flag (Etc2Rgba: ETC1 with 4-bit alpha).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

static class Program
{
    static void Main(string[] args)
    {
        string outDir = args[0];
        byte[] data = args.Length > 1 ? File.ReadAllBytes(args[1]) : Sample();
        Size size = args.Length > 1 ? new Size(int.Parse(args[2]), int.Parse(args[3])) : new Size(16, 16);
        string decoder = args.Length > 1 ? args[4] : "Etc2Rgba";
        int levels = args.Length > 5 ? int.Parse(args[5]) : 1;
        bool hasAlpha = args.Length > 6 && args[6] == "alpha";

        var method = typeof(EtcDecoder).GetMethod("Decode" + decoder);
        object[] call = method.GetParameters().Length == 4
            ? new object[] { size, data, levels, hasAlpha }
            : new object[] { size, data, levels };
        TileBitmaps result = (TileBitmaps)method.Invoke(null, call);

        Directory.CreateDirectory(outDir);
        for (int level = 0; level < result.ColorBitmaps.Length; level++)
        {
            result.ColorBitmaps[level].Save(Path.Combine(outDir, "color_" + level + ".png"), ImageFormat.Png);
            result.AlphaBitmaps[level].Save(Path.Combine(outDir, "alpha_" + level + ".png"), ImageFormat.Png);
        }
        Bitmap all = EtcDecoder.ComposeBitmaps(result.ColorBitmaps);
        if (all != null) all.Save(Path.Combine(outDir, "color_all.png"), ImageFormat.Png);
        Console.WriteLine("{0}: {1}x{2}, {3} level(s) -> {4}", decoder, size.Width, size.Height, result.ColorBitmaps.Length, Path.GetFullPath(outDir));
    }

    // 16x16 ETC1 texture: 2x2 tiles of four 4x4 blocks, each block one colour in individual mode, so the
    // block order inside a tile shows: red grows to the right, green downwards, blue from block to block.
    static byte[] Sample()
    {
        byte[] data = new byte[128];
        for (int block = 0; block < 16; block++)
        {
            int tile = block / 4, bx = tile % 2 * 2 + block % 2, by = tile / 2 * 2 + block / 2 % 2;
            uint r = (uint)(bx * 5), g = (uint)(by * 5), b = (uint)(block % 4 * 5);
            uint high = r << 28 | r << 24 | g << 20 | g << 16 | b << 12 | b << 8;
            BitConverter.GetBytes(high).CopyTo(data, block * 8 + 4);
        }
        return data;
    }
}
