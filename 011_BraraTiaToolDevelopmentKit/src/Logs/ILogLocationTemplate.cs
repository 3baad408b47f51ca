/*
 * A log location that adds a settable Location typed as TLocation.
 */
namespace BraraTia.ToolDevelopmentKit.Logs
{
    public interface ILogLocationTemplate<TLocation> : ILogLocation
    {
        new TLocation Location { get; set; }
    }
}
