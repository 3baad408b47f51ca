/*
 * Integer parameter with the fixed name PlayerPriority, accepted in a SequenceSound's parameter
 * list.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlRootAttribute("PlayerPriority", Namespace="BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable=false)]
    public class XmlPlayerPriorityParam : XmlIntParam
    {
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public override bool NameSpecified { get { return false; } }

        /// <summary>
        /// Discards the requested name and always returns PlayerPriority.
        /// </summary>
        protected override string ValidateName(string name)
        {
            return "PlayerPriority";
        }
    }
}
