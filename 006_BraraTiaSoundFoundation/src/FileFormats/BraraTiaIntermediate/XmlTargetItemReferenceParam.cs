/*
 * Item reference parameter named TargetItemReference, mapped by GroupItem's list so it stays
 * distinct from that item's plain ItemReference entry.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlRootAttribute("TargetItemReference", Namespace="BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable=false)]
    public class XmlTargetItemReferenceParam : XmlItemReferenceParam
    {
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public override bool NameSpecified { get { return false; } }

        /// <summary>
        /// Discards the requested name and always returns TargetItemReference.
        /// </summary>
        protected override string ValidateName(string name)
        {
            return "TargetItemReference";
        }
    }
}
