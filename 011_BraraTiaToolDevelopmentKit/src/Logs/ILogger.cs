/*
 * Log levels count up from Fatal 0 through Error 1, Warn 2 and Info 3 to Debug 4, so a lower
 * number is more severe. ILogger gives one ILogInput per level, by property or by LogLevel index.
 */
namespace BraraTia.ToolDevelopmentKit.Logs
{
    public enum LogLevel
    {
        Fatal = 0,
        Error,
        Warn,
        Info,
        Debug
    }

    public delegate void AllLogListener(ILog log, LogLevel logLevel);
    public delegate void LogListener(ILog log);
    public delegate string LogMessageTranslator(string message);

    public interface ILogger
    {
        event AllLogListener AllLogListener;
        ILogInput Fatal { get; }
        ILogInput Error { get; }
        ILogInput Warn { get; }
        ILogInput Info { get; }
        ILogInput Debug { get; }
        ILogInput this[LogLevel logLevel] { get; }
    }
}
