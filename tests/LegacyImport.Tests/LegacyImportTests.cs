/*
 * These tests write legacy sound projects as text files into a fresh temporary folder, import
 * them, save the results and reopen them to check the round trip. Each test instance owns its own
 * folder and a DocumentService that can read the legacy formats and both read and write the
 * current ones. WriteRvlProject lays down a fixed XML project, and ImportRvl feeds it through the
 * importer. A second service built by CreateService then opens the saved files from disk, so the
 * checks see only what was written and not objects still held by the first service. Child reaches
 * items nested one level inside a folder-like component.
 */
using System;
using System.IO;
using System.Linq;
using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Core.Resources;
using BraraTia.SoundFoundation.Documents;
using BraraTia.SoundFoundation.Legacies.FileFormat.Nw4rFileFormat;
using BraraTia.SoundFoundation.Projects;
using Xunit;

namespace BraraTia.SoundFoundation.Tests
{
    /// <summary>
    /// Legacy projects made by hand in a temporary folder, imported through the importers and
    /// DocumentService with the legacy and 007 classes registered, saved and opened again.
    /// </summary>
    public partial class LegacyImportTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens, so every instance gets its own
        /// folder and tests running in parallel cannot share files.
        /// </summary>
        internal readonly string Dir = Path.Combine(Path.GetTempPath(), "li-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// These names and extensions decide the document types and file names the importers
        /// produce. For example, a legacy "b.rbnk" is saved as "b.cbnk" and "s.rseq" as "s.cseq".
        /// </summary>
        internal readonly SoundIntermediateOutputTraits Traits = new SoundIntermediateOutputTraits
        {
            SoundProjectDocumentTypeName = PlatformCtr.SoundProjectDocument,
            SoundSetDocumentTypeName = PlatformCtr.SoundSetDocument,
            BankDocumentTypeName = PlatformCtr.BankDocument,
            SoundProjectFileExtension = "cspj",
            SoundSetFileExtension = "csst",
            BankFileExtension = "cbnk",
            TextSequenceSoundFileExtension = "cseq",
            BankIncludeFileExtension = "cinl",
        };
        internal readonly DocumentService Service;

        public LegacyImportTests()
        {
            // Creating "sets" also creates Dir. Write relies on this because File.WriteAllText
            // does not create missing folders.
            Directory.CreateDirectory(Path.Combine(this.Dir, "sets"));
            // The service is built per instance from the same Traits the importers get, so output
            // names and document types agree.
            this.Service = CreateService(this.Traits);
        }

        public void Dispose()
        {
            // Deletes the folder recursively, including the imported and saved files left by the
            // test.
            Directory.Delete(this.Dir, true);
        }

        /// <summary>Registers the legacy classes beside 007's, as an application importing legacy files does.</summary>
        internal static DocumentService CreateService(SoundIntermediateOutputTraits traits)
        {
            // Factories create empty documents by type name; readers parse files; writers save
            // them; converters turn a legacy document into its current counterpart.
            var t = new DocumentServiceTraits();
            t.DocumentFactorys.Add(new SoundProjectDocumentFactoryCtr());
            t.DocumentFactorys.Add(new SoundSetDocumentFactoryCtr());
            t.DocumentFactorys.Add(new BankDocumentFactoryCtr());
            t.DocumentFactorys.Add(new SoundProjectRvlDocumentFactory());
            t.DocumentFactorys.Add(new SoundSetRvlDocumentFactory());
            t.DocumentFactorys.Add(new BankRvlDocumentFactory());
            t.DocumentFactorys.Add(new SoundProjectNtrDocumentFactory());
            t.DocumentFactorys.Add(new SoundSetNtrDocumentFactory());
            t.DocumentFactorys.Add(new BankNtrDocumentFactory());
            // The legacy readers let OpenDocument parse the old project, sound set and bank files.
            t.DocumentReaders.Add(new SoundProjectRvlDocumentReader());
            t.DocumentReaders.Add(new SoundSetRvlDocumentReader());
            t.DocumentReaders.Add(new BankRvlDocumentReader());
            t.DocumentReaders.Add(new SoundProjectNtrDocumentReader());
            t.DocumentReaders.Add(new SoundSetNtrDocumentReader());
            t.DocumentReaders.Add(new BankNtrDocumentReader());
            // The current-format readers let a second service reopen the saved cspj, csst and cbnk
            // files.
            t.DocumentReaders.Add(new SoundProjectDocumentReaderCtr());
            t.DocumentReaders.Add(new SoundSetDocumentReaderCtr());
            t.DocumentReaders.Add(new BankDocumentReaderCtr());
            t.DocumentWriters.Add(new SoundProjectDocumentWriterCtr());
            t.DocumentWriters.Add(new SoundSetDocumentWriterCtr());
            t.DocumentWriters.Add(new BankDocumentWriterCtr());
            // Two text sequence writers are registered under different document type names, one
            // for each legacy import path.
            t.DocumentWriters.Add(new TextSequenceSoundDocumentWriter("NW TextSequenceSound Document"));
            t.DocumentWriters.Add(new TextSequenceSoundDocumentWriter("Nitro TextSequenceSound Document"));
            // Most converters take the traits so that converted documents get the current type
            // names and extensions. The bank one for the text format is given its type name and
            // "cbnk" directly.
            t.DocumentConverters.Add(new SoundProjectRvlToSoundProjectDocumentConverter(traits));
            t.DocumentConverters.Add(new SoundSetRvlToSoundSetDocumentConverter(traits));
            t.DocumentConverters.Add(new BankRvlLegacyToBankDocumentConverterCtr());
            t.DocumentConverters.Add(new SoundProjectNtrToSoundProjectDocumentConverter(traits));
            t.DocumentConverters.Add(new SoundSetNtrToSoundSetDocumentConverter(traits));
            t.DocumentConverters.Add(new BankNtrToBankDocumentConverter(PlatformCtr.BankDocument, "cbnk"));
            return new DocumentService(t);
        }

        internal string Write(string name, string text)
        {
            // The name is relative to Dir and may include "sets/", e.g. "sets/b.rbnk" becomes
            // Dir/sets/b.rbnk.
            string path = Path.Combine(this.Dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>A grandchild (an item of a pack) of the given type and name.</summary>
        internal static T Child<T>(Component parent, string name) where T : Component
        {
            // For each child, its own children come first and then the child itself, so a name
            // that appears at both levels resolves to the nested item. First throws if nothing
            // matches, and the search never goes deeper than two levels. That is why WS_A is found
            // through its wave sound set.
            return parent.Children.Cast<Component>().SelectMany(c => c.Children.Cast<Component>().Concat(new[] { c })).OfType<T>().First(c => c.Name == name);
        }

        private void WriteRvlProject(string streamSound)
        {
            // The project lists one sound set by a path relative to the project file.
            Write("Game.rprj", "<SoundMakerProject><SoundSets><SoundSet FilePath=\"sets/Main.rsst\"/></SoundSets></SoundMakerProject>");
            // The stream sound markup is passed in so each test can vary it. The rest gives one of
            // each list kind: a wave sound with pitch, send and release values; a sequence sound
            // set; a text and an SMF sequence; a bank; a player; and a group with output turned
            // off.
            Write("sets/Main.rsst", "<SoundSet><StrmList>" + streamSound + "</StrmList>" +
                "<WaveSoundSetList><WaveSoundSet Label=\"WSS\"><WaveSound Label=\"WS_A\" FilePath=\"w.wav\" FileFormat=\"Pcm8\" Pitch=\"1.5\" FxSendA=\"20\"><AdsrEnvelope Release=\"90\"/></WaveSound></WaveSoundSet></WaveSoundSetList>" +
                "<SeqSoundSetList><SeqSoundSet Label=\"SSS\"><Seq Label=\"SE_1\" FilePath=\"se.rseq\" FileType=\"SequenceSound\"/></SeqSoundSet></SeqSoundSetList>" +
                "<SeqList><Seq Label=\"SEQ_A\" FilePath=\"s.rseq\" FileType=\"Text\" Bank=\"BANK_A\"/><Seq Label=\"SEQ_B\" FilePath=\"m.mid\" FileType=\"Smf\"/></SeqList>" +
                "<BankList><Bank Label=\"BANK_A\" FilePath=\"b.rbnk\"/></BankList><PlayerList><Player Label=\"PL\" SoundLimit=\"4\"/></PlayerList>" +
                "<GroupList><Group Label=\"GRP\" OutputFlag=\"false\"><Item Label=\"SEQ_A\"/></Group></GroupList></SoundSet>");
            // The first key region carries its own envelope and the encoding is named explicitly.
            // The second has neither and points one folder up, so it resolves to Dir/q.wav.
            Write("sets/b.rbnk", "<Bank><InstList><Inst Label=\"PIANO\" PrgNo=\"3\">" +
                "<KeyRegion RangeMin=\"0\" RangeMax=\"59\"><AdsrEnvelope Attack=\"10\"/><VelRegion RangeMax=\"127\" FilePath=\"p.wav\" FileFormat=\"Pcm16\" NoteOffType=\"NoteOffAll\"/></KeyRegion>" +
                "<KeyRegion RangeMin=\"60\" RangeMax=\"127\"><VelRegion RangeMax=\"127\" FilePath=\"../q.wav\"/></KeyRegion></Inst></InstList></Bank>");
            // s.rseq and inc.rseq include each other, so the importer must follow includes without
            // looping and import each file once. The comment text mentions s.rseq too.
            Write("sets/s.rseq", "#include \"inc.rseq\"\nSEQ_A:\n  cn4 127, 48 ; see s.rseq\n  fin\n");
            Write("sets/inc.rseq", "#include \"s.rseq\"\n");
            Write("sets/se.rseq", "SE_1:\n  fin\n");
        }

        private DocumentReference[] ImportRvl()
        {
            // The legacy project reference is disposed once Import returns. The documents it
            // produced are returned as their own references.
            using (DocumentReference project = this.Service.OpenDocument(new FileResource(Path.Combine(this.Dir, "Game.rprj"))))
            {
                return new SoundRvlDocumentImporter(this.Service, this.Traits).Import(project.Document);
            }
        }

        [Fact]
        public void RvlProjectIsImportedSavedAndOpenedAsCurrentDocuments()
        {
            WriteRvlProject("<Strm Label=\"STRM_A\" Volume=\"90\" PanCurve=\"SinCos0Db\"><TrackList><Track FilePath=\"a.wav\" FileFormat=\"Pcm16\" Pan=\"10\"/></TrackList></Strm>");
            // The result order is the order asserted below: project, sound set, bank, then
            // sequence files.
            DocumentReference[] imported = ImportRvl();

            // Project, sound set, bank, then the sequence and the file it includes (once, though they include each other).
            Assert.Equal(new[] { "Game.cspj", "Main.csst", "b.cbnk", "s.cseq", "inc.cseq", "se.cseq" }, imported.Select(r => Path.GetFileName(r.Document.Resource.Key)));
            // Every "rseq" name in the text becomes "cseq", including the one inside the trailing
            // comment.
            Assert.Equal("#include \"inc.cseq\"\nSEQ_A:\n  cn4 127, 48 ; see s.cseq\n  fin\n", ((TextSequenceSoundDocument)imported[3].Document).Text);
            // Saving writes each document to its Resource.Key, the path with the new extension
            // under Dir.
            foreach (DocumentReference reference in imported) { this.Service.SaveDocument(reference.Document); }

            // A fresh service has opened nothing yet, so the reads below come from the saved files
            // alone.
            DocumentService reader = CreateService(this.Traits);
            var project = (SoundProjectDocument)reader.OpenDocument(new FileResource(Path.Combine(this.Dir, "Game.cspj"))).Document;
            // The binding path is absolute, resolved from the legacy relative "sets/Main.rsst".
            Assert.Equal(Path.Combine(this.Dir, "sets", "Main.csst"), project.Project.Bindings.OfType<ComponentEntry>().Single().TargetFilePath);

            var soundSet = ((SoundSetDocument)reader.OpenDocument(new FileResource(Path.Combine(this.Dir, "sets", "Main.csst"))).Document).SoundSet;
            var stream = Child<StreamSound>(soundSet, "STRM_A");
            // The stream takes its encoding from the track's FileFormat. The track's relative path
            // is resolved against the sound set's folder.
            Assert.Equal(new object[] { 90, PanCurve.SinCos_0Db, WaveEncoding.Pcm16, 10, Path.Combine(this.Dir, "sets", "a.wav") },
                new object[] { stream.Volume, stream.PanCurve, stream.Encoding, ((StreamSoundTrack)stream.Children[0]).Pan, ((StreamSoundTrack)stream.Children[0]).FilePath });
            var wave = Child<WaveSound>(Child<WaveSoundSet>(soundSet, "WSS"), "WS_A");
            // FxSendA maps to AuxASend and the nested AdsrEnvelope Release maps to
            // ReleaseEnvelope.
            Assert.Equal(new object[] { WaveEncoding.Pcm8, 1.5f, 20, 90 }, new object[] { wave.Encoding, wave.Pitch, wave.Sends.AuxASend, wave.ReleaseEnvelope });
            Assert.Equal(Path.Combine(this.Dir, "sets", "se.cseq"), Child<SequenceSound>(Child<SequenceSoundSet>(soundSet, "SSS"), "SE_1").FilePath);
            // Text sequences take the new extension, SMF ones keep theirs; the one bank reference is by label.
            Assert.Equal(Path.Combine(this.Dir, "sets", "s.cseq"), Child<SequenceSound>(soundSet, "SEQ_A").FilePath);
            // SMF sequences keep their "m.mid" name.
            Assert.Equal(Path.Combine(this.Dir, "sets", "m.mid"), Child<SequenceSound>(soundSet, "SEQ_B").FilePath);
            Assert.Equal("BANK_A", Child<SequenceSound>(soundSet, "SEQ_A").SoundSetBankReferences[0].TargetName);
            Assert.Equal(Path.Combine(this.Dir, "sets", "b.cbnk"), Child<SoundSetBank>(soundSet, "BANK_A").FilePath);
            // OutputFlag="false" becomes GroupOutputType.None.
            Assert.Equal(GroupOutputType.None, Child<Group>(soundSet, "GRP").OutputType);

            // Envelopes: the key region's envelope goes down to its velocity region; with two key
            // regions using region envelopes the instrument takes velocity region mode.
            var bank = ((BankDocument)reader.OpenDocument(new FileResource(Path.Combine(this.Dir, "sets", "b.cbnk"))).Document).Bank;
            // Children[n] of an instrument are key regions, and each of their Children[0] is a
            // velocity region.
            var piano = (Instrument)bank.Children[0];
            var first = (VelocityRegion)piano.Children[0].Children[0];
            var second = (VelocityRegion)piano.Children[1].Children[0];
            // The first region gets Attack 10 from its key region and NoteOffAll turns on
            // percussion mode. The second keeps the default attack from a new Envelope and falls
            // back to Adpcm because it has no FileFormat.
            Assert.Equal(new object[] { "PIANO", 3, InstrumentEnvelopeMode.VelocityRegion, 10, true, WaveEncoding.Pcm16, new Envelope().Attack, false, WaveEncoding.Adpcm, Path.Combine(this.Dir, "q.wav") },
                new object[] { piano.Name, piano.ProgramNo, piano.EnvelopeMode, first.Envelope.Attack, first.PercussionMode, first.Encoding, second.Envelope.Attack, second.PercussionMode, second.Encoding, second.FilePath });
        }

        [Fact]
        public void RvlStreamSoundWithoutTracksStopsTheImport()
        {
            // A Strm with no TrackList.
            WriteRvlProject("<Strm Label=\"STRM_A\"/>");
            // Assert.Throws needs the exact type Exception, not a subclass, with this message.
            Assert.Equal("invalid stream sound found.", Assert.Throws<Exception>(() => ImportRvl()).Message);
        }

        [Fact]
        public void MalformedLegacyFilesAreReportedAsUnsupported()
        {
            WriteRvlProject("");
            // Replaces the bank with an instrument the reader rejects, while the rest of the
            // project stays valid.
            Write("sets/b.rbnk", "<Bank><InstList><Inst Label=\"X\" Volumes=\"1\"/></InstList></Bank>");
            // The sound set being imported tags the exception; FilePath names the file itself.
            var exception = Assert.Throws<FileNotSupportedException>(() => ImportRvl());
            // FilePath points at the bank that failed. Data["ImportFilePath"] holds the sound set
            // whose import pulled the bank in.
            Assert.Equal(Path.Combine(this.Dir, "sets", "b.rbnk"), exception.FilePath);
            Assert.Equal(Path.Combine(this.Dir, "sets", "Main.rsst"), exception.Data["ImportFilePath"]);

            // Truncated XML: the sound set itself can no longer be parsed, so it becomes the file
            // named by FilePath.
            Write("sets/Main.rsst", "<SoundSet><StrmList>");
            exception = Assert.Throws<FileNotSupportedException>(() => ImportRvl());
            Assert.Equal(Path.Combine(this.Dir, "sets", "Main.rsst"), exception.FilePath);
        }

        [Fact]
        public void RvlInstrumentWithOneKeyRegionKeepsItsRegionEnvelopes()
        {
            WriteRvlProject("");
            // One key region whose two velocity regions each carry a different attack (10 and 90).
            Write("sets/b.rbnk", "<Bank><InstList><Inst Label=\"PIANO\" PrgNo=\"3\"><KeyRegion RangeMin=\"0\" RangeMax=\"127\">" +
                "<VelRegion RangeMax=\"63\" FilePath=\"p.wav\"><AdsrEnvelope Attack=\"10\"/></VelRegion>" +
                "<VelRegion RangeMin=\"64\" RangeMax=\"127\" FilePath=\"f.wav\"><AdsrEnvelope Attack=\"90\"/></VelRegion></KeyRegion></Inst></InstList></Bank>");
            var piano = (Instrument)ImportRvl().Select(r => r.Document).OfType<BankDocument>().Single().Bank.Children[0];
            // Velocity region mode keeps both envelopes even though only one key region exists.
            Assert.Equal(InstrumentEnvelopeMode.VelocityRegion, piano.EnvelopeMode);
        }
    }
}
