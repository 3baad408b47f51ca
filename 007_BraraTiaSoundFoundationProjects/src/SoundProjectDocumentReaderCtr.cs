/*
 * Configures the base sound project document reader for the Ctr platform, setting its type name,
 * version and platform from PlatformCtr constants in its constructor.
 */
namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// サウンドプロジェクトドキュメントの読み込みを扱うクラスです。
    /// </summary>
    public class SoundProjectDocumentReaderCtr : SoundProjectDocumentReader
    {
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public SoundProjectDocumentReaderCtr()
        {
            // The sound project factory also passes this name to its base.
            this.DocumentTypeName = PlatformCtr.SoundProjectDocument;
            this.DocumentVersion = PlatformCtr.SoundProjectDocumentVersion;
            this.Platform = PlatformCtr.PlatformName;
        }
    }
}
