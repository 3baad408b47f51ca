/*
 * Declares a reader that keeps a set of registered content resolvers and reads an XML string into
 * a document.
 */
namespace BraraTia.ToolDevelopmentKit.Xml.Complex
{
    public interface IXmlComplexReader
    {
        bool IsContainResolver(IXmlContentResolver resolver);
        void RegisterResolver( IXmlContentResolver resolver );

        IXmlComplexDocument Read( string xmlDocumentString );
    }
}
