/*
 * Item reference parameter renamed to PlayerReference, so a SequenceSound list writes it under
 * that element instead of ItemReference.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlRootAttribute("PlayerReference", Namespace="BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable=false)]
    public class XmlPlayerReferenceParam : XmlItemReferenceParam
    {
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public override bool NameSpecified { get { return false; } }

        /// <summary>
        /// Returns PlayerReference regardless of the argument.
        /// </summary>
        protected override string ValidateName(string name)
        {
            return "PlayerReference";
        }
    }
}
