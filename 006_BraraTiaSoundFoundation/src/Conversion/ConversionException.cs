/*
 * Wraps one or more OutputLine entries from a conversion log as an exception. It keeps the lines
 * themselves for callers and derives Message from their text. The single-line constructor forwards
 * to the array constructor, and the message is built on first read and then cached.
 */
using System;
using System.Text;
using BraraTia.SoundFoundation.Logs;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion
{
    /// <summary>
    /// 出力ロガーで発生したエラー情報を表す例外です。
    /// </summary>
    public class ConversionException
        : Exception
    {
        #region フィールド

        /// <summary>
        /// Null until Message is first read; afterwards it holds the joined text, which is reused.
        /// </summary>
        private string message = null;
        private OutputLine[] lines = new OutputLine[ 0 ];

        #endregion

        #region コンストラクター

        /// <summary>
        /// ConversionExceptionクラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="line">エラー情報</param>
        public ConversionException( OutputLine line )
            : this( new OutputLine[] { line } )
        {
            // 値のチェック
            Ensure.Argument.NotNull( line );
        }

        /// <summary>
        /// ConversionExceptionクラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="lines">エラー情報の配列</param>
        public ConversionException( params OutputLine[] lines )
        {
            // 値のチェック
            Ensure.Argument.NotNull( lines );

            // Stores the caller's array itself, so Lines returns that same array object.
            this.lines = lines;
        }

        #endregion

        #region プロパティー

        /// <summary>
        /// 保持しているエラー情報を取得します。
        /// </summary>
        public OutputLine[] Lines
        {
            get
            {
                return this.lines;
            }
        }

        /// <summary>
        /// 例外の説明を表すメッセージを取得します。
        /// </summary>
        public override string Message
        {
            get
            {
                // メッセージがない場合
                if ( this.message == null )
                {
                    // メッセージを作成する
                    StringBuilder builder = new StringBuilder();

                    // エラーごとに繰り返し
                    foreach ( OutputLine line in this.lines )
                    {
                        // Each line's Text is followed by a line break. Lines A and B give "A",
                        // newline, "B", newline.
                        builder.AppendLine( line.Text );
                    }

                    // メッセージを作成
                    this.message = builder.ToString();
                }

                // Later reads return the cached string even if the Lines array has been changed
                // since.
                return this.message;
            }
        }

        #endregion
    }
}
