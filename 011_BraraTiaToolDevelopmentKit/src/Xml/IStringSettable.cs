/*
 * Declares an object whose state can be set from a string.
 */
namespace BraraTia.ToolDevelopmentKit.Xml
{
    public interface IStringSettable
    {
        void Set( string source );
    }
}
