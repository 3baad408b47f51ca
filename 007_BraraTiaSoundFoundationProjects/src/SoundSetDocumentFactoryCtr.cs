namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// サウンドセットドキュメントのファクトリクラスです。
    /// </summary>
    public class SoundSetDocumentFactoryCtr : SoundSetDocumentFactory
    {
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public SoundSetDocumentFactoryCtr()
            : base(PlatformCtr.SoundSetDocument)
        {
        }
    }
}
