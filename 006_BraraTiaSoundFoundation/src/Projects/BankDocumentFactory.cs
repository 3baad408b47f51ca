/*
 * Creates BankDocument instances labelled with the type name fixed at construction, for callers
 * that obtain documents through IDocumentFactory.
 */
using BraraTia.ToolDevelopmentKit;
using BraraTia.SoundFoundation.Documents;

namespace BraraTia.SoundFoundation.Projects {
    /// <summary>
    /// バンクドキュメントのファクトリ。
    /// </summary>
    /// 
    public class BankDocumentFactory : IDocumentFactory {
        private string _documentTypeName = string.Empty;

        /// <summary>
        /// BankDocumentFactoryクラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="documentTypeName">このドキュメントの種類名</param>
        /// 
        public BankDocumentFactory(string documentTypeName) {
            // Checked with Ensure.Argument.NotNull before it replaces the empty-string
            // initializer.
            Ensure.Argument.NotNull(documentTypeName);

            _documentTypeName = documentTypeName;
        }

        /// <summary>
        /// ファクトリの処理対象とするドキュメントの種類名を取得します。
        /// </summary>
        /// 
        public string TypeName {
            get { return _documentTypeName; }
        }

        /// <summary>
        /// ドキュメントを作成します。
        /// </summary>
        /// 
        public virtual Document CreateDocument() {
            // Each call builds a new document; a subclass can override this to return another
            // Document.
            return new BankDocument(TypeName);
        }
    }
}
