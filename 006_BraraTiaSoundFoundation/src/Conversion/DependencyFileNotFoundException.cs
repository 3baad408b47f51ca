using System.IO;

namespace BraraTia.SoundFoundation.Conversion
{
    /// <summary>
    /// 依存関係ファイルが見つからない際などにスローされる例外です。
    /// </summary>
    public class DependencyFileNotFoundException
        : FileNotFoundException
    {
        #region コンストラクター

        /// <summary>
        /// DependencyFileNotFoundException クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        public DependencyFileNotFoundException( string fileName )
            : base( "dependency file not found.", fileName )
        {
        }

        #endregion
    }
}
