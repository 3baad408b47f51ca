/*
 * Log error line for internal errors. It is built like any ErrorLine from text and optional
 * components, and differs only in the header text it supplies. The header depends on whether
 * components were given.
 */
using BraraTia.SoundFoundation.Logs;
using BraraTia.SoundFoundation.Resources;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.Conversion
{
    /// <summary>
    /// 内部エラー情報を扱うクラスです。
    /// </summary>
    internal class InternalErrorLine
        : ErrorLine
    {
        #region コンストラクター

        /// <summary>
        /// InternalErrorLineクラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="text">エラーテキスト</param>
        public InternalErrorLine( string text )
            : base( text )
        {
        }

        /// <summary>
        /// InternalErrorLineクラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="text">エラーテキスト</param>
        /// <param name="component">エラーに関係のあるコンポーネント</param>
        public InternalErrorLine( string text, Component component )
            : base( text, component )
        {
        }

        /// <summary>
        /// InternalErrorLineクラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="text">エラーテキスト</param>
        /// <param name="components">エラーに関係のあるコンポーネント</param>
        public InternalErrorLine( string text, params Component[] components )
            : base( text, components )
        {
        }

        #endregion

        #region プロパティー

        /// <summary>
        /// ヘッダテキストを取得します。
        /// </summary>
        protected override string Header
        {
            // getter
            get
            {
                // 内部エラー
                if ( this.Components.Length == 0 )
                {
                    // No related component: the plain internal-error header resource is used as it
                    // is.
                    return MessageResource.MessageHeader_Error_Internal;
                }

                // エラー + 項目名
                else
                {
                    // With one or more components, only the first one's Name is put into the
                    // formatted header resource. Any further components do not affect the header.
                    return string.Format( MessageResource.MessageHeader_Error_InternalWithName, this.Components[ 0 ].Name );
                }
            }
        }

        #endregion
    }
}
