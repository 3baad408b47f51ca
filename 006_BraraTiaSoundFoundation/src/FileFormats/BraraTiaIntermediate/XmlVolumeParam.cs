/*
 * Integer parameter fixed to the name Volume, so a SequenceSound list writes it as Volume rather
 * than Int.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlRootAttribute("Volume", Namespace="BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable=false)]
    public class XmlVolumeParam : XmlIntParam
    {
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public override bool NameSpecified { get { return false; } }

        /// <summary>
        /// Returns Volume whatever name is passed.
        /// </summary>
        protected override string ValidateName(string name)
        {
            return "Volume";
        }
    }
}
