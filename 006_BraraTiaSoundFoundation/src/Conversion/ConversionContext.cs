using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.Conversion
{
    /// <summary>
    /// 変換状態を保持するクラスを表します。
    /// </summary>
    public class ConversionContext : IDisposable
    {
        //==========================================================================
        // インスタンス フィールド
        //==========================================================================
        #region インスタンス フィールド

        /// <summary>
        /// 変換のトレイトを表します。
        /// </summary>
        private ConversionTraits m_traits;

        /// <summary>
        /// ロガーを表します。
        /// </summary>
        private Logs.ILogger m_logger = new Logs.Logger();

        /// <summary>
        /// コンパイラのコレクションを表します。
        /// </summary>
        private HashSet<IContentCompiler> m_compilers = new HashSet<IContentCompiler>();

        #endregion

        //==========================================================================
        // インスタンス プロパティ
        //==========================================================================
        #region インスタンス プロパティ

        /// <summary>
        /// 変換のトレイトを取得します。
        /// </summary>
        public ConversionTraits Traits
        {
            get { return m_traits; }
        }

        /// <summary>
        /// ロガーを取得または設定します。
        /// </summary>
        public Logs.ILogger Logger
        {
            get { return m_logger; }
            // No null check is made here, but IsFailed calls the logger directly and would throw
            // on null.
            set { m_logger = value; }
        }

        /// <summary>
        /// 変換が失敗したかどうかを取得します。
        /// </summary>
        public bool IsFailed
        {
            // The build counts as failed once the logger holds any Level0 line, so replacing
            // Logger changes which lines are checked.
            get { return m_logger.HasLineLevel(Logs.OutputLevel.Level0); }
        }

        /// <summary>
        /// コンパイラのコレクションを取得します。
        /// </summary>
        public ICollection<IContentCompiler> Compilers
        {
            // This is a HashSet, so adding the same compiler twice keeps one entry. The order of
            // enumeration does not set the run order.
            get { return m_compilers; }
        }

        #endregion

        //==========================================================================
        // コンストラクタ
        //==========================================================================
        #region コンストラクタ

        /// <summary>
        /// <see cref="ConversionContext"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="traits">変換のトレイトです。</param>
        public ConversionContext(ConversionTraits traits)
        {
            // CreateBinaryReader and CreateBinaryWriter read Traits without checking it, so it
            // must not be null.
            ToolDevelopmentKit.Ensure.Argument.NotNull(traits);
            m_traits = traits;
        }

        #endregion

        //==========================================================================
        // インスタンス メソッド
        //==========================================================================
        #region インスタンス メソッド

        /// <summary>
        /// ストリームに接続された <see cref="System.IO.BinaryReader"/> クラスを作成します。
        /// </summary>
        /// <param name="stream">ストリームです。</param>
        /// <returns><see cref="System.IO.BinaryReader"/> クラスです。</returns>
        /// <remarks>エンディアンは <see cref="Traits"/> プロパティにより決定されます。</remarks>
        public BinaryReader CreateBinaryReader(Stream stream)
        {
            // Byte order comes from Traits alone, so a reader and a writer made from the same
            // context use the same endianness. The casts give both branches a common type for the
            // conditional operator.
            return Traits.IsLittleEndian ?
                Core.IO.LittleEndianBinaryReader.Create(stream) as BinaryReader :
                Core.IO.BigEndianBinaryReader.Create(stream) as BinaryReader;
        }

        /// <summary>
        /// ストリームに接続された<see cref="System.IO.BinaryWriter"/> クラスを作成します。
        /// </summary>
        /// <param name="stream">ストリームです。</param>
        /// <returns><see cref="System.IO.BinaryWriter"/> クラスです。</returns>
        /// <remarks>エンディアンは <see cref="Traits"/> プロパティにより決定されます。</remarks>
        public BinaryWriter CreateBinaryWriter(Stream stream)
        {
            return Traits.IsLittleEndian ?
                Core.IO.LittleEndianBinaryWriter.Create(stream) as BinaryWriter :
                Core.IO.BigEndianBinaryWriter.Create(stream) as BinaryWriter;
        }

        /// <summary>
        /// Callers hold the context in a using block; it owns nothing that needs releasing.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
