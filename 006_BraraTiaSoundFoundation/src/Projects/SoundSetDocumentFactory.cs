/*
 * Creates SoundSetDocument instances labelled with the type name given at construction, in the
 * same pattern as the other document factories.
 */
using BraraTia.ToolDevelopmentKit;
using BraraTia.SoundFoundation.Documents;

namespace BraraTia.SoundFoundation.Projects {
    /// <summary>
    /// サウンドセットドキュメントのファクトリ。
    /// </summary>
    /// 
    public class SoundSetDocumentFactory : IDocumentFactory {
        private string _documentTypeName = string.Empty;

        /// <summary>
        /// SoundSetファイル用のドキュメント ファクトリを初期化します。
        /// </summary>
        /// <param name="documentTypeName">ドキュメントの種類名</param>
        ///
        public SoundSetDocumentFactory(string documentTypeName) {
            Ensure.Argument.NotNull(documentTypeName);

            // Stored once; TypeName has no setter, so the name stays fixed for the factory's
            // lifetime.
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
            // Each call yields a fresh SoundSetDocument.
            return new SoundSetDocument(TypeName);
        }
    }
}
