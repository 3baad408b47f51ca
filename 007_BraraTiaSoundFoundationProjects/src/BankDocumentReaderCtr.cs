/*
 * Configures the base bank document reader for the Ctr platform, taking its type name, version and
 * platform from PlatformCtr constants.
 */
namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// バンクドキュメントの読み込みを扱うクラスです。
    /// </summary>
    public class BankDocumentReaderCtr : BankDocumentReader
    {
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public BankDocumentReaderCtr()
        {
            // This is the same name the bank factory passes to its base.
            this.DocumentTypeName = PlatformCtr.BankDocument;
            this.DocumentVersion = PlatformCtr.BankDocumentVersion;
            this.Platform = PlatformCtr.PlatformName;
        }
    }
}
