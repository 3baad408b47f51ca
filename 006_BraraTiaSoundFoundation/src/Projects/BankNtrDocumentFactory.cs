/*
 * Creates empty Nitro bank documents for the document framework, under the same type name string
 * that the bank document and its reader report.
 */
namespace BraraTia.SoundFoundation.Projects
{
    using BraraTia.SoundFoundation.Documents;

    /// <summary>
    /// ゾーンのバンクドキュメントのファクトリ。
    /// </summary>
    public class BankNtrDocumentFactory : IDocumentFactory
    {
        #region Properties

        /// <summary>
        /// ドキュメントの種類の名前を取得する。
        /// </summary>
        public string TypeName
        {
            get
            {
                return "Nitro Bank LegacyDocument";
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// バンクドキュメントを作成する。
        /// </summary>
        /// <returns>作成されたバンクドキュメント。</returns>
        public virtual Document CreateDocument()
        {
            // The new document's Bank stays unset until a reader fills it.
            return new BankNtrDocument();
        }

        #endregion
    }
}
