namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// 旧形式のバンクをバンクドキュメントに変換するクラスです。
    /// </summary>
    public class BankRvlLegacyToBankDocumentConverterCtr : BankRvlToBankDocumentConverter
    {
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public BankRvlLegacyToBankDocumentConverterCtr()
            : base(PlatformCtr.BankDocument, SoundFileExtensionsCtr.BankFile)
        {
        }
    }
}
