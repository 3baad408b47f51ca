/*
 * Parameter named Sound3D that is itself a parameter container. Its value is a nested list of 3D
 * settings, such as decay curve, decay ratio, enable flags and Doppler factor, kept in the base
 * XmlValue.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlRootAttribute("Sound3D", Namespace="BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable=false)]
    public class XmlSound3DParam : XmlParameter, IXmlParameterProvider
    {
        /// <summary>
        /// Reads and writes go through XmlValue, so this list and XmlValue are the same object. The
        /// nested list accepts only the eight 3D element names listed here, not the generic Int or
        /// String ones.
        /// </summary>
        [global::System.Xml.Serialization.XmlArray("Parameters")]
        [global::System.Xml.Serialization.XmlArrayItem("DecayCurve3D", typeof(XmlDecayCurve3DParam))]
        [global::System.Xml.Serialization.XmlArrayItem("DecayRatio3D", typeof(XmlDecayRatio3DParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Enable3DVolume", typeof(XmlEnable3DVolumeParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Enable3DPan", typeof(XmlEnable3DPanParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Enable3DFilter", typeof(XmlEnable3DFilterParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Enable3DSurroundPan", typeof(XmlEnable3DSurroundPanParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Enable3DPriority", typeof(XmlEnable3DPriorityParam))]
        [global::System.Xml.Serialization.XmlArrayItem("DopplerFactor3D", typeof(XmlDopplerFactor3DParam))]
        public System.Collections.Generic.List<XmlParameter> Parameters
        {
            // The as cast returns null when XmlValue is unset or holds anything other than a List
            // of XmlParameter.
            get { return XmlValue as System.Collections.Generic.List<XmlParameter>; }
            set { XmlValue = value; }
        }

        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public override bool NameSpecified { get { return false; } }

        protected override string ValidateName(string name)
        {
            return "Sound3D";
        }

        /// <summary>
        /// Only a List of XmlParameter passes, and null fails the is test.
        /// </summary>
        protected override object ValidateXmlValue(object value)
        {
            global::BraraTia.ToolDevelopmentKit.Ensure.Argument.True(value is System.Collections.Generic.List<XmlParameter>);
            return value;
        }
    }
}
