using System.Collections.Generic;
using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.ToolDevelopmentKit.Logs
{
    /// <summary>
    /// A class collecting log.
    /// 
    /// If you use this class, you have to care the each list does not 
    /// overlapped with other models.
    /// </summary>
    public class LogCollector : ILogCollector
    {
        /// <summary>
        /// A <see cref="ILogger"/> that can receipt to store the log.
        /// </summary>
        ILogger logger = null;

        /// <summary>
        /// A list storing <see cref="LogLevel.Fatal"/> logs.
        /// </summary>
        readonly IList<ILog> fatal = new ObservableInstanceList<ILog>();

        /// <summary>
        /// A list storing <see cref="LogLevel.Error"/> logs.
        /// </summary>
        readonly IList<ILog> error = new ObservableInstanceList<ILog>();

        /// <summary>
        /// A list storing <see cref="LogLevel.Warn"/> logs.
        /// </summary>
        readonly IList<ILog> warn = new ObservableInstanceList<ILog>();

        /// <summary>
        /// A list storing <see cref="LogLevel.Info"/> logs.
        /// </summary>
        readonly IList<ILog> info = new ObservableInstanceList<ILog>();

        /// <summary>
        /// A list storing <see cref="LogLevel.Debug"/> logs.
        /// </summary>
        readonly IList<ILog> debug = new ObservableInstanceList<ILog>();

        /// <summary>
        /// Gets and sets a <see cref="ILogger"/> that can receipt to store 
        /// the log.
        /// </summary>
        public ILogger Logger
        {
            get
            {
                return logger;
            }
            set
            {
                // Unregister event.
                if (logger != null)
                {
                    // Detaches from the old logger first, so a replaced logger no longer feeds
                    // this collector.
                    logger.Fatal.LogListener -= HandleFatalLogAdded;
                    logger.Error.LogListener -= HandleErrorLogAdded;
                    logger.Warn.LogListener -= HandleWarnLogAdded;
                    logger.Info.LogListener -= HandleInfoLogAdded;
                    logger.Debug.LogListener -= HandleDebugLogAdded;
                }

                // Set new Logger.
                logger = value;

                // Register event.
                if (logger != null)
                {
                    // Assigning the same logger again removes and then adds the handlers, so they
                    // are not attached twice.
                    logger.Fatal.LogListener += HandleFatalLogAdded;
                    logger.Error.LogListener += HandleErrorLogAdded;
                    logger.Warn.LogListener += HandleWarnLogAdded;
                    logger.Info.LogListener += HandleInfoLogAdded;
                    logger.Debug.LogListener += HandleDebugLogAdded;
                }
            }
        }

        /// <see cref="ILogCollector.Fatal"/>
        public IList<ILog> Fatal
        {
            get { return fatal; }
        }

        /// <see cref="ILogCollector.Error"/>
        public IList<ILog> Error
        {
            get { return error; }
        }

        /// <see cref="ILogCollector.Warn"/>
        public IList<ILog> Warn
        {
            get { return warn; }
        }

        /// <see cref="ILogCollector.Info"/>
        public IList<ILog> Info
        {
            get { return info; }
        }

        /// <see cref="ILogCollector.Debug"/>
        public IList<ILog> Debug
        {
            get { return debug; }
        }

        /// <summary>
        /// Handles when log added to <see cref="LogLevel.Fatal"/>.
        /// </summary>
        /// <param name="log">
        /// An added <see cref="ILog"/>.
        /// </param>
        void HandleFatalLogAdded(ILog log)
        {
            // Each handler adds the log object it receives, with no copy.
            Fatal.Add(log);
        }

        /// <summary>
        /// Handles when log added to <see cref="LogLevel.Error"/>.
        /// </summary>
        /// <param name="log">
        /// An added <see cref="ILog"/>.
        /// </param>
        void HandleErrorLogAdded(ILog log)
        {
            Error.Add(log);
        }

        /// <summary>
        /// Handles when log added to <see cref="LogLevel.Warn"/>.
        /// </summary>
        /// <param name="log">
        /// An added <see cref="ILog"/>.
        /// </param>
        void HandleWarnLogAdded(ILog log)
        {
            Warn.Add(log);
        }

        /// <summary>
        /// Handles when log added to <see cref="LogLevel.Info"/>.
        /// </summary>
        /// <param name="log">
        /// An added <see cref="ILog"/>.
        /// </param>
        void HandleInfoLogAdded(ILog log)
        {
            Info.Add(log);
        }

        /// <summary>
        /// Handles when log added to <see cref="LogLevel.Debug"/>.
        /// </summary>
        /// <param name="log">An added <see cref="ILog"/>.</param>
        void HandleDebugLogAdded(ILog log)
        {
            Debug.Add(log);
        }

        #region ICloneable

        /// <see cref="System.ICloneable.Clone()"/>
        public object Clone()
        {
            // The copy gets no Logger, so it will not collect later logs.
            var iCollector = new LogCollector();
            foreach (var iItem in Fatal)
            {
                // Each log is cloned, so the copy does not share entries with this collector.
                iCollector.Fatal.Add((ILog)iItem.Clone());
            }
            foreach (var iItem in Error)
            {
                iCollector.Error.Add((ILog)iItem.Clone());
            }
            foreach (var iItem in Warn)
            {
                iCollector.Warn.Add((ILog)iItem.Clone());
            }
            foreach (var iItem in Info)
            {
                iCollector.Info.Add((ILog)iItem.Clone());
            }
            foreach (var iItem in Debug)
            {
                iCollector.Debug.Add((ILog)iItem.Clone());
            }

            return iCollector;
        }

        #endregion

        /// <see cref="ILogCollector.Clear()"/>
        public void Clear()
        {
            Fatal.Clear();
            Error.Clear();
            Warn.Clear();
            Info.Clear();
            Debug.Clear();
        }

        /// <see cref="ILogCollector.HasLog()"/>
        public bool HasLog()
        {
            // Returns true as soon as any level holds at least one log; false only when all five
            // lists are empty.
            if (Fatal.Count > 0)
            {
                return true;
            }
            else if (Error.Count > 0)
            {
                return true;
            }
            else if (Warn.Count > 0)
            {
                return true;
            }
            else if (Info.Count > 0)
            {
                return true;
            }
            else if (Debug.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <see cref="ILogCollector.HasFatalOrErrorLog()"/>
        public bool HasFatalOrErrorLog()
        {
            return (Fatal.Count > 0) || (Error.Count > 0);
        }

        /// <see cref="ILogCollector.HasFatalOrErrorOrWarnLog()"/>
        public bool HasFatalOrErrorOrWarnLog()
        {
            return (Fatal.Count > 0) || (Error.Count > 0) || (Warn.Count > 0);
        }

        #region Equals

        /// <summary>
        /// Determines whether the specified <see cref="object"/> is equal to the current <see cref="LogCollector"/>.
        /// </summary>
        public override bool Equals(object other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(other, this))
            {
                return true;
            }

            if (other.GetType() != GetType())
            {
                return false;
            }

            // The type check above makes this cast non-null.
            return Equals(other as LogCollector);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A <see cref="int"/> that represents the hash code for last.
        /// </returns>
        public override int GetHashCode()
        {
            // XOR of the five list hashes must agree with the list Equals calls below for equal
            // collectors to hash alike.
            return (Fatal.GetHashCode() ^ Error.GetHashCode() ^ Warn.GetHashCode() ^ Info.GetHashCode() ^ Debug.GetHashCode());
        }

        /// <summary>
        /// Determines whether the specified <see cref="LogCollector"/> is 
        /// equal to the current <see cref="LogCollector"/>.
        /// </summary>
        protected bool Equals(LogCollector other)
        {
            Ensure.Argument.NotNull(other);

            // Compares lists through their own Equals; the result depends on how
            // ObservableInstanceList defines equality.
            return ((Fatal.Equals(other.Fatal)) 
                    && (Info.Equals(other.Info)) 
                    && (Warn.Equals(other.Warn))
                    && (Error.Equals(other.Error)) 
                    && (Debug.Equals(other.Debug)));
        }

        #endregion
    }
}
