/*
 * Parameter named Sends that holds a list of Send entries.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlRootAttribute("Sends", Namespace="BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable=false)]
    public class XmlSendsParam : XmlParameter
    {
        /// <summary>
        /// Because this uses XmlElement rather than XmlArray, each Send is written directly under
        /// the Sends element with no wrapper. This list is its own property and does not use the
        /// base XmlValue.
        /// </summary>
        [global::System.Xml.Serialization.XmlElementAttribute(ElementName="Send", Type=typeof(XmlSend))]
        public System.Collections.Generic.List<XmlSend> Value { get; set; }

        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public override bool NameSpecified { get { return false; } }

        protected override string ValidateName(string name)
        {
            return "Sends";
        }

        /// <summary>
        /// Only a value that is an XmlSend array passes, and null fails the is test.
        /// </summary>
        protected override object ValidateXmlValue(object value)
        {
            global::BraraTia.ToolDevelopmentKit.Ensure.Argument.True(value is XmlSend[]);
            return value;
        }
    }
}
