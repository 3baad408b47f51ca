/*
 * Fills a Nitro bank document by parsing a file resource with NitroTextBankReader. IsSupported and
 * Read share one private parse step, ReadBank. A support check therefore costs a full parse of the
 * file, and Read then parses it again into the document's Bank property.
 */
namespace BraraTia.SoundFoundation.Projects
{
    using BraraTia.SoundFoundation.Core.Resources;
    using BraraTia.SoundFoundation.Documents;
    using BraraTia.SoundFoundation.Legacies.FileFormat.NitroFileFormat;
    using BraraTia.ToolDevelopmentKit;

    /// <summary>
    /// ルートゾーンのバンクドキュメントのリーダー。[Nitro]
    /// </summary>
    public class BankNtrDocumentReader : IDocumentReader
    {
        #region Properties

        /// <summary>
        /// サポートするドキュメントの種類。
        /// </summary>
        public string DocumentTypeName
        {
            get
            {
                // Same type name string as BankNtrDocument and its factory.
                return "Nitro Bank LegacyDocument";
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// 入力ストリームを <see cref="Document"/> にサポートするかどうか判定する。
        /// </summary>
        /// <param name="resource">リソース。</param>
        /// <returns>サポートすれば<c>true</c>、できなければ<c>false</c>。</returns>
        public bool IsSupported(IStreamResource resource)
        {
            try
            {
                // Success means a non-null parse result; any exception thrown while parsing,
                // including one from the argument checks in ReadBank, is swallowed by the catch
                // and reported as false.
                NitroTextBank bank = this.ReadBank(resource);
                return bank != null;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 入力ストリームを <see cref="Document"/> と同期させる。
        /// </summary>
        /// <param name="resource">リソース。</param>
        /// <param name="document">バンクドキュメント。</param>
        public void Read(IStreamResource resource, Document document)
        {
            Ensure.Argument.NotNull(resource);
            Ensure.Argument.True(resource is FileResource);
            Ensure.Argument.True(document is BankNtrDocument);

            BankNtrDocument bankDocument = document as BankNtrDocument;

            // Replaces whatever bank the document held before; unlike IsSupported, exceptions from
            // parsing reach the caller here.
            bankDocument.Bank = this.ReadBank(resource);
        }

        /// <summary>
        /// NitroBank形式のファイルを読み込む。
        /// </summary>
        /// <param name="resource">NitroBank形式のファイルのリソース。</param>
        /// <returns>Nitroバンク形式のデータ。</returns>
        private NitroTextBank ReadBank(IStreamResource resource)
        {
            Ensure.Argument.NotNull(resource);
            Ensure.Argument.True(resource is FileResource);

            NitroTextBankReader bankReader = new NitroTextBankReader();
            // The resource's Key, not its stream, is handed to the reader.
            return bankReader.Read(resource.Key);
        }

        #endregion
    }
}
