using BraraTia.ToolDevelopmentKit.ComponentModel;

namespace BraraTia.ToolDevelopmentKit.Logs
{
    /// <summary>
    /// An abstract class implemented a method to identify the code that 
    /// generate the log.
    /// </summary>
    public abstract class LogLocation : ObservableObject, ILogLocation
    {
    }
}
