/*
 * Represents one log entry with its source location, message and creation time; it can copy itself
 * from another entry and compare by value. A new entry takes its location from the constructor and
 * its time from the moment it is built. The copy constructor, Clone and Set instead take all three
 * from another ILog. Equals and GetHashCode use the same three values, so a clone equals its
 * source and hashes alike.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace BraraTia.ToolDevelopmentKit.Logs
{
    /// <summary>
    /// ログのメッセージを実現するクラスを表します。
    /// </summary>
    public class Log : BraraTia.ToolDevelopmentKit.ComponentModel.ObservableObject, ILog
    {
        private ILogLocation _location = new NullLogLocation();
        private string _message = string.Empty;
        /// <summary>
        /// Taken at construction; copying overwrites it with the source's time, so a copy keeps the
        /// original moment.
        /// </summary>
        private DateTime _timeStamp = DateTime.Now;

        /// <summary>
        /// <see cref="Log"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="location">このログメッセージが出力されるロケーションを指定します。</param>
        public Log(ILogLocation location)
        {
            Ensure.Argument.NotNull(location);

            _location = location;
        }

        /// <summary>
        /// <see cref="Log"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="log">このログメッセージのメッセージなどのプロパティをコピーして新しいログメッセージを初期化します。</param>
        public Log(ILog log)
        {
            this.Set(log);
        }

        /// <summary>
        /// このメッセージが出力されるロケーションを取得します。
        /// </summary>
        public ILogLocation Location
        {
            get { return _location; }
        }

        /// <summary>
        /// ログメッセージを取得または設定します。
        /// </summary>
        public string Message
        {
            get
            {
                return _message;
            }

            set
            {
                Ensure.Argument.NotNull(value);

                _message = value;
                OnPropertyChanged("Message");
            }
        }

        /// <summary>
        /// ログメッセージが作成された時刻を取得します。
        /// </summary>
        public DateTime TimeStamp
        {
            get
            {
                return _timeStamp;
            }
        }

        /// <summary>
        /// 現在のインスタンスのコピーを作成します。
        /// </summary>
        /// <returns>現在のインスタンスのコピー</returns>
        public virtual object Clone()
        {
            // The cast picks the copy constructor, and the clone shares the same location object
            // as this entry.
            return new Log((ILog)this);
        }

        /// <summary>
        /// <paramref name="source"/> からコピーを作成します。
        /// </summary>
        /// <param name="source">コピー元</param>
        public virtual void Set(object source)
        {
            // A source that is not an ILog becomes null here and is handed to the null check in
            // Set(ILog).
            this.Set(source as ILog);
        }

        /// <summary>
        /// <paramref name="log"/> からコピーを作成します。
        /// </summary>
        /// <param name="log">コピー元</param>
        public virtual void Set(ILog log)
        {
            Ensure.Argument.NotNull(log);

            _location = log.Location;
            // Set through the property so that the null check and the change notice for Message
            // both run during a copy.
            Message = log.Message;
            _timeStamp = log.TimeStamp;
        }

        /// <summary>
        /// 指定したオブジェクトが現在のオブジェクトと等しいかどうかを判断します。
        /// </summary>
        /// <param name="other">現在のオブジェクトと比較するオブジェクト。</param>
        /// <returns>
        /// 指定したオブジェクトが現在のオブジェクト と等しい場合は true。それ以外の場合は false。
        /// </returns>
        public override bool Equals(object other)
        {
            if (ReferenceEquals(other, this)) { return true; }
            if (other == null) { return false; }
            // Exact type match: a Log never equals an instance of a subclass, even when all values
            // are the same.
            if (other != null && other.GetType() != GetType()) { return false; }

            var otherAsType = other as Log;

            return Equals(otherAsType);
        }

        /// <summary>
        /// ハッシュ値を取得します。
        /// </summary>
        /// <returns>ハッシュ値</returns>
        public override int GetHashCode()
        {
            return
                Location.GetHashCode() ^
                Message.GetHashCode() ^
                TimeStamp.GetHashCode();
        }

        /// <summary>
        /// 指定したオブジェクトが現在のオブジェクトと等しいかどうかを判断します。
        /// </summary>
        /// <param name="other">現在のオブジェクトと比較するオブジェクト。</param>
        /// <returns>
        /// 指定したオブジェクトが現在のオブジェクト と等しい場合は true。それ以外の場合は false。
        /// </returns>
        protected bool Equals(Log other)
        {
            Ensure.Argument.NotNull(other);

            // Message uses ordinal string equality and time stamps must match to the tick, so two
            // entries with the same text and location made at different moments are not equal.
            return
                Location.Equals(other.Location) &&
                this.Message == other.Message &&
                this.TimeStamp.Equals(other.TimeStamp);
        }
    }
}
