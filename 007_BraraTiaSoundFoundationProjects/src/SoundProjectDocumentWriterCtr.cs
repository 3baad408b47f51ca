/*
 * Gives the base sound project document writer the same three PlatformCtr values as the matching
 * reader.
 */
namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// サウンドプロジェクトドキュメントの書き込みを扱うクラスです。
    /// </summary>
    public class SoundProjectDocumentWriterCtr : SoundProjectDocumentWriter
    {
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public SoundProjectDocumentWriterCtr()
        {
            this.DocumentTypeName = PlatformCtr.SoundProjectDocument;
            this.DocumentVersion = PlatformCtr.SoundProjectDocumentVersion;
            this.Platform = PlatformCtr.PlatformName;
        }
    }
}
