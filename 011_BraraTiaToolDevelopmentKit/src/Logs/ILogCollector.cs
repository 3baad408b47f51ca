/*
 * Gathers logs into one list per level, reports whether any logs are present, whether any are
 * errors or worse, and whether any are warnings or worse, and can be cloned.
 */
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Logs
{
    public interface ILogCollector : System.ICloneable
    {
        ILogger Logger { get; set; }

        IList<ILog> Fatal { get; }
        IList<ILog> Error { get; }
        IList<ILog> Warn { get; }
        IList<ILog> Info { get; }
        IList<ILog> Debug { get; }

        void Clear();
        bool HasLog();
        bool HasFatalOrErrorLog();
        bool HasFatalOrErrorOrWarnLog();
    }
}
