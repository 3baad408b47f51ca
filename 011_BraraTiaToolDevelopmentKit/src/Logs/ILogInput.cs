/*
 * Input side for one log level. It adds plain or formatted messages, optionally with a string
 * location or an Exception, and has a MessageTranslater for message text and a LogListener event.
 */
namespace BraraTia.ToolDevelopmentKit.Logs
{
    public interface ILogInput
    {
        event LogListener LogListener;

        LogMessageTranslator MessageTranslater { get; set; }

        void AddMessage(string message);
        void FormatMessage(string message, params object[] args);

        void Add(string location, string message);
        void Format(string location, string message, params object[] args);

        void Add(System.Exception exception);
        void Add(System.Exception location, string message);
        void Format(System.Exception location, string message, params object[] args);
    }
}
