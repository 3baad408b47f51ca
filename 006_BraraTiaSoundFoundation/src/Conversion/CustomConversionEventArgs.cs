/*
 * Event data that hands a logger to the handlers of a custom conversion step; the logger is set
 * once in the constructor and exposed read-only through Logger.
 */
using System;

namespace BraraTia.SoundFoundation.Conversion
{
    /// <summary>
    /// 
    /// <see cref="SoundFoundation.Conversion.Converter.CustomConversion"/> への
    /// イベント引数を表します。
    /// </summary>
    public class CustomConversionEventArgs : EventArgs
    {
        //==========================================================================
        // インスタンス フィールド
        //==========================================================================
        #region インスタンス フィールド

        private Logs.ILogger m_logger;

        #endregion

        //==========================================================================
        // インスタンス プロパティ
        //==========================================================================
        #region インスタンス プロパティ

        /// <summary>
        /// ロガーを取得します。
        /// </summary>
        public Logs.ILogger Logger
        {
            get { return m_logger; }
        }

        #endregion

        //==========================================================================
        // コンストラクタ
        //==========================================================================
        #region コンストラクタ

        /// <summary>
        /// <see cref="CustomConversionEventArgs"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="logger">ロガーです。</param>
        public CustomConversionEventArgs(Logs.ILogger logger)
        {
            // The logger is stored as given with no null check, so Logger returns null when null
            // was passed.
            m_logger = logger;
        }

        #endregion
    }
}
