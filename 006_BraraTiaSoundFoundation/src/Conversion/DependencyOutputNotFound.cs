/*
 * Exception raised when a dependency output cannot be found. It reports the missing output key in
 * its message.
 */
using System;

namespace BraraTia.SoundFoundation.Conversion
{
    /// <summary>
    /// 依存関係の出力が見つからない際にスローされる例外です。
    /// </summary>
    public class DependencyOutputNotFound
        : Exception
    {
        #region フィールド

        private string notFoundOutputKey = string.Empty;

        #endregion

        #region コンストラクター

        /// <summary>
        /// DependencyOutputNotFound クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="outputKey">出力キー</param>
        public DependencyOutputNotFound( string outputKey )
        {
            // A null key is stored as an empty string, so the field is never null.
            this.notFoundOutputKey = outputKey ?? string.Empty;
        }

        #endregion

        #region プロパティー

        /// <summary>
        /// 例外の説明を表すメッセージを取得します。
        /// </summary>
        public override string Message
        {
            get
            {
                // The key is shown in quotes; key x gives: output "x" not found.
                return string.Format( "output \"{0}\" not found.", this.notFoundOutputKey );
            }
        }

        #endregion
    }
}
