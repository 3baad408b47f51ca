// Small working replacement for the maker's texture packager (ctr_TexturePackager32.exe), which is not in the repo.
// It does what 010's ThemeWriter asks of it: `-dsl -l "<icon.tga>" -o "<icon.ctpk>"` reads the shop icon, a texture
// TGA as 010's TgaChecker reads it (at byte 34 the offset of the first block, then blocks of a 12-byte key, a 4-byte
// size that counts the 16-byte block header, and the data, up to vallelio_end), and writes the texels of its
// vallelio_txd block, zero-padded to a multiple of 16 bytes: icon.ctpk as 010's ThemeIconExporter lays it out.
// -dsl is accepted and has no other effect.
using System;
using System.IO;
using System.Text;

static class TexturePackager
{
    static int Main(string[] args)
    {
        string input = null, output = null;
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "-l") input = args[++i];
            else if (args[i] == "-o") output = args[++i];
        }
        try
        {
            if (input == null || output == null) throw new ArgumentException("usage: ctr_TexturePackager32 -dsl -l <image.tga> -o <out.ctpk>");
            byte[] texels = Texels(File.ReadAllBytes(input));
            Array.Resize(ref texels, (texels.Length + 15) / 16 * 16);
            File.WriteAllBytes(output, texels);
            Console.WriteLine("Packed [" + input + "] -> [" + output + "] (" + texels.Length + " bytes)");
            return 0;
        }
        catch (Exception e)
        {
            Console.Error.WriteLine("Error: " + e.Message);
            return 1;
        }
    }

    static byte[] Texels(byte[] tga)
    {
        long pos = tga.Length < 38 ? tga.Length : BitConverter.ToUInt32(tga, 34);
        while (pos + 16 <= tga.Length)
        {
            string key = Encoding.ASCII.GetString(tga, (int)pos, 12);
            uint size = BitConverter.ToUInt32(tga, (int)pos + 12);
            if (key == "vallelio_end" || size < 16 || pos + size > tga.Length) break;
            if (key == "vallelio_txd")
            {
                byte[] texels = new byte[size - 16];
                Array.Copy(tga, pos + 16, texels, 0, texels.Length);
                return texels;
            }
            pos += size;
        }
        throw new InvalidDataException("no vallelio_txd block: not a texture TGA");
    }
}
