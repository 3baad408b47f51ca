// A small working replacement for the maker's SMF converter, which is not part of this code base.
// Usage: VALLELIO_SmfConverter "in.mid" -o "out.cseq" [--timebase N]   (N ticks per quarter note, default 48)
// Reads a standard MIDI file (format 0 or 1) and writes a text sequence: a label named after the file that
// allocates and opens one track per MIDI track with notes ('alloctrack', 'opentrack'), and per track a label
// NAME_Track_I with its notes as 'wait TICKS' / 'note KEY VELOCITY LENGTH' lines and 'fin'. Times are scaled from the
// file's division to the time base. Only notes are converted; other events (tempo, controllers, ...) are skipped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace BraraTia.Stubs.SmfConverter
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 3 || args[1] != "-o")
            {
                Console.Error.WriteLine("usage: VALLELIO_SmfConverter input.mid -o output [--timebase N]");
                return 1;
            }

            try
            {
                if (Path.GetFullPath(args[0]) == Path.GetFullPath(args[2]))
                {
                    throw new IOException("the output path is the input file; a stand-in never writes over its input.");
                }
                int timeBase = args.Length > 4 && args[3] == "--timebase" ? int.Parse(args[4]) : 48;
                string name = Regex.Replace(Path.GetFileNameWithoutExtension(args[0]), "[^A-Za-z0-9_]", "_");
                string text = Convert(File.ReadAllBytes(args[0]), timeBase, name);
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(args[2])));
                File.WriteAllText(args[2], text);
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
        }

        private static string Convert(byte[] smf, int timeBase, string name)
        {
            if (Encoding.ASCII.GetString(smf, 0, 4) != "MThd")
            {
                throw new InvalidDataException("not a standard MIDI file.");
            }

            int trackCount = Read16(smf, 10);
            int division = Read16(smf, 12);
            var tracks = new List<List<int[]>>();
            int position = 8 + (int)Read32(smf, 4);

            for (int i = 0; i < trackCount; i++)
            {
                int end = position + 8 + (int)Read32(smf, position + 4);
                var notes = ReadNotes(smf, position + 8, end);
                if (notes.Count > 0) { tracks.Add(notes); }
                position = end;
            }

            var text = new StringBuilder();
            text.AppendFormat("; {0}: {1} tracks with notes, division {2}, time base {3}\n", name, tracks.Count, division, timeBase);
            text.AppendFormat("{0}:\n    alloctrack 0x{1:X4}\n", name, (1 << Math.Min(tracks.Count, 16)) - 1);
            for (int i = 1; i < tracks.Count && i < 16; i++)
            {
                text.AppendFormat("    opentrack {0} {1}_Track_{0}\n", i, name);
            }
            for (int i = 0; i < tracks.Count && i < 16; i++)
            {
                text.AppendFormat(i == 0 ? "" : "\n{0}_Track_{1}:\n", name, i);
                long time = 0;
                foreach (int[] note in tracks[i])
                {
                    long start = (long)note[0] * timeBase / division;
                    if (start > time) { text.AppendFormat("    wait {0}\n", start - time); time = start; }
                    text.AppendFormat("    note {0} {1} {2}\n", note[1], note[2], Math.Max(1, (long)note[3] * timeBase / division));
                }
                text.Append("    fin\n");
            }
            return text.ToString();
        }

        /// <summary>The notes of a track, each {start tick, key, velocity, length in ticks}, in start order.</summary>
        private static List<int[]> ReadNotes(byte[] smf, int position, int end)
        {
            var notes = new List<int[]>();
            var open = new Dictionary<int, int[]>();
            int tick = 0, status = 0;

            while (position < end)
            {
                tick += ReadVariable(smf, ref position);
                if ((smf[position] & 0x80) != 0) { status = smf[position++]; }

                if (status == 0xFF || status == 0xF0 || status == 0xF7)
                {
                    if (status == 0xFF) { position++; }
                    int length = ReadVariable(smf, ref position);
                    position += length;
                    status = 0;
                    continue;
                }

                int kind = status & 0xF0, channel = status & 0x0F;
                int data1 = smf[position++];
                int data2 = kind == 0xC0 || kind == 0xD0 ? 0 : smf[position++];
                int key = channel << 8 | data1;
                int[] note;

                if ((kind == 0x80 || (kind == 0x90 && data2 == 0)) && open.TryGetValue(key, out note))
                {
                    note[3] = tick - note[0];
                    open.Remove(key);
                }
                else if (kind == 0x90 && data2 > 0)
                {
                    note = new[] { tick, data1, data2, 0 };
                    open[key] = note;
                    notes.Add(note);
                }
            }
            return notes;
        }

        private static int ReadVariable(byte[] data, ref int position)
        {
            int value = 0;
            byte b;
            do
            {
                b = data[position++];
                value = (value << 7) | (b & 0x7F);
            }
            while ((b & 0x80) != 0);
            return value;
        }

        private static int Read16(byte[] data, int position)
        {
            return data[position] << 8 | data[position + 1];
        }

        private static uint Read32(byte[] data, int position)
        {
            return (uint)(data[position] << 24 | data[position + 1] << 16 | data[position + 2] << 8 | data[position + 3]);
        }
    }
}
