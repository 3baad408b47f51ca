/*
 * Exposes content as a DOM XmlDocument that can be read or replaced.
 */
using System.Xml;

namespace BraraTia.ToolDevelopmentKit.Xml.Complex
{
    public interface IXmlDomContent
    {
        XmlDocument XmlDocument {
            get; set;
        }
    }
}
