/*
 * Declares a builder whose Build call produces a graph object.
 */
namespace BraraTia.ToolDevelopmentKit.Windows
{
    public interface IGraphObjectBuilder
    {
        IGraphObject Build();
    }
}
