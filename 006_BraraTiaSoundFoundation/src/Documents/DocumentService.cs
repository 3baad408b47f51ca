/*
 * Creates, opens, reloads, saves and converts documents by looking up plug-ins by type name in the
 * lists an IDocumentServiceTraits holds. Each operation uses the first entry whose type name
 * equals the requested one (compared with string ==), so list order decides between duplicates.
 * Documents tied to a resource are registered with the service's own DocumentManager under the
 * resource key. A second OpenDocument for the same key hands back a clone of the existing
 * reference instead of reading again. Documents without a resource get a reference built directly
 * on the manager and are not registered.
 */
using System;
using System.Collections.Generic;
using BraraTia.SoundFoundation.Core.Resources;

namespace BraraTia.SoundFoundation.Documents
{
    /// <summary>ドキュメントを作成します。</summary>
    public interface IDocumentFactory
    {
        string TypeName { get; }

        Document CreateDocument();
    }

    /// <summary>リソースからドキュメントを読み込みます。</summary>
    public interface IDocumentReader
    {
        string DocumentTypeName { get; }

        bool IsSupported(IStreamResource resource);

        void Read(IStreamResource resource, Document document);
    }

    /// <summary>ドキュメントをリソースに書き込みます。</summary>
    public interface IDocumentWriter
    {
        string DocumentTypeName { get; }

        void Write(IStreamResource resource, Document document);
    }

    /// <summary>ドキュメントを別の種類のドキュメントに変換します。</summary>
    public interface IDocumentConverter
    {
        string InputDocumentTypeName { get; }

        string OutputDocumentTypeName { get; }

        void Convert(Document inputDocument, Document outputDocument);
    }

    /// <summary>ドキュメントと、それが参照するドキュメントをまとめて取り込みます。</summary>
    public interface IDocumentImporter
    {
        string SourceDocumentTypeName { get; }

        string DestinationDocumentTypeName { get; }

        DocumentReference[] Import(Document document);
    }

    /// <summary>ドキュメントサービスが使うファクトリ、リーダ、ライタ、コンバータです。</summary>
    public interface IDocumentServiceTraits
    {
        IList<IDocumentFactory> DocumentFactorys { get; }

        IList<IDocumentReader> DocumentReaders { get; }

        IList<IDocumentWriter> DocumentWriters { get; }

        IList<IDocumentConverter> DocumentConverters { get; }
    }

    public class DocumentServiceTraits : IDocumentServiceTraits
    {
        /// <summary>
        /// The lists are created once and handed out as mutable IList objects. Registering a
        /// factory, reader, writer or converter means adding to them, and their order is the lookup
        /// order DocumentService uses.
        /// </summary>
        private readonly List<IDocumentFactory> factorys = new List<IDocumentFactory>();
        private readonly List<IDocumentReader> readers = new List<IDocumentReader>();
        private readonly List<IDocumentWriter> writers = new List<IDocumentWriter>();
        private readonly List<IDocumentConverter> converters = new List<IDocumentConverter>();

        public IList<IDocumentFactory> DocumentFactorys { get { return this.factorys; } }

        public IList<IDocumentReader> DocumentReaders { get { return this.readers; } }

        public IList<IDocumentWriter> DocumentWriters { get { return this.writers; } }

        public IList<IDocumentConverter> DocumentConverters { get { return this.converters; } }
    }

    public class DocumentEventArgs : EventArgs
    {
        public DocumentEventArgs(Document document)
        {
            this.Document = document;
        }

        public Document Document { get; private set; }
    }

    public class DocumentReferenceEventArgs : EventArgs
    {
        public DocumentReferenceEventArgs(DocumentReference documentReference)
        {
            this.DocumentReference = documentReference;
        }

        public DocumentReference DocumentReference { get; private set; }
    }

    /// <summary>
    /// ドキュメントの作成、読み込み、保存、変換を行います。
    /// 読み込んだドキュメントはリソースのキーごとに共有され、参照がすべて閉じられると閉じます。
    /// </summary>
    public class DocumentService
    {
        private readonly IDocumentServiceTraits traits;
        /// <summary>
        /// Each service owns its manager, so sharing by resource key applies only among documents
        /// opened through the same service.
        /// </summary>
        private readonly DocumentManager documentManager = new DocumentManager();

        public DocumentService(IDocumentServiceTraits traits)
        {
            if (traits == null) { throw new ArgumentNullException("traits"); }
            this.traits = traits;
        }

        public IDocumentServiceTraits Traits { get { return this.traits; } }

        public DocumentManager DocumentManager { get { return this.documentManager; } }

        /// <summary>
        /// 指定した種類の空のドキュメントを作成します。Resource を設定するまでは共有されません。
        /// 種類を扱うファクトリがなければ null を返します。
        /// </summary>
        public DocumentReference CreateDocument(string documentTypeName)
        {
            if (documentTypeName == null) { throw new ArgumentNullException("documentTypeName"); }
            Document document = this.CreateDocumentInternal(documentTypeName);
            if (document == null) { return null; }
            return new DocumentReference(this.documentManager) { Document = document };
        }

        /// <summary>
        /// リソースを読み込みます。すでに開いているリソースならその参照を増やします。
        /// 読み込めるリーダがなければ null を返します。
        /// </summary>
        public DocumentReference OpenDocument(IStreamResource resource)
        {
            if (resource == null) { throw new ArgumentNullException("resource"); }

            DocumentReference[] opened = this.documentManager.Find(resource.Key);
            // No reader is asked and the resource is not read again; the existing document comes
            // back through a clone of the first reference.
            if (opened != null && opened.Length > 0) { return opened[0].Clone(); }

            foreach (IDocumentReader reader in this.traits.DocumentReaders)
            {
                if (!reader.IsSupported(resource)) { continue; }

                Document document = this.CreateDocumentInternal(reader.DocumentTypeName);
                // A reader whose document type has no factory is skipped, and the next supporting
                // reader is tried.
                if (document == null) { continue; }

                // Resource is set before Read and Add; if Read throws, Add is not reached and the
                // document is not registered.
                document.Resource = resource;
                reader.Read(resource, document);
                return this.documentManager.Add(document);
            }
            return null;
        }

        /// <summary>ドキュメントをそのリソースから読み込み直します。</summary>
        public void ReloadDocument(Document document)
        {
            if (document == null) { throw new ArgumentNullException("document"); }
            foreach (IDocumentReader reader in this.traits.DocumentReaders)
            {
                // Readers are matched by type name only, without IsSupported, and the first match
                // reads into the existing document in place.
                if (reader.DocumentTypeName == document.TypeName)
                {
                    reader.Read(document.Resource, document);
                    return;
                }
            }
            // Reached only when no reader has the document's type name; the exception message is
            // that type name.
            throw new NotSupportedException(document.TypeName);
        }

        /// <summary>ドキュメントをそのリソースに書き込みます。</summary>
        public void SaveDocument(Document document)
        {
            if (document == null) { throw new ArgumentNullException("document"); }
            if (document.Resource == null) { throw new ArgumentException("document.Resource must not be null."); }
            foreach (IDocumentWriter writer in this.traits.DocumentWriters)
            {
                if (writer.DocumentTypeName == document.TypeName)
                {
                    writer.Write(document.Resource, document);
                    return;
                }
            }
            throw new NotSupportedException(document.TypeName);
        }

        /// <summary>ドキュメントを指定した種類に変換した新しいドキュメントを返します。</summary>
        public DocumentReference ConvertDocument(Document document, string documentTypeName)
        {
            if (document == null) { throw new ArgumentNullException("document"); }
            if (documentTypeName == null) { throw new ArgumentNullException("documentTypeName"); }
            foreach (IDocumentConverter converter in this.traits.DocumentConverters)
            {
                if (converter.InputDocumentTypeName != document.TypeName ||
                    converter.OutputDocumentTypeName != documentTypeName) { continue; }

                Document output = this.CreateDocumentInternal(documentTypeName);
                // With no factory for the output type, the loop stops instead of trying later
                // converters, and the method throws NotSupportedException below.
                if (output == null) { break; }
                converter.Convert(document, output);
                // Registration depends on the converter. With no Resource assigned, the output
                // gets an unregistered reference, as CreateDocument gives; otherwise Add registers
                // it under its resource key.
                if (output.Resource == null) { return new DocumentReference(this.documentManager) { Document = output }; }
                return this.documentManager.Add(output);
            }
            throw new NotSupportedException(document.TypeName + " -> " + documentTypeName);
        }

        private Document CreateDocumentInternal(string documentTypeName)
        {
            foreach (IDocumentFactory factory in this.traits.DocumentFactorys)
            {
                // Returns null when no factory's TypeName equals the name. CreateDocument turns
                // that into a null result, OpenDocument skips the reader, and ConvertDocument
                // throws.
                if (factory.TypeName == documentTypeName) { return factory.CreateDocument(); }
            }
            return null;
        }
    }
}
