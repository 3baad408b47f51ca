/*
 * Exception for a dependency manager file whose version is not supported. It takes no arguments,
 * and Message always returns the same fixed English text.
 */
using System;

namespace BraraTia.SoundFoundation.Conversion
{
    /// <summary>
    /// 依存関係管理ファイルのファイルバージョンがサポートされていないバージョンだと、スローされる例外です。
    /// </summary>
    public class DependencyManagerInvalidFileVersionException
        : Exception
    {
        #region プロパティー

        /// <summary>
        /// 例外の説明を表すメッセージを取得します。
        /// </summary>
        public override string Message
        {
            get
            {
                return "the dependency manager file version is not supported.";
            }
        }

        #endregion
    }
}
