/*
 * Gives the base sound set document writer the same PlatformCtr values as the matching reader.
 */
namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// サウンドセットドキュメントの書き込みを扱うクラスです。
    /// </summary>
    public class SoundSetDocumentWriterCtr : SoundSetDocumentWriter
    {
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public SoundSetDocumentWriterCtr()
        {
            this.DocumentTypeName = PlatformCtr.SoundSetDocument;
            this.DocumentVersion = PlatformCtr.SoundSetDocumentVersion;
            this.Platform = PlatformCtr.PlatformName;
        }
    }
}
