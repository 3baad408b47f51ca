/*
 * Integer parameter fixed to the name PlayerSoundLimit, used in a Player's parameter list.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlRootAttribute("PlayerSoundLimit", Namespace="BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable=false)]
    public class XmlPlayerSoundLimitParam : XmlIntParam
    {
        /// <summary>
        /// Under XmlSerializer's Specified pattern, returning false omits any Name member.
        /// XmlIgnore keeps the flag itself out of the XML.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public override bool NameSpecified { get { return false; } }

        protected override string ValidateName(string name)
        {
            return "PlayerSoundLimit";
        }
    }
}
