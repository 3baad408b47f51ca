/*
 * An object that completes itself from a ReferencedStream in a separate Resolve step.
 */
namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    public interface IResolvable
    {
        void Resolve(ReferencedStream stream);
    }
}
