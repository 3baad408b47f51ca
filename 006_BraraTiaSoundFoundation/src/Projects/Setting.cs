/*
 * Declares the event arguments for importing documents and the settings object used to build a
 * document import service. The event arguments carry the documents being imported and inherit
 * Cancel from CancelEventArgs, so a handler can veto the import. The settings hold an object
 * factory that resolves an IDocumentImporter from an ImporterKey, the pair of source and
 * destination document type names.
 */
using System.Xml.Serialization;

namespace BraraTia.SoundFoundation.Projects
{
    using Core;
    using Core.Components;
    using Core.Resources;
    using Core.PreferenceSettings;
    using Documents;
    using ToolDevelopmentKit;
    using Resources;

    /// <summary>
    /// ドキュメント追加時のイベントの引数
    /// </summary>
    public class DocumentImportEventArgs : System.ComponentModel.CancelEventArgs
    {
        /// <summary>
        /// Defaults to an empty array, so the parameterless constructor gives an empty Documents
        /// rather than null.
        /// </summary>
        private readonly Document[] documents = new Document[0];
        private string message = string.Empty;

        /// <summary>
        /// The null check on the document runs only after the chained constructor has already
        /// stored the one-element array.
        /// </summary>
        public DocumentImportEventArgs(Document document) :
            this(new Document[] { document })
        {
            Ensure.Argument.NotNull(document);
        }

        public DocumentImportEventArgs(Document[] documents)
        {
            Ensure.Argument.NotNull(documents);

            this.documents = documents;
        }

        public DocumentImportEventArgs()
        {
        }

        /// <summary>
        /// インポート対象のドキュメントを取得します。
        /// </summary>
        public Document[] Documents
        {
            get
            {
                return this.documents;
            }
        }
    }

    /// <summary>
    /// ドキュメントインポートサービスを構築するためのクラスです。
    /// </summary>
    public class DocumentImportServiceTraits
    {
        /// <summary>
        /// Stays null until assigned; the setter accepts any value without validation.
        /// </summary>
        private IObjectFactory<ImporterKey, IDocumentImporter> importerFactory;

        /// <summary>
        /// ドキュメントインポート変換 (SourceDocumentType -> DestinationDocumentType) を解決するための
        /// オブジェクトファクトリを設定/取得します。
        /// </summary>
        public IObjectFactory<ImporterKey, IDocumentImporter>
                ImporterFactory
        {
            get { return this.importerFactory; }
            set { this.importerFactory = value; }
        }

        /// <summary>
        /// 合成キー。
        /// </summary>
        public struct ImporterKey
        {
            private readonly string sourceDocumentTypeName;
            private readonly string destinationDocumentTypeName;

            /// <summary>
            /// Both names must be non-empty; default(ImporterKey) skips this constructor and leaves
            /// both names null. Default struct equality compares both fields, so two keys built
            /// from the same pair are equal.
            /// </summary>
            public ImporterKey(
                string sourceDocumentTypeName,
                string destinationDocumentTypeName)
            {
                Ensure.Argument.StringNotEmpty(sourceDocumentTypeName);
                Ensure.Argument.StringNotEmpty(destinationDocumentTypeName);

                this.sourceDocumentTypeName = sourceDocumentTypeName;
                this.destinationDocumentTypeName = destinationDocumentTypeName;
            }

            public string SourceDocumentTypeName
            {
                get
                {
                    return this.sourceDocumentTypeName;
                }
            }

            public string DestinationDocumentTypeName
            {
                get
                {
                    return this.destinationDocumentTypeName;
                }
            }
        }
    }
}
