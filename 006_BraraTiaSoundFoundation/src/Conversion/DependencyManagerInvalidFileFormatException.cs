/*
 * Exception signalling that a dependency manager file is in an invalid format. It carries no data,
 * and its message is a fixed English text.
 */
using System;

namespace BraraTia.SoundFoundation.Conversion
{
    /// <summary>
    /// 依存関係管理ファイルのフォーマットが間違っていると、スローされる例外です。
    /// </summary>
    public class DependencyManagerInvalidFileFormatException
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
                return "the dependency manager file is invalid format.";
            }
        }

        #endregion
    }
}
