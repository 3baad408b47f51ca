/*
 * Gives the base bank document writer the same three PlatformCtr values as the bank reader, so
 * both carry an identical type name, version and platform.
 */
namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// バンクドキュメントの書き込みを扱うクラスです。
    /// </summary>
    public class BankDocumentWriterCtr : BankDocumentWriter
    {
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public BankDocumentWriterCtr()
        {
            this.DocumentTypeName = PlatformCtr.BankDocument;
            this.DocumentVersion = PlatformCtr.BankDocumentVersion;
            this.Platform = PlatformCtr.PlatformName;
        }
    }
}
