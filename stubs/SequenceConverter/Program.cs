// A small working replacement for the maker's sequence converter, which is not part of this code base.
// Usage: VALLELIO_SequenceConverter "in.cseq" -o "out.bcseq"
// Reads the text sequence as 006 reads it (SequenceSoundTextLexer: ';' comments, '#include "file"' / <file>,
// 'Label:' lines) and writes a sequence binary in the file layout of 006's binaries: header (signature, byte order
// mark, header size, version, file size, block count, then type/offset/size per block, padded to 0x20), a DATA
// block (0x5000) with each command line as NUL-terminated text (commands are kept as text, not compiled to bytes),
// and a LABL block (0x5001): count, then per label its offset in the DATA body, its track allocation flags
// ('alloctrack N' after the label, else 1 = track 0), the name length and the name padded to 4 bytes.
// 006's SequenceSoundBinaryReader reads the labels back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace BraraTia.Stubs.SequenceConverter
{
    internal static class Program
    {
        private static readonly Regex Include = new Regex("^\\s*#include\\s*(\"([^\"]*)\"|<([^>]*)>)");
        private static readonly Regex Label = new Regex("^\\s*([A-Za-z_][A-Za-z0-9_]*)\\s*:(.*)$");

        private class LabelInfo
        {
            public string Name;
            public uint Offset;
            public uint AllocateTrackFlags = 1;
        }

        private static int Main(string[] args)
        {
            if (args.Length != 3 || args[1] != "-o")
            {
                Console.Error.WriteLine("usage: VALLELIO_SequenceConverter input -o output");
                return 1;
            }

            try
            {
                var data = new MemoryStream();
                var labels = new List<LabelInfo>();
                Read(Path.GetFullPath(args[0]), data, labels, new HashSet<string>());
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(args[2])));
                File.WriteAllBytes(args[2], Write(data.ToArray(), labels));
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
        }

        private static void Read(string path, MemoryStream data, List<LabelInfo> labels, HashSet<string> read)
        {
            if (!read.Add(path)) { return; }

            int lineNumber = 0;
            foreach (string rawLine in File.ReadAllLines(path))
            {
                lineNumber++;
                Match include = Include.Match(rawLine);
                if (include.Success)
                {
                    string name = include.Groups[2].Success ? include.Groups[2].Value : include.Groups[3].Value;
                    Read(Path.Combine(Path.GetDirectoryName(path), name), data, labels, read);
                    continue;
                }

                string line = rawLine.Split(';')[0].Trim();
                Match label = Label.Match(line);
                if (label.Success)
                {
                    if (labels.Exists(l => l.Name == label.Groups[1].Value))
                    {
                        throw new Exception(string.Format("{0}({1}): label {2} is defined twice.", path, lineNumber, label.Groups[1].Value));
                    }
                    labels.Add(new LabelInfo { Name = label.Groups[1].Value, Offset = (uint)data.Length });
                    line = label.Groups[2].Value.Trim();
                }
                if (line.Length == 0) { continue; }

                string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (words[0] == "alloctrack" && words.Length > 1 && labels.Count > 0)
                {
                    labels[labels.Count - 1].AllocateTrackFlags = words[1].StartsWith("0x") ?
                        Convert.ToUInt32(words[1].Substring(2), 16) : uint.Parse(words[1]);
                }
                byte[] bytes = Encoding.ASCII.GetBytes(line + "\0");
                data.Write(bytes, 0, bytes.Length);
            }
        }

        private static byte[] Write(byte[] data, List<LabelInfo> labels)
        {
            var label = new MemoryStream();
            var w = new BinaryWriter(label);
            w.Write((uint)labels.Count);
            foreach (LabelInfo info in labels)
            {
                byte[] name = Encoding.ASCII.GetBytes(info.Name);
                w.Write(info.Offset);
                w.Write(info.AllocateTrackFlags);
                w.Write((uint)name.Length);
                w.Write(name);
                w.Write(new byte[(4 - name.Length % 4) % 4]);
            }

            byte[][] bodies = { data, label.ToArray() };
            ushort[] types = { 0x5000, 0x5001 };
            string[] signatures = { "DATA", "LABL" };
            int headerSize = Align(0x14 + 12 * bodies.Length);
            var sizes = new int[bodies.Length];
            int fileSize = headerSize;
            for (int i = 0; i < bodies.Length; i++)
            {
                sizes[i] = Align(8 + bodies[i].Length);
                fileSize += sizes[i];
            }

            var file = new MemoryStream();
            w = new BinaryWriter(file);
            w.Write(Encoding.ASCII.GetBytes("CSEQ"));
            w.Write((ushort)0xFEFF);
            w.Write((ushort)headerSize);
            w.Write(0x01000000u);
            w.Write((uint)fileSize);
            w.Write((ushort)bodies.Length);
            w.Write((ushort)0);
            for (int i = 0, offset = headerSize; i < bodies.Length; offset += sizes[i], i++)
            {
                w.Write(types[i]);
                w.Write((ushort)0);
                w.Write((uint)offset);
                w.Write((uint)sizes[i]);
            }
            w.Write(new byte[headerSize - file.Length]);
            for (int i = 0; i < bodies.Length; i++)
            {
                w.Write(Encoding.ASCII.GetBytes(signatures[i]));
                w.Write((uint)sizes[i]);
                w.Write(bodies[i]);
                w.Write(new byte[sizes[i] - 8 - bodies[i].Length]);
            }
            return file.ToArray();
        }

        private static int Align(int value)
        {
            return (value + 0x1F) & ~0x1F;
        }
    }
}
