// Small working replacement for the maker's compressor (ctr_compress32.exe), which is not in the repo. It does what
// 010's converter asks of it: `-lex "<file>"` LZ77-compresses the file and writes the result beside it as
// `<file>.lz` (body.dat -> body.dat.lz, icon.ctpk -> icon.ctpk.lz); the converter then deletes the input.
// Format: the byte 0x10, the uncompressed size in 3 bytes (low byte first), then groups of one flag byte and up to
// eight items, the flag's high bit for the first item. A 0 bit is one literal byte; a 1 bit is a back-reference of two
// bytes: the high 4 bits are the length less 3 (3..18), the other 12 bits the distance back less 1 (1..4096).
using System;
using System.Collections.Generic;
using System.IO;

static class Compressor
{
    static int Main(string[] args)
    {
        try
        {
            if (args.Length != 2 || args[0] != "-lex") throw new ArgumentException("usage: ctr_compress32 -lex <file>");
            byte[] data = File.ReadAllBytes(args[1]);
            byte[] packed = Compress(data);
            File.WriteAllBytes(args[1] + ".lz", packed);
            Console.WriteLine("Compressed [" + args[1] + "] -> [" + args[1] + ".lz] (" + data.Length + " -> " + packed.Length + " bytes)");
            return 0;
        }
        catch (Exception e)
        {
            Console.Error.WriteLine("Error: " + e.Message);
            return 1;
        }
    }

    public static byte[] Compress(byte[] data)
    {
        if (data.Length > 0xFFFFFF) throw new NotSupportedException("the size does not fit in 3 bytes");
        var output = new List<byte> { 0x10, (byte)data.Length, (byte)(data.Length >> 8), (byte)(data.Length >> 16) };
        // Hash chains over 3-byte prefixes: head holds the last position of each hash, previous the one before it.
        int[] head = new int[1 << 16], previous = new int[data.Length];
        for (int i = 0; i < head.Length; i++) head[i] = -1;
        int pos = 0;
        while (pos < data.Length)
        {
            int flagAt = output.Count;
            output.Add(0);
            for (int bit = 7; bit >= 0 && pos < data.Length; bit--)
            {
                int bestLength = 0, bestDistance = 0, maxLength = Math.Min(18, data.Length - pos), tries = 256;
                for (int at = maxLength < 3 ? -1 : head[Hash(data, pos)]; at >= 0 && pos - at <= 4096 && tries-- > 0; at = previous[at])
                {
                    int length = 0;
                    while (length < maxLength && data[at + length] == data[pos + length]) length++;
                    if (length > bestLength)
                    {
                        bestLength = length;
                        bestDistance = pos - at;
                        if (length == maxLength) break;
                    }
                }
                int end = pos + 1;
                if (bestLength >= 3)
                {
                    output[flagAt] |= (byte)(1 << bit);
                    output.Add((byte)((bestLength - 3) << 4 | (bestDistance - 1) >> 8));
                    output.Add((byte)(bestDistance - 1));
                    end = pos + bestLength;
                }
                else output.Add(data[pos]);
                for (; pos < end; pos++)
                {
                    if (pos + 3 > data.Length) continue;
                    int hash = Hash(data, pos);
                    previous[pos] = head[hash];
                    head[hash] = pos;
                }
            }
        }
        return output.ToArray();
    }

    static int Hash(byte[] data, int pos)
    {
        return (data[pos] << 8 ^ data[pos + 1] << 4 ^ data[pos + 2]) & 0xFFFF;
    }
}
