namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// バンクドキュメントのファクトリクラスです。
    /// </summary>
    public class BankDocumentFactoryCtr : BankDocumentFactory
    {
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public BankDocumentFactoryCtr()
            : base(PlatformCtr.BankDocument)
        {
        }
    }
}
