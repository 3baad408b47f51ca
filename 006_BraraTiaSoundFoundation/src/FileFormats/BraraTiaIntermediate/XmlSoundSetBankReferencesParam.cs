/*
 * Parameter named SoundSetBankReferences whose value is a list of bank reference parameters kept
 * in the base XmlValue.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlRootAttribute("SoundSetBankReferences", Namespace="BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable=false)]
    public class XmlSoundSetBankReferencesParam : XmlParameter
    {
        /// <summary>
        /// XmlElement on the list writes each reference as a repeated SoundSetBankReference child
        /// with no wrapper element. The getter's as cast yields null if XmlValue is unset or holds
        /// another type.
        /// </summary>
        [global::System.Xml.Serialization.XmlElement("SoundSetBankReference", typeof(XmlSoundSetBankReferenceParam))]
        public System.Collections.Generic.List<XmlSoundSetBankReferenceParam> Value
        {
            get { return XmlValue as System.Collections.Generic.List<XmlSoundSetBankReferenceParam>; }
            set { XmlValue = value; }
        }

        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public override bool NameSpecified { get { return false; } }

        protected override string ValidateName(string name)
        {
            return "SoundSetBankReferences";
        }

        /// <summary>
        /// Only a List of XmlSoundSetBankReferenceParam passes, and null fails the check.
        /// </summary>
        protected override object ValidateXmlValue(object value)
        {
            global::BraraTia.ToolDevelopmentKit.Ensure.Argument.True(value is System.Collections.Generic.List<XmlSoundSetBankReferenceParam>);
            return value;
        }
    }
}
