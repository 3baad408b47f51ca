/*
 * Integer parameter whose name is fixed as PlayerHeapSize, the element a Player's parameter list
 * maps it to.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlRootAttribute("PlayerHeapSize", Namespace="BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable=false)]
    public class XmlPlayerHeapSizeParam : XmlIntParam
    {
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public override bool NameSpecified { get { return false; } }

        /// <summary>
        /// Any name passed in is discarded in favour of PlayerHeapSize.
        /// </summary>
        protected override string ValidateName(string name)
        {
            return "PlayerHeapSize";
        }
    }
}
