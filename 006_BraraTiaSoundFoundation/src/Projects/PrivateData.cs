/*
 * Provides a plain-text sequence-sound document, a reader and writer that move its whole text to
 * and from a file, a second reader that loads the same text with sequence-table lines filtered
 * out, and an importer that turns a legacy bank document into the bank document type named by the
 * intermediate output traits. Both readers accept only file resources whose path exists. Read and
 * Write take the path from the document's own resource, so that resource must be attached before
 * either is called. Import asks the user to confirm, then the static ImportBankDocument opens the
 * file through the DocumentService, converts it and checks the result type, closing what it opened
 * when a step fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BraraTia.SoundFoundation.Projects
{
    using Core;
    using Core.Resources;
    using Documents;
    using Legacies;
    using Legacies.FileFormat;
    using Resources;
    using ToolDevelopmentKit;
    using System.IO;
    using System.Windows.Forms;
    using FileResource = BraraTia.SoundFoundation.Core.Resources.FileResource;

    public class TextSequenceSoundDocument : Document
    {
        /// <summary>
        /// Holds the entire file content as one string; the constructor starts it as an empty
        /// string rather than null.
        /// </summary>
        private string text;

        public TextSequenceSoundDocument()
            : base()
        {
            this.Text = string.Empty;
        }

        public override string TypeName
        {
            get
            {
                return "NW TextSequenceSound Document";
            }
        }

        /// <summary>
        /// Reads Resource.CanWrite on every access, so it follows whatever resource is currently
        /// attached and needs one to be attached.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return !this.Resource.CanWrite;
            }
        }

        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
            }
        }

        public override object Clone()
        {
            return null;
        }
    }

    public class TextSequenceSoundDocumentReader : IDocumentReader
    {
        /// <summary>
        /// The type name is supplied by the caller, so the same reader class can be registered
        /// under any non-empty document type name.
        /// </summary>
        private readonly string documentTypeName = string.Empty;

        public TextSequenceSoundDocumentReader(string documentTypeName)
        {
            Ensure.Argument.StringNotEmpty(documentTypeName);

            this.documentTypeName = documentTypeName;
        }

        public string DocumentTypeName
        {
            get
            {
                return this.documentTypeName;
            }
        }

        /// <summary>
        /// Any resource that is not a FileResource yields false without touching the disk;
        /// otherwise the answer is whether a file exists at the path held in Key right now.
        /// </summary>
        public bool IsSupported(IStreamResource resource)
        {
            if (resource as FileResource == null)
            {
                return false;
            }

            return File.Exists(resource.Key);
        }

        public void Read(IStreamResource resource, Document document)
        {
            Ensure.Argument.NotNull(resource);
            Ensure.Argument.True(resource is FileResource);
            Ensure.Argument.True(document is TextSequenceSoundDocument);

            TextSequenceSoundDocument textSequenceSoundDocument =
                document as TextSequenceSoundDocument;

            // Replaces any previous text with the file's full content, decoded with the system
            // default code page.
            textSequenceSoundDocument.Text = File.ReadAllText(document.Resource.Key, Encoding.Default);
        }
    }

    public class TextSequenceSoundDocumentWriter : IDocumentWriter
    {
        private readonly string documentTypeName = string.Empty;

        public TextSequenceSoundDocumentWriter(string documentTypeName)
        {
            Ensure.Argument.StringNotEmpty(documentTypeName);

            this.documentTypeName = documentTypeName;
        }

        public string DocumentTypeName
        {
            get
            {
                return this.documentTypeName;
            }
        }

        public void Write(IStreamResource resource, Document document)
        {
            Ensure.Argument.NotNull(resource);
            Ensure.Argument.True(resource is FileResource);
            Ensure.Argument.True(document is TextSequenceSoundDocument);

            TextSequenceSoundDocument textSequenceSoundDocument =
                document as TextSequenceSoundDocument;

            // Overwrites the whole file with the current text in the system default code page,
            // creating the file if it does not exist.
            File.WriteAllText(document.Resource.Key, textSequenceSoundDocument.Text, Encoding.Default);
        }
    }

    public class TextSequenceSoundNtrDocumentReader : IDocumentReader
    {
        private readonly string documentTypeName = string.Empty;

        public TextSequenceSoundNtrDocumentReader(string documentTypeName)
        {
            Ensure.Argument.StringNotEmpty(documentTypeName);

            this.documentTypeName = documentTypeName;
        }

        public string DocumentTypeName
        {
            get
            {
                return this.documentTypeName;
            }
        }

        public bool IsSupported(IStreamResource resource)
        {
            if (resource as FileResource == null)
            {
                return false;
            }

            return File.Exists(resource.Key);
        }

        public void Read(IStreamResource resource, Document document)
        {
            Ensure.Argument.NotNull(resource);
            Ensure.Argument.True(resource is FileResource);
            Ensure.Argument.True(document is TextSequenceSoundDocument);

            // Lines are read with the system default code page; their original line endings are
            // dropped here.
            string[] inStrLines = File.ReadAllLines(document.Resource.Key, Encoding.Default);

            string outStr = string.Empty;
            // Starts false, so lines before the first section marker are filtered as if they were
            // in a table section; @SEQ_DATA turns keeping on and @SEQ_TABLE turns it off again.
            bool readFlg = false;

            foreach (string inStr in inStrLines)
            {
                // Marker lines switch the mode and are never copied into the result themselves.
                if (System.Text.RegularExpressions.Regex.IsMatch(inStr, @"^\s*@SEQ_TABLE"))
                {
                    readFlg = false;
                    continue;
                }
                if (System.Text.RegularExpressions.Regex.IsMatch(inStr, @"^\s*@SEQ_DATA"))
                {
                    readFlg = true;
                    continue;
                }

                // Outside a data section, a line is dropped when it matches a label without ':' or
                // ';', then ':', then at least six comma-separated fields; the pattern is not
                // anchored at the end, so "  SEQ_A: b, 1, 2, 3, 4, x ; note" is dropped, while
                // "SEQ_A: b, 1" is kept.
                if (!readFlg && System.Text.RegularExpressions.Regex.IsMatch(inStr, @"^\s*[^:;]+:[^,;]+,[^,;]+,[^,;]+,[^,;]+,[^,;]+,[^;]+"))
                {
                    continue;
                }

                // Each kept line is terminated with "\n" whatever the file used, so CRLF input
                // comes out as LF; an empty file yields an empty string.
                outStr += (inStr + "\n");
            }

            TextSequenceSoundDocument textSequenceSoundDocument =
                document as TextSequenceSoundDocument;

            textSequenceSoundDocument.Text = outStr;
        }
    }

    public class BankNtrDocumentImporter : IDocumentImporter
    {
        private readonly DocumentService documentService;
        /// <summary>
        /// Supplies the bank document type name that converted documents must have.
        /// </summary>
        private readonly SoundIntermediateOutputTraits intermediateOutputTraits;

        public BankNtrDocumentImporter(DocumentService documentService, SoundIntermediateOutputTraits intermediateOutputTraits)
        {
            Ensure.Argument.NotNull(documentService);
            Ensure.Argument.NotNull(intermediateOutputTraits);

            this.documentService = documentService;
            this.intermediateOutputTraits = intermediateOutputTraits;
        }

        public string SourceDocumentTypeName
        {
            get
            {
                return "Nitro Bank LegacyDocument";
            }
        }

        public string DestinationDocumentTypeName
        {
            get
            {
                return this.intermediateOutputTraits.BankDocumentTypeName;
            }
        }

        /// <summary>
        /// Opens the file through the service, converts it only when the opened document is a
        /// BankNtrDocument, and hands the caller a reference that it must close; the opened source
        /// reference is disposed on every exit by the using block.
        /// </summary>
        public static DocumentReference ImportBankDocument(DocumentService documentService, string typeName, string filePath)
        {
            // Only checked in debug builds; a release build meets a null service at the
            // OpenDocument call.
            System.Diagnostics.Debug.Assert(documentService != null);
            if (filePath == null)
            {
                throw new ArgumentNullException("filePath");
            }

            ImportLog.WriteLine(MessageResource.Message_ImportFileRead, filePath);

            try
            {
                using (DocumentReference documentReference = documentService.OpenDocument(new FileResource(filePath)))
                {
                    if (documentReference == null)
                        throw new FileNotSupportedException(filePath);

                    DocumentReference result = null;

                    if (documentReference.Document is BankNtrDocument)
                    {
                        ImportLog.WriteLine(MessageResource.Message_ImportFile, filePath);

                        result = documentService.ConvertDocument(documentReference.Document, typeName);
                    }

                    // Null here means either the opened document was not a BankNtrDocument or the
                    // conversion produced nothing.
                    if (result == null)
                        throw new FileNotSupportedException(filePath);

                    // A conversion that yields some other document type is closed first, so no
                    // converted reference outlives the failure.
                    if (!(result.Document is BankDocument))
                    {
                        result.Close();
                        throw new FileNotSupportedException(filePath);
                    }

                    return result;
                }
            }
            catch (Exception e)
            {
                // Every failure inside the block, including the FileNotSupportedException thrown
                // above, leaves the file path in the exception's Data under "ImportFilePath" for
                // whoever reports the error.
                e.Data["ImportFilePath"] = filePath;
                throw e;
            }
        }

        /// <summary>
        /// Requires a BankNtrDocument backed by a file resource; returns null, not an empty array,
        /// when the user cancels the warning.
        /// </summary>
        public DocumentReference[] Import(Document document)
        {
            Ensure.Argument.True(document is BankNtrDocument);
            Ensure.Argument.True(document.Resource is FileResource);

            // バンクファイルはシーケンスやウェーブアーカイブの情報も参照するので
            // あらかじめ警告を出しておく
            List<DocumentReference> documents = new List<DocumentReference>();
            // The dialog caption is the Product value from the entry assembly's
            // AssemblyProductAttribute.
            var result = MessageBox.Show(MessageResource.Message_ImportBankNotes,
                (Attribute.GetCustomAttribute(System.Reflection.Assembly.GetEntryAssembly(),
                typeof(System.Reflection.AssemblyProductAttribute))
                    as System.Reflection.AssemblyProductAttribute).Product,
                MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            if (result == DialogResult.Cancel)
                return null;

            try
            {
                DocumentReference[] importedDocuements = this.ImportBank(document as BankNtrDocument);
                documents.AddRange(importedDocuements);
            }
            catch
            {
                // 参照中のものがあったら全部閉じる
                foreach (DocumentReference documentReference in documents)
                {
                    documentReference.Close();
                }
                throw;
            }

            return documents.ToArray();
        }

        /// <summary>
        /// Uses the document's file path and the traits' bank type name; on success the returned
        /// array holds the single converted reference.
        /// </summary>
        private DocumentReference[] ImportBank(BankNtrDocument document)
        {
            List<DocumentReference> documents = new List<DocumentReference>();
            string filePath = document.Resource.Key;

            try
            {
                DocumentReference bankDocument =
                    BankNtrDocumentImporter.ImportBankDocument(
                        this.documentService,
                        this.intermediateOutputTraits.BankDocumentTypeName,
                        filePath);
                documents.Add(bankDocument);
            }
            catch
            {
                // 参照中のものがあったら全部閉じる
                foreach (DocumentReference documentReference in documents)
                {
                    documentReference.Close();
                }
                throw;
            }

            return documents.ToArray();
        }
    }
}
