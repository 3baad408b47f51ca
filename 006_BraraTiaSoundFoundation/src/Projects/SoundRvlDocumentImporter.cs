/*
 * Turns a legacy sound project document into intermediate-format documents and follows its
 * references down to sound sets, banks and text sequence files. Import converts the project, then
 * GetSoundSetFilesFromProject opens and converts each sound set, and each sound set pulls in its
 * banks and sequence files. Every level gathers its results in a list, and if anything throws it
 * closes what it has gathered before rethrowing, so a caller gets either the full set of
 * references or none. The result is ordered with the project first, then for each sound set the
 * set itself, its banks and its sequences.
 */
using System;
using System.Collections.Generic;
using System.IO;

using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Documents;
using BraraTia.SoundFoundation.Legacies.FileFormat.Nw4rFileFormat;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundFoundation.Resources;
using BraraTia.ToolDevelopmentKit;

using FileResource = BraraTia.SoundFoundation.Core.Resources.FileResource;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// Rvlドキュメントインポーター
    /// </summary>
    public class SoundRvlDocumentImporter : IDocumentImporter
    {
        /// <summary>
        /// Opens source files and converts documents between type names. Every open and convert
        /// step goes through it.
        /// </summary>
        private readonly DocumentService _documentService;
        /// <summary>
        /// Supplies the destination document type names and the file extensions used when rewriting
        /// sequence text.
        /// </summary>
        private readonly SoundIntermediateOutputTraits _intermediateOutputTraits;

        public SoundRvlDocumentImporter(DocumentService documentService, SoundIntermediateOutputTraits intermediateOutputTraits)
        {
            Ensure.Argument.NotNull(documentService);
            Ensure.Argument.NotNull(intermediateOutputTraits);

            _documentService = documentService;
            _intermediateOutputTraits = intermediateOutputTraits;
        }

        public string SourceDocumentTypeName { get { return "NW4R SoundProject LegacyDocument"; } }
        public string DestinationDocumentTypeName { get { return _intermediateOutputTraits.SoundProjectDocumentTypeName; } }

        /// <summary>
        /// Entry point. The returned array is the caller's to close. Its first element is the
        /// converted project.
        /// </summary>
        public DocumentReference[] Import(Document document)
        {
            // The cast to SoundProjectRvlDocument further down depends on this check. The
            // FileResource check makes sure the project has a path, because sound set paths are
            // resolved from it.
            Ensure.Argument.True(document is SoundProjectRvlDocument);
            Ensure.Argument.True(document.Resource is FileResource);


            string destinationDocumentType = _intermediateOutputTraits.SoundProjectDocumentTypeName;
            List<DocumentReference> documents = new List<DocumentReference>();
            try
            {
                ImportLog.WriteLine(MessageResource.Message_ImportFile, document.Resource.Key);

                // The project is converted before any child files are touched, so a project that
                // cannot be converted fails before any file is read.
                DocumentReference source = _documentService.ConvertDocument(document, destinationDocumentType);
                documents.Add(source);

                DocumentReference[] childDocuments = GetSoundSetFilesFromProject(document as SoundProjectRvlDocument);
                documents.AddRange(childDocuments);
            }
            catch
            {
                // Closes references gathered so far, including ones returned by the child import,
                // because a failure there leaves this list partly filled.
                foreach (DocumentReference document2 in documents)
                {
                    document2.Close();
                }

                throw;
            }

            return documents.ToArray();
        }

        private DocumentReference[] GetSoundSetFilesFromProject(SoundProjectRvlDocument document)
        {
            List<DocumentReference> documents = new List<DocumentReference>();

            // Sound set paths in the project are relative to the project file's own folder. The
            // cast throws if Project is not an Nw4rXmlFile.
            string folder = Path.GetDirectoryName(((Nw4rXmlFile)document.Project).FilePath);

            try
            {
                foreach (Nw4rSoundMakerProject.SoundSet soundSetInfo in document.Project.SoundSets)
                {
                    // GetFullPath normalises segments such as "..". For example, folder C:\p and
                    // entry ..\s\a.xml resolve to C:\s\a.xml.
                    string filePath = Path.GetFullPath(Path.Combine(folder, soundSetInfo.FilePath));

                    DocumentReference[] childDocuments = Import(filePath);
                    documents.AddRange(childDocuments);
                }
            }
            catch
            {
                foreach (DocumentReference document2 in documents)
                {
                    document2.Close();
                }
                throw;
            }
            return documents.ToArray();
        }


        private DocumentReference[] Import(string filePath)
        {
            if (filePath == null)
            {
                throw new ArgumentNullException("filePath");
            }

            ImportLog.WriteLine(MessageResource.Message_ImportFileRead, filePath);

            try
            {
                // The opened source reference is disposed when the using block ends. Only the
                // converted references leave this method.
                using (DocumentReference document = _documentService.OpenDocument(new FileResource(filePath)))
                {
                    if (document == null)
                    {
                        throw new FileNotSupportedException(filePath);
                    }

                    // Any other document type falls through to the FileNotSupportedException after
                    // this block.
                    if (document.Document is SoundSetRvlDocument)
                    {
                        List<DocumentReference> documents = new List<DocumentReference>();

                        try
                        {
                            ImportLog.WriteLine(MessageResource.Message_ImportFile, filePath);

                            // The conversion can return null or a document of the wrong type, and
                            // both cases are rejected below.
                            DocumentReference soundSet = _documentService.ConvertDocument(document.Document, _intermediateOutputTraits.SoundSetDocumentTypeName);
                            if (soundSet == null)
                            {
                                throw new FileNotSupportedException(filePath);
                            }

                            // A wrong-typed result is closed here because it is never added to the
                            // list that the catch below cleans up.
                            if (!(soundSet.Document is SoundSetDocument))
                            {
                                soundSet.Close();
                                throw new FileNotSupportedException(filePath);
                            }

                            documents.Add(soundSet);

                            // Banks come before sequences in the result, both after the sound set
                            // itself.
                            foreach (DocumentReference bankDocument in ImportBanks(document.Document as SoundSetRvlDocument))
                            {
                                documents.Add(bankDocument);
                            }

                            foreach (DocumentReference sequenceDocument in ImportSequences(document.Document as SoundSetRvlDocument))
                            {
                                documents.Add(sequenceDocument);
                            }
                        }
                        catch
                        {
                            foreach (DocumentReference document2 in documents)
                            {
                                document2.Close();
                            }
                            throw;
                        }

                        return documents.ToArray();
                    }

                    throw new FileNotSupportedException(filePath);
                }
            }
            catch (Exception exc)
            {
                // Records the failing path on the exception so a caller can report which file
                // broke, then rethrows with the original stack.
                exc.Data["ImportFilePath"] = filePath;
                throw;
            }
        }


        private DocumentReference[] ImportBanks(SoundSetRvlDocument document)
        {
            List<DocumentReference> documents = new List<DocumentReference>();

            // Bank paths are resolved relative to the sound set file's folder, not the project's.
            string folder = Path.GetDirectoryName(((Nw4rXmlFile)document.SoundSet).FilePath);

            try
            {
                foreach (Nw4rSoundSetBank bankInfo in document.SoundSet.BankList)
                {
                    documents.Add(ImportBank(Path.GetFullPath(Path.Combine(folder, bankInfo.FilePath))));
                }
            }
            catch
            {
                foreach (DocumentReference document2 in documents)
                {
                    document2.Close();
                }
                throw;
            }

            return documents.ToArray();
        }

        private DocumentReference ImportBank(string filePath)
        {
            if (filePath == null)
            {
                throw new ArgumentNullException("filePath");
            }

            ImportLog.WriteLine(MessageResource.Message_ImportFileRead, filePath);

            try
            {
                using (DocumentReference document = _documentService.OpenDocument(new FileResource(filePath)))
                {
                    if (document == null)
                    {
                        throw new FileNotSupportedException(filePath);
                    }

                    DocumentReference bank = null;

                    // Only a BankRvlDocument is converted. Any other type leaves bank null, and
                    // that case throws below.
                    if (document.Document is BankRvlDocument)
                    {
                        ImportLog.WriteLine(MessageResource.Message_ImportFile, filePath);
                        bank = _documentService.ConvertDocument(document.Document, _intermediateOutputTraits.BankDocumentTypeName);
                    }

                    if (bank == null)
                    {
                        throw new FileNotSupportedException(filePath);
                    }

                    // The wrong-typed result is closed before throwing, since the caller never
                    // receives it.
                    if (!(bank.Document is BankDocument))
                    {
                        bank.Close();
                        throw new FileNotSupportedException(filePath);
                    }

                    return bank;
                }
            }
            catch (Exception exc)
            {
                exc.Data["ImportFilePath"] = filePath;
                throw;
            }
        }

        private DocumentReference[] ImportSequences(SoundSetRvlDocument document)
        {
            List<DocumentReference> documents = new List<DocumentReference>();

            string folder = Path.GetDirectoryName(((Nw4rXmlFile)document.SoundSet).FilePath);
            // Holds each sequence path already imported. It is shared by the plain sequence list
            // and the grouped lists, so a file named in both is imported once per sound set. The
            // default string comparer is case-sensitive, so paths differing only in case count as
            // different files.
            HashSet<string> readedFiles = new HashSet<string>();

            try
            {
                foreach (Nw4rSoundSetSeq seqInfo in document.SoundSet.SeqList)
                {
                    // Entries of other file types are skipped and produce no document.
                    if (seqInfo.FileType == Nw4rSoundSetSeqFileType.SequenceSound)
                        documents.AddRange(Import(Path.GetFullPath(Path.Combine(folder, seqInfo.FilePath)), readedFiles));
                }

                // Each group is itself enumerable as sequence entries, handled like the flat list.
                foreach (Nw4rSoundSetSeqSoundSet seqInfoGroup in document.SoundSet.SeqSoundSetList)
                {
                    foreach (Nw4rSoundSetSeq seqInfo in seqInfoGroup)
                    {
                        if (seqInfo.FileType == Nw4rSoundSetSeqFileType.SequenceSound)
                            documents.AddRange(Import(Path.GetFullPath(Path.Combine(folder, seqInfo.FilePath)), readedFiles));
                    }
                }
            }
            catch
            {
                foreach (DocumentReference document2 in documents)
                {
                    document2.Close();
                }
                throw;
            }

            return documents.ToArray();
        }

        private DocumentReference[] Import(string filePath, HashSet<string> readedFiles)
        {
            Ensure.Argument.StringNotEmpty(filePath);
            Ensure.Argument.NotNull(readedFiles);

            // A path seen before yields an empty array. Together with the add further down, this
            // stops include cycles.
            if (readedFiles.Contains(filePath))
            {
                return new DocumentReference[0];
            }


            // The text is read straight into a new document rather than through the document
            // service.
            TextSequenceSoundDocument document = new TextSequenceSoundDocument();
            document.Resource = new FileResource(filePath);
            ImportLog.WriteLine(MessageResource.Message_ImportFileRead, filePath);

            try
            {
                // Only the read is inside this handler, so only read failures carry the path in
                // exception Data.
                new TextSequenceSoundDocumentReader("NW TextSequenceSound Document").Read(document.Resource, document);
            }
            catch (Exception exc)
            {
                exc.Data["ImportFilePath"] = filePath;
                throw;
            }

            ImportLog.WriteLine(MessageResource.Message_ImportFile, filePath);

            // A plain text replace over the whole file, so every ".rseq" occurrence becomes the
            // intermediate sequence extension. For example, with extension "fseq", "a.rseq"
            // becomes "a.fseq". ".rinl" includes get the bank include extension in the same way.
            document.Text = document.Text.Replace(".rseq", "." + _intermediateOutputTraits.TextSequenceSoundFileExtension);
            document.Text = document.Text.Replace(".rinl", "." + _intermediateOutputTraits.BankIncludeFileExtension);
            // Gives the document the output path: same folder and name, new extension.
            document.Resource = new FileResource(Path.ChangeExtension(filePath, _intermediateOutputTraits.TextSequenceSoundFileExtension));

            List<DocumentReference> documents = new List<DocumentReference>();

            // Wraps the in-memory document in a reference created with a null argument. This
            // reference is not produced by the document service.
            documents.Add(new DocumentReference(null) { Document = document });

            // Marked as read before any dependency is followed, so a dependency that points back
            // here returns empty.
            readedFiles.Add(filePath);

            // The lexer is given the original path, so dependencies are found from the unrewritten
            // text on disk.
            FileFormats.BraraTiaIntermediate.SequenceSoundTextLexer lexer = new FileFormats.BraraTiaIntermediate.SequenceSoundTextLexer(filePath);
            // Include targets that do not exist are skipped instead of failing the scan.
            lexer.SkipNotFoundFiles = true;

            // The tokens are discarded. Reading to End is done only so the lexer fills
            // DependFiles.
            while (lexer.ReadToken() != FileFormats.BraraTiaIntermediate.SequenceSoundTextLexer.Token.End)
            {
            }

            foreach (string file in lexer.DependFiles)
            {
                // A file listing itself is skipped. The readedFiles check would also return empty
                // for it.
                if (file != filePath)
                {
                    // Only ".rseq" dependencies become documents. Other includes, such as ".rinl",
                    // are only renamed in the text above.
                    if (file.EndsWith(".rseq"))
                    {
                        documents.AddRange(Import(file, readedFiles));
                    }
                }
            }
            // Depth-first order: this file first, then each dependency followed by that
            // dependency's own dependencies.
            return documents.ToArray();
        }
    }
}
