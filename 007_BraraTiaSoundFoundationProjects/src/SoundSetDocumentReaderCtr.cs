/*
 * Configures the base sound set document reader for the Ctr platform from PlatformCtr constants.
 */
namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// サウンドセットドキュメントの読み込みを扱うクラスです。
    /// </summary>
    public class SoundSetDocumentReaderCtr : SoundSetDocumentReader
    {
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public SoundSetDocumentReaderCtr()
        {
            this.DocumentTypeName = PlatformCtr.SoundSetDocument;
            this.DocumentVersion = PlatformCtr.SoundSetDocumentVersion;
            this.Platform = PlatformCtr.PlatformName;
        }
    }
}
