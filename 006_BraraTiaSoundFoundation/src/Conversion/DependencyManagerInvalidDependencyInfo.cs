/*
 * Exception for an invalid dependency information file. It carries that file's path and builds its
 * message from it.
 */
using System;

namespace BraraTia.SoundFoundation.Conversion
{
    /// <summary>
    /// 依存関係情報が間違っていると、スローされる例外です。
    /// </summary>
    public class DependencyManagerInvalidDependencyInfo
        : Exception
    {
        #region フィールド

		private string dependencyInfoFilePath = string.Empty;

		#endregion

		#region コンストラクター

		/// <summary>
		/// DependencyManagerInvalidDependencyInfo クラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="filePath">依存関係情報のファイルパス</param>
		public DependencyManagerInvalidDependencyInfo( string filePath )
		{
			// Null becomes an empty string, so the field is never null.
			this.dependencyInfoFilePath = filePath ?? string.Empty;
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
				// For a path of a.dep the message reads: invalid dependency info "a.dep".
				return string.Format( "invalid dependency info \"{0}\".", this.dependencyInfoFilePath );
            }
        }

        #endregion
    }
}
