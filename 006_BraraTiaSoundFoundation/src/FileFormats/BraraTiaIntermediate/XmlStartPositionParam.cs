/*
 * String parameter named StartPosition, mapped in a SequenceSound's list. Unlike PanCurve or
 * WaveEncoding, it sets no default value.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlRootAttribute("StartPosition", Namespace="BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable=false)]
    public class XmlStartPositionParam : XmlStringParam
    {
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public override bool NameSpecified { get { return false; } }

        /// <summary>
        /// Returns StartPosition for any argument.
        /// </summary>
        protected override string ValidateName(string name)
        {
            return "StartPosition";
        }
    }
}
