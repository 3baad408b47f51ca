/*
 * These tests import the line-based legacy format, in which "@Name" opens a list, lines read
 * "LABEL: Key=Value, ...", and braces hold nested entries. They share LegacyImportTests' folder,
 * service and Write helper. ImportNtr runs the importer while a timer confirms the dialog it
 * shows, then stops the timer. The tests check naming, resolution of players and banks by number,
 * pruning of unused wave archives, conversion of instruments, and how sequence files and their
 * includes are renamed.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BraraTia.SoundFoundation.Core.Resources;
using BraraTia.SoundFoundation.Documents;
using BraraTia.SoundFoundation.Projects;
using Xunit;

namespace BraraTia.SoundFoundation.Tests
{
    /// <summary>The text-format legacy project; the importer's OK/Cancel notice is answered OK by a timer (run under xvfb-run).</summary>
    public partial class LegacyImportTests
    {
        /// <summary>
        /// Import blocks in a modal dialog, so a WinForms timer is used; its ticks run on the UI
        /// thread while the dialog's message loop is pumping.
        /// </summary>
        private DocumentReference[] ImportNtr(string name)
        {
            var timer = new Timer { Interval = 200 };
            // Each tick sets DialogResult on every open form, which closes a modal one. The
            // collection is copied with ToArray first because closing a form changes
            // Application.OpenForms.
            timer.Tick += (sender, e) => { foreach (Form form in Application.OpenForms.Cast<Form>().ToArray()) { form.DialogResult = DialogResult.OK; } };
            timer.Start();
            using (DocumentReference document = this.Service.OpenDocument(new FileResource(Path.Combine(this.Dir, name))))
            {
                // finally stops the timer even when Import throws, so it does not keep closing
                // forms in later tests.
                try { return new SoundNtrDocumentImporter(this.Service, this.Traits).Import(document.Document); }
                finally { timer.Stop(); }
            }
        }

        [Fact]
        public void NtrSoundSetAloneIsImportedWithAProjectOfItsName()
        {
            // A sound set file with no project file around it.
            Write("sets/Solo.sarc", "@StrmList\nSTRM: FilePath=bgm.wav\n");
            DocumentReference[] imported = ImportNtr("sets/Solo.sarc");
            Assert.Equal(new[] { "Solo.cspj", "Solo.csst" }, imported.Select(r => Path.GetFileName(r.Document.Resource.Key)));
            // The generated project is named after the sound set and binds to the converted sound
            // set in the same folder.
            Assert.Equal(Path.Combine(this.Dir, "sets", "Solo.csst"), ((SoundProjectDocument)imported[0].Document).Project.Bindings.OfType<ComponentEntry>().Single().TargetFilePath);
        }

        [Fact]
        public void NtrProjectIsImportedSavedAndOpenedAsCurrentDocuments()
        {
            // The project lists one sound set and a pre-convert command section, whose lines are
            // carried across as commands.
            Write("Game.sprj", "@SoundSets\nMain: FilePath=sets/Main.sarc\n@PreConvertCommands\necho pre\n");
            // SEQ_A refers to its bank and player by zero-based position: BankNumber=0 is BANK_A
            // and PlayerNumber=1 is PL_B, the second PlayerList entry. SEQ_B uses labels. SE_1 in
            // the archive reuses SEQ_A's file. WA_UNUSED is not named by any bank.
            Write("sets/Main.sarc", "@PlayerList\nPL_A: SeqMax=2, HeapSize=1024\nPL_B\n@StrmPlayerList\nSPL\n@WaveArcList\nWA_A: SingleLoadFlag=true\nWA_UNUSED\n" +
                "@BankList\nBANK_A: FilePath=b.bnk, WaveArcLabel=WA_A\n" +
                "@SeqList\nSEQ_A: FilePath=s.smft, BankNumber=0, PlayerNumber=1 ; by numbers\nSEQ_B: FilePath=t.mus, PlayerLabel=PL_A, BankLabel=BANK_A\n" +
                "@SeqArcList\nARC: {\n  SE_1: FilePath=s.smft\n}\n@StrmList\nSTRM: FilePath=bgm.wav, FileFormat=Pcm16, PlayerLabel=SPL\n@GroupList\nGRP: {\n  SEQ_A\n}\n");
            // The unnamed PSG entry at Index=1 is named after its index. Key-split entries give
            // top keys 59 and 127. The drum set maps keys 36 and 38 and has a Null entry at 37.
            Write("sets/b.bnk", "@InstList\nPIANO: Type=Pcm, Index=0, SrcFilePath=p.wav, PcmFileType=Pcm16, Attack=120, Release=255\n: Type=Psg, Index=1, Duty=Duty_2_8\n" +
                "SPLIT: Type=KeySplit, Index=2 {\n  : Type=Pcm, Index=59, SrcFilePath=lo.wav\n  : Type=Pcm, Index=127, SrcFilePath=hi.wav\n}\n" +
                "DRUMS: Type=DrumSet, Index=3 {\n  : Type=Pcm, Index=36, SrcFilePath=kick.wav\n  : Type=Null, Index=37\n  : Type=Pcm, Index=38, SrcFilePath=snare.wav\n}\n");
            // Only the @SEQ_DATA section is expected to survive; the @SEQ_TABLE line is dropped.
            Write("sets/s.smft", "@SEQ_TABLE\nSEQ_A: 0, 1, 2, 3, 4, 5\n@SEQ_DATA\nSEQ_A:\n  cn4 127, 48\n  fin\n");
            Write("sets/t.mus", "SEQ_B:\n  fin\n");

            DocumentReference[] imported = ImportNtr("Game.sprj");

            // The sequence shared by the list and the archive is imported once; table lines are dropped.
            Assert.Equal(new[] { "Game.cspj", "Main.csst", "b.cbnk", "s.cseq", "t.mus.cseq" }, imported.Select(r => Path.GetFileName(r.Document.Resource.Key)));
            // The rewritten text uses CRLF line endings and ends with an empty line.
            Assert.Equal("SEQ_A:\r\n  cn4 127, 48\r\n  fin\r\n\r\n", ((TextSequenceSoundDocument)imported[3].Document).Text);
            foreach (DocumentReference reference in imported) { this.Service.SaveDocument(reference.Document); }

            DocumentService reader = CreateService(this.Traits);
            var projectDocument = (SoundProjectDocument)reader.OpenDocument(new FileResource(Path.Combine(this.Dir, "Game.cspj"))).Document;
            Assert.Equal(Path.Combine(this.Dir, "sets", "Main.csst"), projectDocument.Project.Bindings.OfType<ComponentEntry>().Single().TargetFilePath);
            // "echo pre" comes from the line under @PreConvertCommands.
            Assert.Equal(new[] { "echo pre" }, projectDocument.Project.PreConvertCommands);

            var soundSet = ((SoundSetDocument)reader.OpenDocument(new FileResource(Path.Combine(this.Dir, "sets", "Main.csst"))).Document).SoundSet;
            var seqA = Child<SequenceSound>(soundSet, "SEQ_A");
            var seqB = Child<SequenceSound>(soundSet, "SEQ_B");
            // Player and bank found by number when no label is given; ".smft" is replaced, another extension kept.
            Assert.Equal(new object[] { "PL_B", "BANK_A", "s.cseq", "PL_A", "BANK_A", "t.mus.cseq" },
                new object[] { seqA.PlayerReference, seqA.SoundSetBankReferences[0].TargetName, Path.GetFileName(seqA.FilePath),
                    seqB.PlayerReference, seqB.SoundSetBankReferences[0].TargetName, Path.GetFileName(seqB.FilePath) });
            // Only the wave archive a bank uses is kept; stream players become players.
            Assert.Equal(WaveArchiveLoadType.SingleLoad, Child<WaveArchive>(soundSet, "WA_A").LoadType);
            // Queried directly rather than through Child, which would throw when the name is
            // missing.
            Assert.Empty(soundSet.Children.Cast<Component>().SelectMany(c => c.Children.Cast<Component>()).Where(c => c.Name == "WA_UNUSED"));
            // SeqMax=2 becomes SoundLimit and HeapSize=1024 is kept as is.
            Assert.Equal(new object[] { 2, 1024 }, new object[] { Child<Player>(soundSet, "PL_A").SoundLimit, Child<Player>(soundSet, "PL_A").HeapSize });
            Assert.NotNull(Child<Player>(soundSet, "SPL"));

            var bank = ((BankDocument)reader.OpenDocument(new FileResource(Path.Combine(this.Dir, "sets", "b.cbnk"))).Document).Bank;
            var instruments = bank.Children.Cast<Instrument>().ToArray();
            // The first instrument's only key region holds one velocity region.
            var piano = (VelocityRegion)instruments[0].Children[0].Children[0];
            // Release 255 is percussion and leaves the default release; PSG is kept with an error comment.
            Assert.Equal(new object[] { true, 120, new Envelope().Release, WaveEncoding.Pcm16, "INST_1", "[ERR] PSG(2/8) not supported." },
                new object[] { piano.PercussionMode, piano.Envelope.Attack, piano.Envelope.Release, piano.Encoding, instruments[1].Name, instruments[1].Comment });
            // Key split: each entry's Index is its top key; drum set: each entry starts a region, null entries are skipped.
            Assert.Equal(new[] { "0-59", "60-127" }, instruments[2].Children.Cast<KeyRegion>().Select(k => k.KeyMin + "-" + k.KeyMax));
            // Split entries each become their own region, so the instrument is in velocity region
            // mode.
            Assert.Equal(InstrumentEnvelopeMode.VelocityRegion, instruments[2].EnvelopeMode);
            // The Null entry at 37 leaves a gap: each drum region spans exactly its own key.
            Assert.Equal(new[] { "36-36", "38-38" }, instruments[3].Children.Cast<KeyRegion>().Select(k => k.KeyMin + "-" + k.KeyMax));
        }

        [Fact]
        public void NtrDrumSetKeepsTheEnvelopeOfEachDrum()
        {
            // A minimal sound set: one wave archive and one bank that uses it, so the archive is
            // kept.
            Write("sets/Kit.sarc", "@WaveArcList\nWA_D\n@BankList\nBANK_D: FilePath=d.bnk, WaveArcLabel=WA_D\n");
            // Two drums with attacks 100 and 50.
            Write("sets/d.bnk", "@InstList\nDRUMS: Type=DrumSet, Index=0 {\n  : Type=Pcm, Index=36, SrcFilePath=kick.wav, Attack=100\n" +
                "  : Type=Pcm, Index=38, SrcFilePath=snare.wav, Attack=50\n}\n");
            var drums = (Instrument)ImportNtr("sets/Kit.sarc").Select(r => r.Document).OfType<BankDocument>().Single().Bank.Children[0];
            Assert.Equal(InstrumentEnvelopeMode.VelocityRegion, drums.EnvelopeMode);
            // Each key region's velocity region keeps its own attack, in source order.
            Assert.Equal(new[] { 100, 50 }, drums.Children.Cast<KeyRegion>().Select(k => ((VelocityRegion)k.Children[0]).Envelope.Attack));
        }

        [Fact]
        public void NtrSequenceIncludesSharingAnExtensionAreRenamedOnce()
        {
            Write("sets/Seq.sarc", "@SeqList\nSEQ_A: FilePath=s.smft\n");
            // Two included files both end in ".h", an extension the importer does not replace.
            Write("sets/s.smft", "#include \"a.h\"\n#include \"b.h\"\nSEQ_A:\n  fin\n");
            Write("sets/a.h", "A = 1\n");
            Write("sets/b.h", "B = 2\n");
            // Selects the converted main sequence among the returned text sequence documents.
            var sequence = ImportNtr("sets/Seq.sarc").Select(r => r.Document).OfType<TextSequenceSoundDocument>().Single(d => d.Resource.Key.EndsWith("s.cseq"));
            // Each include gets ".cseq" appended exactly once, and lines are rewritten with CRLF
            // endings.
            Assert.StartsWith("#include \"a.h.cseq\"\r\n#include \"b.h.cseq\"\r\n", sequence.Text);
        }
    }
}
