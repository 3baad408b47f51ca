namespace BraraTia.SoundFoundation
{
    /// <summary>
    /// CTR用のプラットフォームクラスです。
    /// </summary>
    public class PlatformCtr : Platform
    {
        /// <summary>
        /// プラットフォーム名
        /// </summary>
        public const string PlatformName = "Ctr";

        /// <summary>
        /// サウンドプロジェクトドキュメント名
        /// </summary>
        public const string SoundProjectDocument = "VALLELIO SoundProject Document 1.0.0.0";

        /// <summary>
        /// サウンドセットドキュメント名
        /// </summary>
        public const string SoundSetDocument = "VALLELIO SoundSet Document 1.1.0.0";

        /// <summary>
        /// バンクドキュメント名
        /// </summary>
        public const string BankDocument = "VALLELIO Bank Document 1.0.0.0";

        /// <summary>
        /// サウンドプロジェクトドキュメントのバージョン
        /// </summary>
        public const string SoundProjectDocumentVersion = "1.0.0.0";

        /// <summary>
        /// サウンドセットドキュメントのバージョン
        /// </summary>
        public const string SoundSetDocumentVersion = "1.1.0.0";

        /// <summary>
        /// バンクドキュメントのバージョン
        /// </summary>
        public const string BankDocumentVersion = "1.0.0.0";

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public PlatformCtr()
        {
        }
    }
}
