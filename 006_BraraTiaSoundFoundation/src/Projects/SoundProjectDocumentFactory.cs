/*
 * Creates SoundProjectDocument instances labelled with the type name given at construction. The
 * class is abstract although it declares no abstract members, so only a subclass can be
 * instantiated, and CreateDocument is virtual for such subclasses to replace.
 */
using BraraTia.ToolDevelopmentKit;
using BraraTia.SoundFoundation.Documents;

namespace BraraTia.SoundFoundation.Projects {
    /// <summary>
    /// サウンドプロジェクトドキュメントのファクトリ
    /// </summary>
    /// 
    public abstract class SoundProjectDocumentFactory : IDocumentFactory {
        private string _documentTypeName = string.Empty;

        /// <summary>
        /// SoundProjectファイル用のドキュメントファクトリの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="documentTypeName">ドキュメントの種類名</param>
        ///
        public SoundProjectDocumentFactory(string documentTypeName) {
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
            // Returns a new document on every call, passing TypeName as its type name.
            return new SoundProjectDocument(TypeName);
        }
    }
}
