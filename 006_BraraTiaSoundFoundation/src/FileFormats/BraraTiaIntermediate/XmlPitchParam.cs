/*
 * Float parameter always named Pitch; it sets no default value of its own.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlRootAttribute("Pitch", Namespace="BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable=false)]
    public class XmlPitchParam : XmlFloatParam
    {
        /// <summary>
        /// Under XmlSerializer's Specified pattern, returning false means a Name member is never
        /// written. XmlIgnore keeps this flag out of the XML as well.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public override bool NameSpecified { get { return false; } }

        protected override string ValidateName(string name)
        {
            return "Pitch";
        }
    }
}
