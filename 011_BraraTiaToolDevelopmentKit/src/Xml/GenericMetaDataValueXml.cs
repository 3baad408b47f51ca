using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
using BraraTia.ToolDevelopmentKit.Conversion;

namespace BraraTia.ToolDevelopmentKit.Xml
{
    /// <summary>
    /// 汎用REDataXML。
    /// </summary>
    public class GenericMetaDataValueXml
    {
    }
}
