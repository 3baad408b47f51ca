/*
 * Turns calls carrying a message and an optional location string or exception into log entries and
 * hands each one to every subscribed listener. Each public overload wraps its location argument in
 * a location object and forwards to the protected Add or Format, which do nothing when no listener
 * is subscribed. Otherwise the message passes through the translator, Format then inserts its
 * arguments, CreateLog builds the entry and AddLog raises the listener delegate under a
 * per-instance lock. The translator starts as a shared static pass-through that returns the
 * message unchanged.
 */
using System;
using System.Runtime.CompilerServices;

namespace BraraTia.ToolDevelopmentKit.Logs
{
    /// <summary>
    /// Log クラスのインスタンスを作成し、LogListener を発生させることで、出力先デバイスが複数でも出力を一括指示できるインターフェイスを提供します。
    /// </summary>
    public class LogInput : ILogInput
    {
        private LogMessageTranslator _logMessageTranslator;
        /// <summary>
        /// Serialises delivery in AddLog, so calls from several threads hand entries to the
        /// listeners one at a time.
        /// </summary>
        private object _logLock;
        /// <summary>
        /// Multicast delegate of subscribers; it is null while nobody is subscribed, which Add and
        /// Format check to skip all work.
        /// </summary>
        private LogListener _listeners;
        private static LogMessageTranslator _defaultMessageTranslater;

        /// <summary>
        /// 入力ログが記録されたときに発生するイベントを取得または設定します。
        /// </summary>
        public event LogListener LogListener
        {
            // Synchronized locks on this instance, so concurrent subscribe and unsubscribe calls
            // do not lose updates to the delegate.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _listeners += value; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _listeners -= value; }
        }

        /// <summary>
        /// ログメッセージを変換するデリゲートを取得または設定します。
        /// </summary>
        public LogMessageTranslator MessageTranslater
        {
            get { return _logMessageTranslator; }
            set
            {
                Ensure.Argument.NotNull(value);

                _logMessageTranslator = value; 
            }
        }

        /// <summary>
        /// <see cref="LogInput"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        public LogInput()
        {
            // Created on the first construction and then shared by every instance that keeps the
            // default translator.
            if (_defaultMessageTranslater == null)
            {
                _defaultMessageTranslater = new LogMessageTranslator(DefaultTranslater);
            }

            _logMessageTranslator = _defaultMessageTranslater;
            _logLock = new object();
        }

        private static string DefaultTranslater(string logMessage)
        {
            return logMessage;
        }

        /// <summary>
        /// ログのメッセージを追加します。
        /// </summary>
        /// <param name="message">メッセージ</param>
        public virtual void AddMessage(string message)
        {
            this.Add(new NullLogLocation(), message);
        }

        /// <summary>
        /// ログのメッセージを追加します。
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <param name="args">メッセージのフォーマットで使用される引数</param>
        public virtual void FormatMessage(string message, params object[] args)
        {
            this.Format(new NullLogLocation(), message, args);
        }

        /// <summary>
        /// ログのメッセージを追加します。
        /// </summary>
        /// <param name="location">ソースコードの場所を表す文字列</param>
        /// <param name="message">メッセージ</param>
        public virtual void Add(string location, string message)
        {
            this.Add(new StringLogLocation(location), message);
        }

        /// <summary>
        /// ログのメッセージを追加します。
        /// </summary>
        /// <param name="location">ソースコードの場所を表す文字列</param>
        /// <param name="message">メッセージ</param>
        /// <param name="args">メッセージのフォーマットで使用される引数</param>
        public virtual void Format(string location, string message, params object[] args)
        {
            this.Format(new StringLogLocation(location), message, args);
        }

        /// <summary>
        /// 例外情報を使ってログのメッセージを追加します。
        /// </summary>
        /// <param name="exception">処理できないエラー</param>
        public virtual void Add(Exception exception)
        {
            this.Add(new ExceptionLogLocation(exception), exception.Message);
        }

        /// <summary>
        /// 例外情報を使ってログのメッセージを追加します。
        /// </summary>
        /// <param name="location">処理できないエラー</param>
        /// <param name="message">メッセージ</param>
        public virtual void Add(Exception location, string message)
        {
            this.Add(new ExceptionLogLocation(location), message);
        }

        /// <summary>
        /// 例外情報を使ってログのメッセージを追加します。
        /// </summary>
        /// <param name="location">処理できないエラー</param>
        /// <param name="message">メッセージ</param>
        /// <param name="args">メッセージのフォーマットで使用される引数</param>
        public virtual void Format(Exception location, string message, params object[] args)
        {
            this.Format(new ExceptionLogLocation(location), message, args);
        }

        /// <summary>
        /// ログのメッセージを追加します。
        /// </summary>
        /// <param name="location">ログの出力場所</param>
        /// <param name="message">メッセージ</param>
        protected virtual void Add(ILogLocation location, string message)
        {
            if (_listeners == null)
            {
                return;
            }

            // The translator runs only after a listener is known to exist, so with no subscribers
            // neither translation nor an entry is produced.
            string translatedMessage = this.MessageTranslater(message);
            ILog log = this.CreateLog(location, translatedMessage);
            this.AddLog(log);
        }

        /// <summary>
        /// ログのメッセージを追加します。
        /// </summary>
        /// <param name="location">ログの出力場所</param>
        /// <param name="message">メッセージ</param>
        /// <param name="args">メッセージのフォーマットで使用される引数</param>
        protected virtual void Format(ILogLocation location, string message, params object[] args)
        {
            if (_listeners == null)
            {
                return;
            }

            // The format string is translated before the arguments are inserted; with the
            // pass-through translator, "{0} of {1}" with arguments 3 and 5 becomes "3 of 5".
            string translatedMessage = string.Format(this.MessageTranslater(message), args);
            ILog log = this.CreateLog(location, translatedMessage);
            this.AddLog(log);
        }

        /// <summary>
        /// <see cref="Log"/> クラスのインスタンスを新規生成します。
        /// </summary>
        /// <param name="location">このログの発生場所</param>
        /// <param name="translatedMessage">翻訳済みのメッセージ</param>
        /// <returns>新しいログのインスタンス</returns>
        protected virtual ILog CreateLog(ILogLocation location, string translatedMessage)
        {
            // Subclasses may override this to build a different ILog; the message goes through the
            // property, so it meets the null check in Log.
            var log = new Log(location);
            log.Message = translatedMessage;

            return log;
        }

        /// <summary>
        /// ログを記録し、記録したログからイベントを発生させます。
        /// </summary>
        /// <param name="log">記録するログ</param>
        protected void AddLog(ILog log)
        {
            lock (_logLock)
            {
                // The lock is held while every listener runs, so a slow listener delays other
                // threads logging through this input.
                _listeners(log);
            }
        }
    }
}
