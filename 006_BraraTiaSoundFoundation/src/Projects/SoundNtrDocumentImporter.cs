/*
 * Converts a legacy Nitro sound project, or a lone legacy sound set, into intermediate-format
 * documents and returns references to everything it produced. Import asks the user to confirm,
 * wraps a lone sound set in a temporary project and converts the project. ImportSoundSetDocuments
 * then opens every listed sound set, and ImportSoundSet converts each one with its banks and text
 * sequences. Text sequences are read, their file references are rewritten to the new extensions,
 * and their include dependencies are followed recursively through a shared path set. Each stage
 * closes the references it gathered if a later step throws, then rethrows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Core.Resources;
using BraraTia.SoundFoundation.Documents;
using BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate;
using BraraTia.SoundFoundation.Legacies.FileFormat.NitroFileFormat;
using BraraTia.SoundFoundation.Resources;
using BraraTia.ToolDevelopmentKit;
using FileResource = BraraTia.SoundFoundation.Core.Resources.FileResource;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// 旧形式のサウンドプロジェクトおよびサウンドセットをインポートします。
    /// </summary>
    public class SoundNtrDocumentImporter : IDocumentImporter
    {
        /// <summary>
        /// Key under which the failing file's full path is stored in an exception's Data dictionary
        /// before it is rethrown, so a caller can tell which file could not be read.
        /// </summary>
        private const string ImportFilePathKey = "ImportFilePath";
        /// <summary>
        /// Matches a line whose first non-blank text is #include followed by a name ending in .sbdl
        /// in angle brackets or quotes, such as `  #include "drums.sbdl"`; CommentOutMatchedLines
        /// applies it case-insensitively.
        /// </summary>
        private const string SbdlIncludePattern = "^\\s*#include\\s*(<[^>]*\\.sbdl\\s*>|\"[^\"]*\\.sbdl\\s*\")";

        // フィールド
        private readonly DocumentService _documentService;
        /// <summary>
        /// Supplies the destination document type names and the file extensions used when rewriting
        /// sequence text and output paths.
        /// </summary>
        private readonly SoundIntermediateOutputTraits _intermediateOutputTraits;
        /// <summary>
        /// Set by Import when a lone sound set is wrapped in a temporary project. Both logging
        /// checks read it, and ImportSoundSetDocuments clears it at the first sound set, so only
        /// the initial log entries are skipped.
        /// </summary>
        private bool _isSoundSetImport;

        // パブリック メソッド
        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="documentService">ドキュメントサービス。</param>
        /// <param name="intermediateOutputTraits">中間出力の特性。</param>
        public SoundNtrDocumentImporter(DocumentService documentService, SoundIntermediateOutputTraits intermediateOutputTraits)
        {
            // Both dependencies are required, so a null one fails here rather than at first use.
            Ensure.Argument.NotNull(documentService);
            Ensure.Argument.NotNull(intermediateOutputTraits);

            _documentService = documentService;
            _intermediateOutputTraits = intermediateOutputTraits;
        }

        // プロパティ
        /// <summary>
        /// インポート元のドキュメントの種類を取得します。
        /// </summary>
        public string SourceDocumentTypeName
        {
            // Fixed name of the legacy project document type this importer accepts.
            get { return "Nitro SoundProject LegacyDocument"; }
        }

        /// <summary>
        /// インポート先のドキュメントの種類を取得します。
        /// </summary>
        public string DestinationDocumentTypeName
        {
            get { return _intermediateOutputTraits.SoundProjectDocumentTypeName; }
        }

        /// <summary>
        /// ドキュメントをインポートします。
        /// </summary>
        /// <param name="document">インポートするドキュメント。</param>
        /// <returns>インポートしたドキュメントへの参照の配列。キャンセルされた場合は null。</returns>
        public DocumentReference[] Import(Document document)
        {
            // Only the two legacy kinds are accepted, and each must be file-backed because later
            // paths are derived from file paths.
            Ensure.Argument.True(document is SoundProjectNtrDocument || document is SoundSetNtrDocument);
            Ensure.Argument.True(document.Resource is FileResource);

            List<DocumentReference> results = new List<DocumentReference>();

            // The entry assembly's product name becomes the caption of the confirmation dialog.
            AssemblyProductAttribute product = (AssemblyProductAttribute)Attribute.GetCustomAttribute(
                Assembly.GetEntryAssembly(), typeof(AssemblyProductAttribute));

            DialogResult dialogResult = MessageBox.Show(
                MessageResource.Message_ImportNotes, product.Product,
                MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);

            // Cancelling returns null before anything is opened or converted, so there is nothing
            // to close.
            if (dialogResult == DialogResult.Cancel)
            {
                return null;
            }

            string typeName = _intermediateOutputTraits.SoundProjectDocumentTypeName;
            string soundSetFilePath = string.Empty;
            string projectFilePath = string.Empty;

            // サウンドセット単体の場合は、仮のプロジェクトを作成します。
            if (document is SoundSetNtrDocument)
            {
                _isSoundSetImport = true;

                SoundSetNtrDocument soundSetDocument = (SoundSetNtrDocument)document;
                SoundProjectNtrDocument projectDocument = new SoundProjectNtrDocument();
                projectDocument.Project = new NitroSoundMakerProject();

                // Example: a sound set main.<ext> in C:\snd yields project path C:\snd\main.sprj,
                // holding a single sound set entry named main.
                soundSetFilePath = soundSetDocument.SoundSet.FilePath;
                projectFilePath = Path.GetDirectoryName(soundSetFilePath);
                projectFilePath = Path.Combine(projectFilePath, Path.GetFileNameWithoutExtension(soundSetFilePath) + ".sprj");

                projectDocument.Resource = new FileResource(projectFilePath);
                projectDocument.Project.FilePath = projectFilePath;

                NitroSoundMakerProject.SoundSet soundSet = new NitroSoundMakerProject.SoundSet();
                soundSet.FilePath = soundSetFilePath;
                soundSet.Name = Path.GetFileNameWithoutExtension(soundSetFilePath);
                projectDocument.Project.SoundSets.Add(soundSet);

                // From here on both cases run the same path, with the temporary project as the
                // source.
                document = projectDocument;
            }

            try
            {
                // For a lone sound set the temporary project file is not on disk, so its import is
                // not logged.
                if (!_isSoundSetImport)
                {
                    ImportLog.WriteLine(MessageResource.Message_ImportFile, document.Resource.Key);
                }

                // The project is converted first, so its reference heads the result array; sound
                // set, bank and sequence references follow in conversion order.
                DocumentReference projectReference = _documentService.ConvertDocument(document, typeName);
                results.Add(projectReference);

                // The cast always yields a project here, because a lone sound set was replaced
                // above.
                DocumentReference[] soundSetReferences = ImportSoundSetDocuments(document as SoundProjectNtrDocument);
                results.AddRange(soundSetReferences);
            }
            catch
            {
                // Closes whatever was already converted, so a failed import leaves no documents
                // open, then rethrows the original exception.
                foreach (DocumentReference reference in results)
                {
                    reference.Close();
                }

                throw;
            }

            return results.ToArray();
        }

        // プライベート メソッド
        private DocumentReference[] ImportSoundSetDocuments(SoundProjectNtrDocument projectDocument)
        {
            List<DocumentReference> results = new List<DocumentReference>();
            // Sound set paths in the project are resolved against the project file's directory.
            string projectDirectory = Path.GetDirectoryName(projectDocument.Project.FilePath);
            // Holds the opened legacy sound sets. They are needed only during conversion and are
            // closed in the finally block whether or not it succeeds.
            List<DocumentReference> soundSetReferences = new List<DocumentReference>();

            try
            {
                try
                {
                    // The first pass opens and checks every sound set before any is converted, so
                    // a missing or wrong-type file stops the import before conversion starts.
                    foreach (NitroSoundMakerProject.SoundSet soundSet in projectDocument.Project.SoundSets)
                    {
                        string filePath = Path.GetFullPath(Path.Combine(projectDirectory, soundSet.FilePath));

                        if (filePath == null)
                        {
                            throw new ArgumentNullException("filePath");
                        }

                        // In a lone sound set import, the first set is the file the user chose, so
                        // its read is not logged; clearing the flag lets any later set be logged.
                        if (_isSoundSetImport)
                        {
                            _isSoundSetImport = false;
                        }
                        else
                        {
                            ImportLog.WriteLine(MessageResource.Message_ImportFileRead, filePath);
                        }

                        DocumentReference soundSetReference = null;

                        try
                        {
                            soundSetReference = _documentService.OpenDocument(new FileResource(filePath));
                        }
                        catch (Exception exception)
                        {
                            // Tags the exception with the path via ImportFilePathKey before
                            // rethrowing it.
                            exception.Data[ImportFilePathKey] = filePath;
                            throw exception;
                        }

                        // OpenDocument may return null or a document of another kind; both are
                        // reported as an unsupported file.
                        if (soundSetReference == null)
                        {
                            throw new FileNotSupportedException(filePath);
                        }

                        if (!(soundSetReference.Document is SoundSetNtrDocument))
                        {
                            throw new FileNotSupportedException(filePath);
                        }

                        ((SoundSetNtrDocument)soundSetReference.Document).SoundProjectNtrDocument = projectDocument;

                        SoundSetNtrDocument soundSetDocument = (SoundSetNtrDocument)soundSetReference.Document;
                        // Each sound set is linked to its project and listed in the project's
                        // SoundSetNtrDocuments before any conversion begins.
                        projectDocument.SoundSetNtrDocuments.Add(soundSetDocument);

                        soundSetReferences.Add(soundSetReference);
                    }

                    // The second pass converts each sound set and collects its converted
                    // references in order.
                    foreach (DocumentReference soundSetReference in soundSetReferences)
                    {
                        SoundSetNtrDocument soundSetDocument = soundSetReference.Document as SoundSetNtrDocument;
                        soundSetDocument.SoundProjectNtrDocument = projectDocument;

                        DocumentReference[] references = ImportSoundSet(soundSetDocument);
                        results.AddRange(references);
                    }
                }
                catch
                {
                    // On failure the converted references are closed here; the opened legacy sets
                    // are closed by the finally block.
                    foreach (DocumentReference reference in results)
                    {
                        reference.Close();
                    }

                    throw;
                }
            }
            finally
            {
                // This also runs on success, because the returned references are the converted
                // documents, not these opened legacy ones.
                foreach (DocumentReference soundSetReference in soundSetReferences)
                {
                    soundSetReference.Close();
                }
            }

            return results.ToArray();
        }

        private DocumentReference[] ImportSoundSet(SoundSetNtrDocument soundSetDocument)
        {
            List<DocumentReference> results = new List<DocumentReference>();

            try
            {
                string typeName = _intermediateOutputTraits.SoundSetDocumentTypeName;

                ImportLog.WriteLine(MessageResource.Message_ImportFile, soundSetDocument.Resource.Key);

                DocumentReference soundSetReference = _documentService.ConvertDocument(soundSetDocument, typeName);

                if (soundSetReference == null)
                {
                    throw new FileNotSupportedException(soundSetDocument.Resource.Key);
                }

                // A result of the wrong type is closed here because it never reaches results,
                // which the catch below closes.
                if (!(soundSetReference.Document is SoundSetDocument))
                {
                    soundSetReference.Close();
                    throw new FileNotSupportedException(soundSetDocument.Resource.Key);
                }

                results.Add(soundSetReference);

                // Banks are appended after the sound set and before sequences, so the array reads:
                // sound set, banks, sequences.
                foreach (DocumentReference reference in ImportBanks(soundSetDocument))
                {
                    results.Add(reference);
                }

                foreach (DocumentReference reference in ImportSequences(soundSetDocument))
                {
                    results.Add(reference);
                }
            }
            catch
            {
                foreach (DocumentReference reference in results)
                {
                    reference.Close();
                }

                throw;
            }

            return results.ToArray();
        }

        private DocumentReference[] ImportBanks(SoundSetNtrDocument soundSetDocument)
        {
            List<DocumentReference> results = new List<DocumentReference>();
            // Bank paths are resolved against the sound set file's directory.
            string soundSetDirectory = Path.GetDirectoryName(soundSetDocument.SoundSet.FilePath);

            try
            {
                foreach (NitroTextSndArcBank bank in soundSetDocument.SoundSet.SndArc.BankList)
                {
                    string filePath = Path.GetFullPath(Path.Combine(soundSetDirectory, bank.FilePath));
                    string typeName = _intermediateOutputTraits.BankDocumentTypeName;

                    // BankNtrDocumentImporter converts each bank and returns the reference
                    // collected here.
                    DocumentReference bankReference = BankNtrDocumentImporter.ImportBankDocument(_documentService, typeName, filePath);
                    results.Add(bankReference);
                }
            }
            catch
            {
                foreach (DocumentReference reference in results)
                {
                    reference.Close();
                }

                throw;
            }

            return results.ToArray();
        }

        private DocumentReference[] ImportSequences(SoundSetNtrDocument soundSetDocument)
        {
            List<DocumentReference> results = new List<DocumentReference>();
            string soundSetDirectory = Path.GetDirectoryName(soundSetDocument.SoundSet.FilePath);
            // Shared by the top-level sequence list and every sequence archive, so a text file
            // listed several times, or included by several sequences, is imported only once.
            HashSet<string> importedFilePaths = new HashSet<string>();

            try
            {
                ImportSequenceList(results, importedFilePaths, soundSetDocument.SoundSet.SndArc.SeqList, soundSetDirectory);

                foreach (NitroTextSndArcSeqArc seqArc in soundSetDocument.SoundSet.SndArc.SeqArcList)
                {
                    ImportSequenceList(results, importedFilePaths, seqArc.SeqList, soundSetDirectory);
                }
            }
            catch
            {
                foreach (DocumentReference reference in results)
                {
                    reference.Close();
                }

                throw;
            }

            return results.ToArray();
        }

        private void ImportSequenceList(List<DocumentReference> results, HashSet<string> importedFilePaths,
                                        NitroTextSndArcSeqList seqList, string searchPath)
        {
            foreach (NitroTextSndArcSeq seq in seqList)
            {
                // Only sequences stored as text are imported; every other file type is skipped.
                if (seq.FileType != NitroTextSndArcSeqFileType.Text)
                {
                    continue;
                }

                string filePath = Path.GetFullPath(Path.Combine(searchPath, seq.FilePath));

                // searchPath, the sound set directory, is also handed to the lexer as its include
                // search path.
                DocumentReference[] references = ImportTextSequence(filePath, importedFilePaths, searchPath);
                results.AddRange(references);
            }
        }

        private DocumentReference[] ImportTextSequence(string filePath, HashSet<string> importedFilePaths, string searchPath)
        {
            Ensure.Argument.StringNotEmpty(filePath);
            Ensure.Argument.NotNull(importedFilePaths);

            // Returns an empty array for a path already imported. Because the path is recorded
            // before dependencies are followed, this also ends include cycles.
            if (importedFilePaths.Contains(filePath))
            {
                return new DocumentReference[0];
            }

            TextSequenceSoundDocument document = new TextSequenceSoundDocument()
            {
                Resource = new FileResource(filePath),
            };

            ImportLog.WriteLine(MessageResource.Message_ImportFileRead, filePath);

            try
            {
                // A read failure is tagged with the path via ImportFilePathKey and rethrown.
                new TextSequenceSoundNtrDocumentReader("Nitro TextSequenceSound Document").Read(document.Resource, document);
            }
            catch (Exception exception)
            {
                exception.Data[ImportFilePathKey] = filePath;
                throw exception;
            }

            ImportLog.WriteLine(MessageResource.Message_ImportFile, filePath);

            // These are plain substring replacements anywhere in the text: every .smft and .spdl
            // becomes the matching intermediate extension, and .sbdl include lines are prefixed
            // rather than renamed.
            document.Text = document.Text.Replace(".smft", "." + _intermediateOutputTraits.TextSequenceSoundFileExtension);
            document.Text = document.Text.Replace(".spdl", "." + _intermediateOutputTraits.BankIncludeFileExtension);
            document.Text = CommentOutMatchedLines(document.Text, SbdlIncludePattern);

            // Recorded before the recursive calls below, so a dependency that includes this file
            // back returns at once.
            importedFilePaths.Add(filePath);

            // The lexer is built on filePath with the sound set directory as an extra search path.
            // Reading every token until End fills DependFiles, which the loop below walks.
            SequenceSoundTextLexer lexer = new SequenceSoundTextLexer(filePath)
            {
                SkipNotFoundFiles = true,
            };
            lexer.AppendSearchPath(searchPath);

            while (lexer.ReadToken() != SequenceSoundTextLexer.Token.End)
            {
            }

            List<DocumentReference> results = new List<DocumentReference>();
            HashSet<string> replacedExtensions = new HashSet<string>();

            foreach (string dependFilePath in lexer.DependFiles)
            {
                // The file can appear in its own dependency list; skipping it avoids importing
                // itself again.
                if (dependFilePath == filePath)
                {
                    continue;
                }

                // .smft dependencies are imported recursively; references to them were already
                // renamed by the .smft replacement above.
                if (dependFilePath.EndsWith(".smft"))
                {
                    results.AddRange(ImportTextSequence(dependFilePath, importedFilePaths, searchPath));
                    continue;
                }

                // .spdl references were renamed above and .sbdl include lines were prefixed, so
                // neither is imported as a sequence.
                if (dependFilePath.EndsWith(".sbdl") || dependFilePath.EndsWith(".spdl"))
                {
                    continue;
                }

                // インクルードファイルもテキストシーケンスとしてインポートし、参照を置き換えます。
                results.AddRange(ImportTextSequence(dependFilePath, importedFilePaths, searchPath));

                // Any other include is imported as a text sequence and keeps its extension with
                // the text sequence extension appended. With extension ts, a dependency common.inc
                // turns every ".inc" in the text into ".inc.ts".
                string dependExtension = Path.GetExtension(dependFilePath);
                string newDependExtension = dependExtension + "." + _intermediateOutputTraits.TextSequenceSoundFileExtension;

                if (dependExtension != string.Empty)
                {
                    // Each distinct extension is replaced only once; a second pass would turn
                    // ".inc.ts" into ".inc.ts.ts".
                    if (replacedExtensions.Add(dependExtension))
                    {
                        document.Text = document.Text.Replace(dependExtension, newDependExtension);
                    }
                }
                else
                {
                    // With no extension the file name itself is extended: for dependency macros,
                    // newDependExtension is ".ts" and every "macros" becomes "macros.ts".
                    string dependFileName = Path.GetFileName(dependFilePath);
                    document.Text = document.Text.Replace(dependFileName, dependFileName + newDependExtension);
                }
            }

            // The output path follows the same rule. With ts, song.smft becomes song.ts,
            // common.inc becomes common.inc.ts, and a bare name gains .ts.
            string extension = Path.GetExtension(filePath);
            string newExtension = extension + "." + _intermediateOutputTraits.TextSequenceSoundFileExtension;

            if (extension == ".smft")
            {
                newExtension = _intermediateOutputTraits.TextSequenceSoundFileExtension;
            }

            document.Resource = new FileResource(Path.ChangeExtension(filePath, newExtension));
            // The document is wrapped in a new reference rather than opened through the document
            // service, and it is appended after its dependencies.
            results.Add(new DocumentReference(null) { Document = document });

            return results.ToArray();
        }

        /// <summary>
        /// パターンに一致する行をコメントアウトします。
        /// </summary>
        private string CommentOutMatchedLines(string text, string pattern)
        {
            string normalizedText = string.Empty;
            // CRLF and lone CR are both turned into LF before splitting, so every line-ending
            // style splits the same way.
            normalizedText = text.Replace("\r\n", "\n");
            normalizedText = normalizedText.Replace("\r", "\n");

            string[] lines = normalizedText.Split(new char[] { '\n' });

            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];

                if (Regex.IsMatch(line, pattern, RegexOptions.IgnoreCase))
                {
                    // Only matching lines get the ";; " prefix; all other lines pass through
                    // unchanged.
                    lines[i] = ";; " + line;
                }
            }

            string result = string.Empty;

            // CRLF is appended after every line, the last one included, so "a\n#include
            // \"x.sbdl\"" becomes "a\r\n;; #include \"x.sbdl\"\r\n".
            foreach (string line in lines)
            {
                result = result + line + "\r\n";
            }

            return result;
        }
    }
}
