/*
 * Declares a step that rewrites an XML string and reports its version.
 */
namespace BraraTia.ToolDevelopmentKit.Xml.Complex
{
    public interface IXmlContentUpdater
    {
        string Version {
            get;
        }
        string Update( string originalXmlString );
    }
}
