namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// サウンドプロジェクトドキュメントのファクトリクラスです。
    /// </summary>
    public class SoundProjectDocumentFactoryCtr : SoundProjectDocumentFactory
    {
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public SoundProjectDocumentFactoryCtr()
            : base(PlatformCtr.SoundProjectDocument)
        {
        }
    }
}
