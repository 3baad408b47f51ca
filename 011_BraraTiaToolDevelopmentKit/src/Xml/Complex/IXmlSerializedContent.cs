/*
 * Declares XML content that is backed by a serialized object, with a generic form that hides the
 * object property behind one typed to a class.
 */
namespace BraraTia.ToolDevelopmentKit.Xml.Complex
{
    public interface IXmlSerializedContent : IXmlContent
    {
        object SerializeInstance {
            get; set;
        }
    }

    public interface IXmlSerializedContent<TSerializedType> : IXmlSerializedContent where TSerializedType : class
    {
        new TSerializedType SerializeInstance {
            get; set;
        }
    }
}
