/*
 * Keeps one input per log level and funnels entries raised by those inputs into a single event
 * that reports each entry together with its level. The constructor first builds one forwarding
 * delegate per level, then calls the virtual Setup to assign inputs, and finally checks that every
 * level has one. This order matters because assigning an input subscribes that level's forwarding
 * delegate. Inputs can be replaced only from subclasses, and replacing one moves the subscription
 * from the old input to the new one.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace BraraTia.ToolDevelopmentKit.Logs
{
    #region Logger class

    /// <summary>
    /// 複数のログレベルを持ち、ログを紐付けて記録するためのクラスを表します。
    /// </summary>
    public class Logger : ILogger
    {
        private ILogInput[] _logInputs;
        private LogListener[] _logListeners;
        private AllLogListener _allLogListener;

        /// <summary>
        /// <see cref="Logger"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        public Logger()
        {
            // Both arrays are indexed by a level's integer value, which relies on the LogLevel
            // values running from 0 to count - 1.
            int count = Enum.GetValues(typeof(LogLevel)).Length;
            _logInputs = new ILogInput[count];
            _logListeners = new LogListener[count];

            // すべてのログレベル用のフィールドを初期化
            for (int i = 0; i < count; ++i)
            {
                // Declared inside the loop so each delegate captures its own level; the event
                // field is read when an entry arrives, so handlers attached after construction
                // still receive entries.
                var logLevel = (LogLevel)i;
                _logListeners[i] = new LogListener(
                    log =>
                    {
                        if (this._allLogListener != null)
                        {
                            this._allLogListener(log, logLevel);
                        }
                    });
            }

            // Must come after the forwarding delegates exist, since each setter subscribes one of
            // them.
            Setup();

            // すべてのログレベルに入力デバイスが設定されていることを確認します。
            for (int i = 0; i < count; ++i)
            {
                Ensure.Operation.True(this[(LogLevel)i] != null);
            }
        }

        /// <summary>
        /// ログエントリの入力を受け取ったときに発生するイベントを取得します。
        /// </summary>
        public event AllLogListener AllLogListener
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _allLogListener += value; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _allLogListener -= value; }
        }

        #region Properties

        /// <summary>
        /// 非常に深刻な（プログラムの実行を継続できないような）ログの入力デバイスを取得または設定します。
        /// </summary>
        public ILogInput Fatal
        {
            get { return this[LogLevel.Fatal]; }
            // Protected, so only subclasses, as in Setup, can swap the input of a level.
            protected set { SetLogInput(value, LogLevel.Fatal); }
        }

        /// <summary>
        /// エラーを表すログの入力デバイスを取得または設定します。
        /// </summary>
        public ILogInput Error
        {
            get { return this[LogLevel.Error]; }
            protected set { SetLogInput(value, LogLevel.Error); }
        }

        /// <summary>
        /// 問題が発生する原因となる予想された、もしくは無視されている状況を表す警告のログの入力デバイスを取得または設定します。
        /// </summary>
        public ILogInput Warn
        {
            get { return this[LogLevel.Warn]; }
            protected set { SetLogInput(value, LogLevel.Warn); }
        }

        /// <summary>
        /// プログラムの実行時に呼び出された関数名、発生したイベントなど実行履歴を表すログの入力デバイスを取得または設定します。
        /// </summary>
        public ILogInput Info
        {
            get { return this[LogLevel.Info]; }
            protected set { SetLogInput(value, LogLevel.Info); }
        }

        /// <summary>
        /// デバッグに必要な情報を表すログの入力デバイスを取得または設定します。
        /// </summary>
        public ILogInput Debug
        {
            get { return this[LogLevel.Debug]; }
            protected set { SetLogInput(value, LogLevel.Debug); }
        }

        /// <summary>
        /// 指定したログレベルに対応する入力デバイスを取得します。
        /// </summary>
        /// <param name="logLevel">取得するログレベル</param>
        /// <returns>指定したログレベルに対応する入力デバイス</returns>
        public ILogInput this[LogLevel logLevel]
        {
            get { return _logInputs[(int)logLevel]; }
        }

        #endregion

        /// <summary>
        /// この <see cref="Logger"/> のセットアップを行います。
        /// </summary>
        protected virtual void Setup()
        {
            this.Fatal = new LogInput();
            this.Error = new LogInput();
            this.Warn = new LogInput();
            this.Info = new LogInput();
            // Debug gets an input whose methods do nothing, so debug messages are dropped unless a
            // subclass assigns another input.
            this.Debug = new NullLogInput();
        }

        private void SetLogInput(ILogInput value, LogLevel logLevel)
        {
            Ensure.Argument.NotNull(value);

            int index = (int)logLevel;
            var oldlogInput = _logInputs[index];
            
            if (oldlogInput != null)
            {
                // Detaches the old input so entries logged through it no longer reach
                // AllLogListener.
                oldlogInput.LogListener -= _logListeners[index];
            }

            _logInputs[index] = value;
            value.LogListener += _logListeners[index];
        }
    }

    #endregion
}
