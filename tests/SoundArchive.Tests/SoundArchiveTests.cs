/*
 * These tests build a small current-format project in a temporary folder and run the converter's
 * console program on it as a separate process under mono. They check the files it writes, its
 * incremental rebuilds and dependency file, and how it handles sequence start labels. The
 * constructor writes four generated wave files plus the project, sound set and bank XML, all
 * sharing a common header made by Write. Later tests edit Main.csst as text to add items before
 * converting. The last two tests read the binary archive's blocks, string table and patricia tree
 * by hand and exercise PatriciaTree directly.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.SoundArchiveElements;
using BraraTia.SoundProjectConverter;
using Xunit;

namespace BraraTia.SoundArchive.Tests
{
    /// <summary>
    /// A hand-made project (a wave sound set with two waves, a stream sound, a bank with an
    /// instrument, a group embedding the wave sound set, two players) converted by 005 as its
    /// command line does.
    /// </summary>
    public class SoundArchiveTests : IDisposable
    {
        /// <summary>
        /// The XML namespace that Write puts on every document's root element.
        /// </summary>
        private const string Ns = "xmlns=\"BraraTia.SoundFoundation.FileFormats.BraraTia\"";
        private readonly string dir = Path.Combine(Path.GetTempPath(), "sar-" + Guid.NewGuid().ToString("N"));

        public SoundArchiveTests()
        {
            // Creating "wave" also creates the folder itself.
            Directory.CreateDirectory(Path.Combine(this.dir, "wave"));
            foreach (string name in new[] { "jump", "land", "piano", "bgm" })
            {
                // Each wave has name length × 1000 frames, e.g. "jump" gets 4000 frames and "bgm"
                // 3000.
                WriteWave(Path.Combine(this.dir, "wave", name + ".wav"), name.Length * 1000);
            }
            // The sound list output writes output/DemoList.html with a single Name column.
            Write("Demo.cspj", "SoundProject", "1.0.0.0", "<SoundProject><ProjectSoundSets><ProjectSoundSet Name=\"Main\"><Parameters>" +
                "<FilePath>Main.csst</FilePath></Parameters></ProjectSoundSet></ProjectSoundSets><SoundListOutputs><SoundListOutput Name=\"All\" Title=\"Demo\" " +
                "FilePath=\"output/DemoList.html\"><ListOutputs><ListOutput Name=\"Sounds\"><ListColumnOutputs><ListColumnOutput Name=\"Name\" />" +
                "</ListColumnOutputs></ListOutput></ListOutputs></SoundListOutput></SoundListOutputs></SoundProject>");
            // Item folders hold a stream on PLAYER_BGM, a wave sound set of two waves on
            // PLAYER_SE, a bank pointing to piano.cbnk, two players, and a group that embeds the
            // wave sound set.
            Write("Main.csst", "SoundSet", "1.1.0.0", "<SoundSet><Items>" +
                "<SoundSetItemFolder Name=\"@StreamSounds\"><Items><StreamSound Name=\"STRM_BGM\"><Parameters><FilePath>wave/bgm.wav</FilePath>" +
                "<PlayerReference Target=\"PLAYER_BGM\" /></Parameters><Items><StreamSoundTrack><Parameters><FilePath>wave/bgm.wav</FilePath>" +
                "</Parameters></StreamSoundTrack></Items></StreamSound></Items></SoundSetItemFolder>" +
                "<SoundSetItemFolder Name=\"@WaveSoundSets\"><Items><WaveSoundSet Name=\"WSDSET_SE\"><Items>" +
                "<WaveSound Name=\"WSD_JUMP\"><Parameters><FilePath>wave/jump.wav</FilePath><PlayerReference Target=\"PLAYER_SE\" /></Parameters></WaveSound>" +
                "<WaveSound Name=\"WSD_LAND\"><Parameters><FilePath>wave/land.wav</FilePath><PlayerReference Target=\"PLAYER_SE\" /></Parameters></WaveSound>" +
                "</Items></WaveSoundSet></Items></SoundSetItemFolder>" +
                "<SoundSetItemFolder Name=\"@SoundSetBanks\"><Items><SoundSetBank Name=\"BANK_PIANO\"><Parameters><FilePath>piano.cbnk</FilePath>" +
                "</Parameters></SoundSetBank></Items></SoundSetItemFolder>" +
                "<SoundSetItemFolder Name=\"@Players\"><Items><Player Name=\"PLAYER_SE\" /><Player Name=\"PLAYER_BGM\" /></Items></SoundSetItemFolder>" +
                "<SoundSetItemFolder Name=\"@Groups\"><Items><Group Name=\"GROUP_SE\"><Parameters><GroupOutputType>Embedding</GroupOutputType></Parameters>" +
                "<Items><GroupItem><Parameters><TargetItemReference Target=\"WSDSET_SE\" /></Parameters></GroupItem></Items></Group></Items></SoundSetItemFolder>" +
                "</Items></SoundSet>");
            Write("piano.cbnk", "Bank", "1.0.0.0", "<Bank Name=\"piano\"><Items><Instrument Name=\"INST_PIANO\"><Parameters><ProgramNo>3</ProgramNo>" +
                "</Parameters><Items><KeyRegion><Items><VelocityRegion><Parameters><FilePath>wave/piano.wav</FilePath></Parameters></VelocityRegion>" +
                "</Items></KeyRegion></Items></Instrument></Items></Bank>");
        }

        public void Dispose()
        {
            Directory.Delete(this.dir, true);
        }

        private void Write(string name, string root, string version, string body)
        {
            // Wraps body in an XML declaration and a root element carrying the namespace, Version,
            // Platform="Ctr" and a Head with a title.
            File.WriteAllText(Path.Combine(this.dir, name), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<" + root + " " + Ns + " Version=\"" +
                version + "\" Platform=\"Ctr\"><Head><Title>t</Title></Head><Body>" + body + "</Body></" + root + ">");
        }

        private static void WriteWave(string path, int frames)
        {
            using (var w = new BinaryWriter(File.Create(path)))
            {
                // RIFF size is 36 header bytes after the size field plus frames × 2 data bytes.
                w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + frames * 2); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                // Format chunk: 16 bytes long, PCM (1), mono, 32000 Hz, 64000 bytes per second,
                // 2-byte frames, 16 bits.
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(32000); w.Write(64000); w.Write((short)2); w.Write((short)16);
                w.Write(Encoding.ASCII.GetBytes("data")); w.Write(frames * 2);
                // A sine wave with amplitude 8000, so the data is not silent.
                for (int i = 0; i < frames; i++) { w.Write((short)(8000 * Math.Sin(i * 0.1))); }
            }
            // Dated an hour back so that a later touch with "now + 1 second" is clearly newer than
            // any cached output.
            File.SetLastWriteTimeUtc(path, DateTime.UtcNow.AddHours(-1));
        }

        private string Convert(params string[] options)
        {
            // Any exit code other than 0 fails the test.
            return Run(0, options);
        }

        /// <summary>Runs 005's program as its command line does; returns what it printed.</summary>
        private string Run(int exitCode, params string[] options)
        {
            string exe = typeof(ConsoleApplication).Assembly.Location;
            // The exe path is quoted and the options come next, followed by the quoted project
            // path last.
            var start = new ProcessStartInfo("mono", string.Join(" ", new[] { "\"" + exe + "\"" }.Concat(options)) + " \"" + Path.Combine(this.dir, "Demo.cspj") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using (Process process = Process.Start(start))
            {
                // Standard output and standard error are combined so the log and the failure
                // message show both.
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                // The program output becomes the assertion message, so a failed exit code shows
                // what the converter printed.
                Assert.True(process.ExitCode == exitCode, output);
                return output;
            }
        }

        [Fact]
        public void ConvertsTheProjectAndThenOnlyWhatChanged()
        {
            string log = Convert();
            foreach (string file in new[] { "output/Demo.bcsar", "output/Demo.xml", "output/stream/STRM_BGM.bcstm", "cache/BANK_PIANO.bcbnk",
                "cache/WSDSET_SE.GROUP_SE@AutoGenerated.bcwsd", "cache/GROUP_SE_WaveArchive@AutoGenerated.bcwar", "cache/jump.dspadpcm.bcwav" })
            {
                Assert.True(File.Exists(Path.Combine(this.dir, file)), file + "\n" + log);
            }
            Assert.Contains("<td>WSD_LAND</td>", File.ReadAllText(Path.Combine(this.dir, "output/DemoMap.html")));
            // The ID header declares the group's ID as a constant.
            Assert.Contains("static const unsigned int GROUP_SE = 0x06000000;", File.ReadAllText(Path.Combine(this.dir, "output/Demo.csid")));
            Assert.Contains("WSD_LAND", File.ReadAllText(Path.Combine(this.dir, "output/DemoList.html")));

            log = Convert();
            // With nothing changed, the only bracketed tag allowed in the log is "[BANK_PIANO] ".
            Assert.DoesNotContain("] ", log.Replace("[BANK_PIANO] ", string.Empty));
            Assert.DoesNotContain("Creating", log);

            // Making only jump.wav newer should rebuild that wave and the wave sound set using it,
            // but not land.wav or the bank.
            File.SetLastWriteTimeUtc(Path.Combine(this.dir, "wave/jump.wav"), DateTime.UtcNow.AddSeconds(1));
            log = Convert();
            Assert.Contains("[WAVE] jump.wav", log);
            Assert.Contains("[WSD] WSDSET_SE", log);
            Assert.Contains("Creating", log);
            Assert.DoesNotContain("land.wav", log);
            Assert.DoesNotContain("[BANK]", log);

            // With "-c", the unchanged land wave, bank and stream are converted again too.
            log = Convert("-c");
            Assert.Contains("[WAVE] land.wav", log);
            Assert.Contains("[BANK] piano", log);
            Assert.Contains("[STRM] bgm.wav", log);
        }

        [Fact]
        public void SequenceStartLabelsAreFoundInTheConvertedSequence()
        {
            // Two labels in one file. SEQ_SUB's line ends in a comment, which the converter must
            // still accept as a label.
            File.WriteAllText(Path.Combine(this.dir, "song.cseq"), "SEQ_MAIN:\n    fin\nSEQ_SUB: ; second\n    alloctrack 3\n    fin\n");
            string soundSet = File.ReadAllText(Path.Combine(this.dir, "Main.csst"));
            // {0} is filled with the start position via string.Format; the sequence also uses the
            // piano bank.
            string sequence = "<SequenceSound Name=\"SEQ_SONG\"><Parameters><FilePath>song.cseq</FilePath><SequenceSoundFileType>Text</SequenceSoundFileType>" +
                "<PlayerReference Target=\"PLAYER_BGM\" />" +
                "<StartPosition>{0}</StartPosition><SoundSetBankReferences><SoundSetBankReference Target=\"BANK_PIANO\" /></SoundSetBankReferences></Parameters></SequenceSound>";
            // The new sequence sound set folder is inserted just before the bank folder, found by
            // its opening tag.
            File.WriteAllText(Path.Combine(this.dir, "Main.csst"), soundSet.Replace("<SoundSetItemFolder Name=\"@SoundSetBanks\">",
                "<SoundSetItemFolder Name=\"@SequenceSoundSets\"><Items><SequenceSoundSet Name=\"SEQSET\"><Items>" + string.Format(sequence, "SEQ_SUB") +
                "</Items></SequenceSoundSet></Items></SoundSetItemFolder><SoundSetItemFolder Name=\"@SoundSetBanks\">"));
            Assert.Contains("song.bcseq", Convert());

            // Only the StartPosition element matches ">SEQ_SUB<"; the label in song.cseq is left
            // as is, so the start label no longer exists.
            File.WriteAllText(Path.Combine(this.dir, "Main.csst"), File.ReadAllText(Path.Combine(this.dir, "Main.csst")).Replace(">SEQ_SUB<", ">NO_LABEL<"));
            // The converter exits with 1 and names the missing label.
            Assert.Contains("NO_LABEL", Run(1));
        }

        [Fact]
        public void AnIncludedSequenceFileStaysADependency()
        {
            // The main sequence includes inc.cseq, which is not referenced from the sound set.
            File.WriteAllText(Path.Combine(this.dir, "song.cseq"), "#include \"inc.cseq\"\nSEQ_MAIN:\n    fin\n");
            File.WriteAllText(Path.Combine(this.dir, "inc.cseq"), "SEQ_SUB:\n    fin\n");
            File.WriteAllText(Path.Combine(this.dir, "Main.csst"), File.ReadAllText(Path.Combine(this.dir, "Main.csst")).Replace("<SoundSetItemFolder Name=\"@SoundSetBanks\">",
                "<SoundSetItemFolder Name=\"@SequenceSoundSets\"><Items><SequenceSoundSet Name=\"SEQSET\"><Items><SequenceSound Name=\"SEQ_SONG\"><Parameters>" +
                "<FilePath>song.cseq</FilePath><SequenceSoundFileType>Text</SequenceSoundFileType><PlayerReference Target=\"PLAYER_BGM\" />" +
                "<StartPosition>SEQ_MAIN</StartPosition></Parameters></SequenceSound></Items></SequenceSoundSet></Items></SoundSetItemFolder>" +
                "<SoundSetItemFolder Name=\"@SoundSetBanks\">"));
            Assert.Contains("song.bcseq", Convert());
            // A second run with nothing changed does not rebuild the sequence.
            Assert.DoesNotContain("song.bcseq", Convert());
            // The include is recorded relative to the cache folder.
            Assert.Contains("../inc.cseq", File.ReadAllText(Path.Combine(this.dir, "cache/Demo.depend")));

            // A changed include makes the cache dirty; its replacement must still know the include.
            File.SetLastWriteTimeUtc(Path.Combine(this.dir, "inc.cseq"), DateTime.UtcNow.AddSeconds(1));
            Assert.Contains("song.bcseq", Convert());
            // After the rebuild, the dependency file still lists the include, so a later change to
            // it is still noticed.
            Assert.Contains("../inc.cseq", File.ReadAllText(Path.Combine(this.dir, "cache/Demo.depend")));
        }

        [Fact]
        public void ArchiveBlocksAndNameLookupsMatchTheHeader()
        {
            Convert();
            byte[] b = File.ReadAllBytes(Path.Combine(this.dir, "output/Demo.bcsar"));
            // Header fields read here: the 4-byte signature, the total size at 12 (equal to the
            // file length), and a block count of 3 at 16.
            Assert.Equal("CSAR", Encoding.ASCII.GetString(b, 0, 4));
            Assert.Equal((uint)b.Length, BitConverter.ToUInt32(b, 12));
            Assert.Equal(3, BitConverter.ToUInt16(b, 16));

            // The 16-bit value at 6 is where the first block must start.
            int next = BitConverter.ToUInt16(b, 6);
            var bodies = new int[3];
            for (int i = 0; i < 3; i++)
            {
                // Header entries are 12 bytes each from 0x14: a 16-bit kind (0x2000 + i), a 32-bit
                // offset at +4 and a 32-bit size at +8.
                int offset = (int)BitConverter.ToUInt32(b, 0x18 + i * 12);
                Assert.Equal(0x2000 + i, BitConverter.ToUInt16(b, 0x14 + i * 12));
                // Blocks must lie back to back: each starts where the previous one ended.
                Assert.Equal(next, offset);
                Assert.Equal(new[] { "STRG", "INFO", "FILE" }[i], Encoding.ASCII.GetString(b, offset, 4));
                // The size in the header entry must equal the size stored at the block's own
                // offset + 4.
                Assert.Equal(BitConverter.ToUInt32(b, 0x1C + i * 12), BitConverter.ToUInt32(b, offset + 4));
                next = offset + (int)BitConverter.ToUInt32(b, offset + 4);
                // Block bodies start 8 bytes after the block signature and size.
                bodies[i] = offset + 8;
            }
            // The last block ends exactly at the end of the file.
            Assert.Equal(b.Length, next);

            // Inside the string block's body, the u32 at +4 is the string table's offset and the
            // u32 at +12 is the tree's offset, both relative to the body start.
            int table = bodies[0] + (int)BitConverter.ToUInt32(b, bodies[0] + 4);
            int tree = bodies[0] + (int)BitConverter.ToUInt32(b, bodies[0] + 12);
            // The table holds a count followed by 12-byte entries; +8 is the string's offset from
            // the table and +12 its length. The length includes a terminator, hence the − 1.
            string[] names = Enumerable.Range(0, (int)BitConverter.ToUInt32(b, table)).Select(i => Encoding.ASCII.GetString(b,
                table + (int)BitConverter.ToUInt32(b, table + 8 + i * 12), (int)BitConverter.ToUInt32(b, table + 12 + i * 12) - 1)).ToArray();
            // Names are stored in item order: stream, wave sounds, wave sound set, bank, group,
            // then players.
            Assert.Equal(new[] { "STRM_BGM", "WSD_JUMP", "WSD_LAND", "WSDSET_SE", "BANK_PIANO", "GROUP_SE", "PLAYER_SE", "PLAYER_BGM" }, names);

            string header = File.ReadAllText(Path.Combine(this.dir, "output/Demo.csid"));
            for (int i = 0; i < names.Length; i++)
            {
                int leaf = Search(b, tree, names[i]);
                // Each name's leaf holds its string index at +12 and the ID written to the header
                // at +16.
                Assert.Equal((uint)i, BitConverter.ToUInt32(b, leaf + 12));
                Assert.Contains(string.Format("{0} = 0x{1:X8};", names[i], BitConverter.ToUInt32(b, leaf + 16)), header);
            }
            // "WSD" is only a prefix of stored names. The search still ends at some leaf, so the
            // caller must compare the name stored there.
            Assert.NotEqual("WSD", names[BitConverter.ToUInt32(b, Search(b, tree, "WSD") + 12)]);
        }

        /// <summary>Walks the patricia tree binary to a leaf; returns the node's address.</summary>
        private static int Search(byte[] b, int tree, string key)
        {
            // The u32 at the tree's start is the root's index. Nodes are 20 bytes each from tree +
            // 8.
            int node = tree + 8 + 20 * (int)BitConverter.ToUInt32(b, tree);
            // A 16-bit flag of 0 marks a branch node; any other value marks a leaf.
            while (BitConverter.ToUInt16(b, node) == 0)
            {
                int bit = BitConverter.ToUInt16(b, node + 2);
                // Bits are numbered from the top bit of each character. Bits past the end of the
                // key count as 0, e.g. bit 1 of "A" (0x41) is 1.
                bool right = bit / 8 < key.Length && ((key[bit / 8] >> (7 - bit % 8)) & 1) != 0;
                // Branch nodes store the left child's index at +4 and the right child's at +8.
                node = tree + 8 + 20 * (int)BitConverter.ToUInt32(b, node + (right ? 8 : 4));
            }
            return node;
        }

        private class Item : IPatriciaTreeItem
        {
            public string Key { get; set; }
        }

        [Fact]
        public void PatriciaTreeSeparatesKeysThatArePrefixesOfOthers()
        {
            var tree = new PatriciaTree();
            // "A", "AB" and "ABC" are prefixes of each other, so separating them relies on missing
            // bits reading as 0.
            string[] keys = { "AB", "A", "ABC", "B", "BA", "A_1" };
            foreach (string key in keys)
            {
                tree.Add(new Item { Key = key });
            }
            // Six leaves need five branches: 2 × 6 − 1 = 11 nodes.
            Assert.Equal(keys.Length * 2 - 1, tree.Nodes.Count());
            foreach (string key in keys)
            {
                PatriciaTree.INode node = tree.Root;
                while (!(node is PatriciaTree.ILeaf))
                {
                    // The same bit test as Search, on node objects instead of bytes.
                    node = node.Bit / 8 < key.Length && ((key[node.Bit / 8] >> (7 - node.Bit % 8)) & 1) != 0 ? node.Right : node.Left;
                }
                Assert.Equal(key, ((PatriciaTree.ILeaf)node).Item.Key);
            }
            // Adding a key that is already present throws.
            Assert.Throws<ArgumentException>(() => tree.Add(new Item { Key = "BA" }));
        }
    }
}
