/*
 * Exception for an invalid output entry of the dependency manager, naming that entry in its
 * message.
 */
using System;

namespace BraraTia.SoundFoundation.Conversion
{
    /// <summary>
    /// 依存関係管理ファイルの出力情報が間違っていると、スローされる例外です。
    /// </summary>
    public class DependencyManagerInvalidOutputItem
        : Exception
    {
        #region フィールド

		private string itemName = string.Empty;

		#endregion

		#region コンストラクター

		/// <summary>
		/// DependencyManagerInvalidOutputItem クラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="name">出力項目名</param>
		public DependencyManagerInvalidOutputItem( string name )
		{
			// Null names are kept as an empty string, so the field is never null.
			this.itemName = name ?? string.Empty;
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
				// For a name out1 the message is: invalid output info "out1".
				return string.Format( "invalid output info \"{0}\".", this.itemName );
            }
        }

        #endregion
    }
}
