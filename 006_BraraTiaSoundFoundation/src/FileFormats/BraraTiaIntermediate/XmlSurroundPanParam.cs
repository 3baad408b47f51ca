/*
 * Integer parameter pinned to the name SurroundPan.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlRootAttribute("SurroundPan", Namespace="BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable=false)]
    public class XmlSurroundPanParam : XmlIntParam
    {
        /// <summary>
        /// Under XmlSerializer's Specified convention, false stops a Name member from being
        /// written. XmlIgnore keeps this flag itself out of the XML.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public override bool NameSpecified { get { return false; } }

        protected override string ValidateName(string name)
        {
            return "SurroundPan";
        }
    }
}
