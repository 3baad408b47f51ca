/*
 * Contract for creating a TValue from a single TParam argument.
 */
namespace BraraTia.ToolDevelopmentKit
{
    public interface IObjectFactory<TParam, TValue>
    {
        TValue Create(TParam param);
    }
}
