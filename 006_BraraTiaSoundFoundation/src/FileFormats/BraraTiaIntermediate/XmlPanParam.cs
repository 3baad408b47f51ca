/*
 * Integer parameter whose name is pinned to Pan, whatever name is requested.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlRootAttribute("Pan", Namespace="BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable=false)]
    public class XmlPanParam : XmlIntParam
    {
        /// <summary>
        /// Under XmlSerializer's Specified convention, false keeps a Name member out of the XML.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public override bool NameSpecified { get { return false; } }

        protected override string ValidateName(string name)
        {
            return "Pan";
        }
    }
}
