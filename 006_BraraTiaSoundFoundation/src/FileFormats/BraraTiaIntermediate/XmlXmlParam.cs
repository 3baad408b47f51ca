/*
 * Parameter whose value is a raw XML element, so arbitrary markup can sit in a parameter list.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlRootAttribute("Xml", Namespace="BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable=false)]
    public class XmlXmlParam : XmlParameter
    {
        /// <summary>
        /// XmlAnyElement captures the child element into this property. The new modifier hides the
        /// base XmlValue, and the as cast returns null if the base holds something other than an
        /// XmlElement.
        /// </summary>
        [global::System.Xml.Serialization.XmlAnyElementAttribute()]
        public new global::System.Xml.XmlElement XmlValue
        {
            get { return base.XmlValue as global::System.Xml.XmlElement; }
            set { base.XmlValue = value; }
        }

        /// <summary>
        /// XmlIgnore stops this alias from writing the same element a second time.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore]
        public global::System.Xml.XmlElement Value
        {
            get { return XmlValue; }
            set { XmlValue = value; }
        }

        /// <summary>
        /// Only an XmlElement passes, and null fails the is test.
        /// </summary>
        protected override object ValidateXmlValue(object value)
        {
            global::BraraTia.ToolDevelopmentKit.Ensure.Argument.True(value is global::System.Xml.XmlElement);
            return value;
        }
    }
}
