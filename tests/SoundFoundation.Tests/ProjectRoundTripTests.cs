/*
 * Writes a small sound project as XML files in a temporary directory, opens it through a
 * SoundProjectService built on a DocumentService, and checks what is read, what is saved back, how
 * renames and removals reach the project, the HTML sound list report, document sharing, closing
 * and the dependency service. The constructor registers a factory, reader and writer for each of
 * the project, sound set and bank documents, and Dispose closes the project before deleting the
 * directory. WriteProject and WriteSoundSetAndBank write the inputs through Write, and each test
 * opens the project before checking it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using BraraTia.SoundFoundation.Conversion;
using BraraTia.SoundFoundation.Conversion.BraraTiaReport;
using BraraTia.SoundFoundation.Core.Resources;
using BraraTia.SoundFoundation.Documents;
using BraraTia.SoundFoundation.Projects;
using Xunit;

namespace BraraTia.SoundFoundation.Tests
{
    /// <summary>
    /// A project written by hand (.cspj with one .csst holding a stream sound, a wave sound and a
    /// bank entry, plus the .cbnk) opened and saved through DocumentService with 007's classes.
    /// </summary>
    public class ProjectRoundTripTests : IDisposable
    {
        private const string Ns = "xmlns=\"BraraTia.SoundFoundation.FileFormats.BraraTia\"";
        private readonly string dir = Path.Combine(Path.GetTempPath(), "sf-" + Guid.NewGuid().ToString("N"));
        private readonly DocumentService documentService;
        private readonly SoundProjectService projectService;

        public ProjectRoundTripTests()
        {
            Directory.CreateDirectory(this.dir);
            var traits = new DocumentServiceTraits();
            traits.DocumentFactorys.Add(new SoundProjectDocumentFactoryCtr());
            traits.DocumentFactorys.Add(new SoundSetDocumentFactoryCtr());
            traits.DocumentFactorys.Add(new BankDocumentFactoryCtr());
            traits.DocumentReaders.Add(new SoundProjectDocumentReaderCtr());
            traits.DocumentReaders.Add(new SoundSetDocumentReaderCtr());
            traits.DocumentReaders.Add(new BankDocumentReaderCtr());
            traits.DocumentWriters.Add(new SoundProjectDocumentWriterCtr());
            traits.DocumentWriters.Add(new SoundSetDocumentWriterCtr());
            traits.DocumentWriters.Add(new BankDocumentWriterCtr());
            this.documentService = new DocumentService(traits);
            // The type names tell the project service which registered document kinds stand for
            // the project, its sound sets and its banks.
            this.projectService = new SoundProjectService(this.documentService, new SoundIntermediateOutputTraits()
            {
                SoundProjectDocumentTypeName = PlatformCtr.SoundProjectDocument,
                SoundSetDocumentTypeName = PlatformCtr.SoundSetDocument,
                BankDocumentTypeName = PlatformCtr.BankDocument,
            });
        }

        /// <summary>
        /// The project is closed before the directory holding its files is removed.
        /// </summary>
        public void Dispose()
        {
            this.projectService.Close();
            Directory.Delete(this.dir, true);
        }

        /// <summary>
        /// Wraps body in the envelope every file shares: the XML declaration, the root element with
        /// the namespace, Version and platform attributes, and a Head with a title.
        /// </summary>
        private string Write(string name, string root, string version, string body)
        {
            string path = Path.Combine(this.dir, name);
            File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<" + root + " " + Ns + " Version=\"" + version +
                "\" Platform=\"Ctr\"><Head><Title>t</Title></Head><Body>" + body + "</Body></" + root + ">");
            return path;
        }

        private string WriteProject(string soundSetFile)
        {
            // The project binds one sound set by a path relative to the project file, and sets an
            // output directory, label output, one pre-convert command, a player stream count of 2
            // and a per-sound-set list report of four columns, with Comment marked not to be
            // output.
            return Write("Demo.cspj", "SoundProject", "1.0.0.0",
                "<SoundProject><ProjectSoundSets><ProjectSoundSet Name=\"Main\"><Parameters><FilePath>" + soundSetFile +
                "</FilePath></Parameters></ProjectSoundSet></ProjectSoundSets>" +
                "<Convert><Parameters><OutputDirectoryPath>bin</OutputDirectoryPath><OutputLabel>true</OutputLabel></Parameters>" +
                "<PreConvertCommands><Command>echo pre</Command></PreConvertCommands></Convert>" +
                "<SoundArchivePlayer><Parameters><SoundArchivePlayerStreamSoundCount>2</SoundArchivePlayerStreamSoundCount></Parameters></SoundArchivePlayer>" +
                "<SoundListOutputs><SoundListOutput Name=\"list\" FilePath=\"report/list.html\" OutputType=\"EachSoundSet\"><ListOutputs>" +
                "<ListOutput Name=\"Sounds\"><ListColumnOutputs><ListColumnOutput Name=\"Name\" /><ListColumnOutput Name=\"ItemType\" />" +
                "<ListColumnOutput Name=\"Volume\" /><ListColumnOutput Name=\"Comment\" IsOutput=\"false\" /></ListColumnOutputs></ListOutput>" +
                "</ListOutputs></SoundListOutput></SoundListOutputs>" +
                "</SoundProject>");
        }

        private void WriteSoundSetAndBank()
        {
            // One sound set with a folder per item kind, each named with an @ prefix: a stream
            // sound with one track, a wave sound set holding WSD_JUMP, a bank entry pointing at
            // piano.cbnk and a Link group.
            Write("Main.csst", "SoundSet", "1.1.0.0",
                "<SoundSet><Items>" +
                "<SoundSetItemFolder Name=\"@StreamSounds\"><Items><StreamSound Name=\"STRM_BGM\"><Parameters>" +
                "<FilePath>wave/bgm.wav</FilePath><Volume>80</Volume></Parameters>" +
                "<Items><StreamSoundTrack><Parameters><Volume>100</Volume></Parameters></StreamSoundTrack></Items></StreamSound></Items></SoundSetItemFolder>" +
                "<SoundSetItemFolder Name=\"@WaveSoundSets\"><Items><WaveSoundSet Name=\"WSDSET\"><Items><WaveSound Name=\"WSD_JUMP\"><Parameters>" +
                "<FilePath>wave/jump.wav</FilePath><WaveEncoding>Pcm16</WaveEncoding><Pan>32</Pan><PanCurve>SinCos(-3dB)</PanCurve>" +
                "<Sound3D><Parameters><DecayRatio3D>0.25</DecayRatio3D></Parameters></Sound3D>" +
                "</Parameters></WaveSound></Items></WaveSoundSet></Items></SoundSetItemFolder>" +
                "<SoundSetItemFolder Name=\"@SoundSetBanks\"><Items><SoundSetBank Name=\"BANK_PIANO\"><Parameters>" +
                "<FilePath>piano.cbnk</FilePath></Parameters></SoundSetBank></Items></SoundSetItemFolder>" +
                "<SoundSetItemFolder Name=\"@Groups\"><Items><Group Name=\"GROUP_A\"><Parameters>" +
                "<GroupOutputType>Link</GroupOutputType></Parameters></Group></Items></SoundSetItemFolder>" +
                "</Items></SoundSet>");
            // The bank has one instrument, program 3, with one key region spanning keys 10 to 90.
            Write("piano.cbnk", "Bank", "1.0.0.0",
                "<Bank Name=\"piano\"><Items><Instrument Name=\"INST_PIANO\"><Parameters><ProgramNo>3</ProgramNo></Parameters><Items>" +
                "<KeyRegion Name=\"KR\"><Parameters><KeyMin>10</KeyMin><KeyMax>90</KeyMax></Parameters></KeyRegion>" +
                "</Items></Instrument></Items></Bank>");
        }

        /// <summary>
        /// Saves every document the project service currently holds.
        /// </summary>
        private void SaveAll()
        {
            foreach (SoundDocument document in this.projectService.Documents.Values)
            {
                this.documentService.SaveDocument(document);
            }
        }

        [Fact]
        public void HandMadeProjectOpensAndSavesBackEqual()
        {
            string projectPath = WriteProject("Main.csst");
            WriteSoundSetAndBank();

            this.projectService.Open(projectPath);
            AssertContents();
            // The bank is opened on its own through the document service and saved inside the
            // using block, before the reference is disposed.
            using (DocumentReference bank = this.documentService.OpenDocument(new FileResource(Path.Combine(this.dir, "piano.cbnk"))))
            {
                var instrument = (Instrument)((BankDocument)bank.Document).Bank.Children[0];
                Assert.Equal("INST_PIANO", instrument.Name);
                // ProgramNo and KeyMax must come back as int values 3 and 90.
                Assert.Equal(3, instrument.Parameters["ProgramNo"].Value);
                Assert.Equal(90, instrument.Children[0].Parameters["KeyMax"].Value);
                this.documentService.SaveDocument(bank.Document);
            }

            SaveAll();
            string[] files = { "Demo.cspj", "Main.csst", "piano.cbnk" };
            string[] firstSave = files.Select(f => File.ReadAllText(Path.Combine(this.dir, f))).ToArray();
            // Paths stay relative when saved: the sound set still names its wave files and neither
            // file contains the temporary directory.
            Assert.Contains("wave", firstSave[1]);
            Assert.DoesNotContain(this.dir, firstSave[0] + firstSave[1]);

            // Closing and reopening reads the project back from the files just saved.
            this.projectService.Close();
            this.projectService.Open(projectPath);
            AssertContents();
            using (DocumentReference bank = this.documentService.OpenDocument(new FileResource(Path.Combine(this.dir, "piano.cbnk"))))
            {
                this.documentService.SaveDocument(bank.Document);
            }
            SaveAll();
            // The hand-written input need not match, but a second open and save must reproduce the
            // first save exactly.
            Assert.Equal(firstSave, files.Select(f => File.ReadAllText(Path.Combine(this.dir, f))).ToArray());
        }

        [Fact]
        public void PitchIsReadAndWrittenWithAPointWhateverTheCulture()
        {
            string projectPath = WriteProject("Main.csst");
            WriteSoundSetAndBank();
            string soundSetPath = Path.Combine(this.dir, "Main.csst");
            // Adds a Pitch of 0.5 to the wave sound's parameters.
            File.WriteAllText(soundSetPath, File.ReadAllText(soundSetPath).Replace("<Pan>32</Pan>", "<Pan>32</Pan><Pitch>0.5</Pitch>"));

            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // German formatting uses a comma as decimal separator, so culture-dependent
                // parsing or writing of 0.5 would show here.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                this.projectService.Open(projectPath);
                Assert.Equal(0.5f, this.projectService.WaveSounds.Single().Pitch);
                SaveAll();
            }
            finally
            {
                // Restoring the culture keeps it from leaking into other tests on the thread.
                CultureInfo.CurrentCulture = culture;
            }
            Assert.Contains("<Pitch>0.5</Pitch>", File.ReadAllText(soundSetPath));
        }

        private void AssertContents()
        {
            SoundProject project = this.projectService.Project;
            Assert.Equal("Demo", project.Name);
            Assert.Equal("bin", project.OutputDirectoryPath);
            Assert.True(project.OutputLabel);
            Assert.Equal(2, project.SoundArchivePlayerStreamSoundCount);
            Assert.Equal(new[] { "echo pre" }, project.PreConvertCommands);
            // Read paths are absolute, resolved against the project's directory.
            Assert.Equal(Path.Combine(this.dir, "Main.csst"), Assert.Single(project.Bindings).TargetFilePath);

            StreamSound stream = Assert.Single(this.projectService.StreamSounds);
            Assert.Equal("STRM_BGM", stream.Name);
            // The stream's relative FilePath wave/bgm.wav is resolved against the sound set's
            // directory.
            Assert.Equal(Path.Combine(this.dir, "wave", "bgm.wav"), stream.FilePath);
            Assert.Equal(80, stream.Volume);
            Assert.Equal(100, ((StreamSoundTrack)Assert.Single(stream.Children)).Volume);
            Assert.Equal("Main", Assert.Single(this.projectService.SoundSets).Name);

            WaveSound wave = Assert.Single(this.projectService.WaveSounds);
            Assert.Equal("WSD_JUMP", wave.Name);
            Assert.Equal(WaveEncoding.Pcm16, wave.Encoding);
            Assert.Equal(32, wave.Pan);
            // The XML value SinCos(-3dB) maps to PanCurve.SinCos.
            Assert.Equal(PanCurve.SinCos, wave.PanCurve);
            Assert.Equal(0.25f, wave.Sound3D.DecayRatio3D);

            Assert.Equal(GroupOutputType.Link, Assert.Single(this.projectService.Groups).OutputType);

            SoundSetBank bank = Assert.Single(this.projectService.SoundSetBanks);
            Assert.Equal(Path.Combine(this.dir, "piano.cbnk"), bank.FilePath);
        }

        [Fact]
        public void RenamesAndRemovalRouteToTheProject()
        {
            string projectPath = WriteProject("Main.csst");
            WriteSoundSetAndBank();
            this.projectService.Open(projectPath);

            WaveSound wave = this.projectService.WaveSounds.Single();
            wave.Name = "WSD_LAND";
            // Renaming a wave sound re-keys it in the component dictionary.
            Assert.True(this.projectService.ComponentDictionary.Contains("WSD_LAND"));
            Assert.False(this.projectService.ComponentDictionary.Contains("WSD_JUMP"));

            SoundSet soundSet = this.projectService.SoundSets.Single();
            soundSet.Name = "Renamed";
            // A sound set rename carries over to the name of its project binding.
            Assert.Equal("Renamed", this.projectService.Project.Bindings[0].Name);

            // Removal by file path drops the binding, the sound set and its components from the
            // dictionary.
            this.projectService.RemoveSoundSet(Path.Combine(this.dir, "Main.csst"));
            Assert.Empty(this.projectService.Project.Bindings);
            Assert.Empty(this.projectService.SoundSets);
            Assert.False(this.projectService.ComponentDictionary.Contains("WSD_LAND"));
        }

        [Fact]
        public void SoundListReportListsTheSoundsOfEachSoundSet()
        {
            string projectPath = WriteProject("Main.csst");
            WriteSoundSetAndBank();
            this.projectService.Open(projectPath);

            SoundListOutput output = Assert.Single(this.projectService.Project.SoundListOutputSettings.ListOutputs);
            Assert.Equal("report/list.html", output.FilePath);

            var writer = new StringWriter();
            // Exports the report for the project's single list output into a string.
            new SoundProjectReportExporter() { Generator = "test" }.Export(writer, this.projectService, output);
            string html = writer.ToString();

            // EachSoundSet output heads each sound set's table with its name; rows show the
            // stream's name, item type and volume 80, and the wave sound.
            Assert.Contains("<h2>Main</h2>", html);
            Assert.Contains("<td>STRM_BGM</td>", html);
            Assert.Contains("<td>Stream</td>", html);
            Assert.Contains("<td>80</td>", html);
            Assert.Contains("<td>WSD_JUMP</td>", html);
            Assert.Contains("function SortTable", html);
            // The Comment column has IsOutput false and must get no header.
            Assert.DoesNotContain(">Comment</th>", html);
        }

        [Fact]
        public void DocumentServiceSharesOpenDocumentsAndRejectsUnknownFiles()
        {
            WriteSoundSetAndBank();
            string other = Path.Combine(this.dir, "other.txt");
            File.WriteAllText(other, "<Other/>");

            using (DocumentReference first = this.documentService.OpenDocument(new FileResource(Path.Combine(this.dir, "Main.csst"))))
            using (DocumentReference second = this.documentService.OpenDocument(new FileResource(Path.Combine(this.dir, "Main.csst"))))
            {
                // Opening the same path twice yields one shared document, with each reference
                // disposed separately.
                Assert.Same(first.Document, second.Document);
            }
            // A file whose root no registered reader accepts gives null rather than an exception.
            Assert.Null(this.documentService.OpenDocument(new FileResource(other)));
        }

        [Fact]
        public void ClosingAfterADocumentReferenceWasFinalizedDoesNotThrow()
        {
            // As at exit, when an unclosed service is closed by its finalizer after the finalizers
            // of its document references ran (reopening puts the sound set before the project).
            string projectPath = WriteProject("Main.csst");
            WriteSoundSetAndBank();
            this.projectService.Open(projectPath);
            this.projectService.Close();
            this.projectService.Open(projectPath);
            // Closing every reference to the project file by hand stands in for finalizers that
            // already ran.
            foreach (DocumentReference reference in this.documentService.DocumentManager.Find(projectPath))
            {
                reference.Close();
            }

            // Close must cope with the already-closed references and still leave no project
            // document.
            this.projectService.Close();
            Assert.Null(this.projectService.ProjectDocument);
        }

        [Fact]
        public void ConvertDependenciesOfAProjectOpenedBeforeAttachOrClosedAreEmpty()
        {
            string projectPath = WriteProject("Main.csst");
            WriteSoundSetAndBank();
            this.projectService.Open(projectPath);
            WaveSound wave = this.projectService.WaveSounds.Single();
            // Output and intermediate directories and an empty Demo.depend with no output items
            // exist before the dependency service attaches to the already open project.
            Directory.CreateDirectory(this.projectService.ProjectOutputPath);
            Directory.CreateDirectory(this.projectService.ProjectIntermediateOutputPath);
            File.WriteAllText(Path.Combine(this.projectService.ProjectIntermediateOutputPath, "Demo.depend"),
                "<BraraTiaSoundDependency Version=\"2.0\"><DependencyManager><OutputItems /></DependencyManager></BraraTiaSoundDependency>");
            var dependencies = new SoundProjectConvertDependencyService();
            dependencies.Attach(this.projectService);

            dependencies.UpdateSoundProjectBinaryInformations();
            // With no binary recorded, the data size reads -1 and no binary path is returned.
            Assert.Equal(-1, wave.Parameters["DataSize"].Value);
            Assert.Empty(dependencies.GetBinaryFilePath(wave));
            // After the project closes, the query must still return an empty result rather than
            // fail.
            this.projectService.Close();
            Assert.Empty(dependencies.GetBinaryFilePath(wave));
        }

        [Fact]
        public void MissingSoundSetIsReportedAndLeavesNoProjectOpen()
        {
            string projectPath = WriteProject("Missing.csst");

            // Opening a project whose sound set file is missing throws an IOException or subclass
            // naming that file.
            var e = Assert.ThrowsAny<IOException>(() => this.projectService.Open(projectPath));
            Assert.Contains("Missing.csst", e.Message);
            // The failed open must not leave a half-open project behind.
            Assert.Null(this.projectService.ProjectDocument);
        }

        [Fact]
        public void NewSoundSetIsAnnouncedOnce()
        {
            string projectPath = WriteProject("Main.csst");
            WriteSoundSetAndBank();
            this.projectService.Open(projectPath);
            int added = 0;
            // Subscribing after Open keeps the sound sets loaded at open from being counted.
            this.projectService.SoundSetAdded += (sender, e) => added++;

            this.projectService.AddNewSoundSet(Path.Combine(this.dir, "Extra.csst"));

            // One event for the new sound set, and a second binding next to Main.
            Assert.Equal(1, added);
            Assert.Equal(2, this.projectService.Project.Bindings.Count);
        }
    }
}
