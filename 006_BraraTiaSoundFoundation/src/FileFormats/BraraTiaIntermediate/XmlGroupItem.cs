/*
 * Member of a group's Items list that carries only parameters. It has no XmlRoot, so its element
 * name comes from the parent's GroupItem mapping.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [global::System.SerializableAttribute()]
    public class XmlGroupItem : XmlComponent, IXmlParameterProvider
    {
        /// <summary>
        /// Besides the generic typed values, this list maps TargetItemReference and
        /// GroupItemRegisterType, which the group's own list does not. The subclasses keep their
        /// own element names because serialization matches each entry's exact class: an
        /// XmlTargetItemReferenceParam is written as TargetItemReference, not ItemReference.
        /// </summary>
        [global::System.Xml.Serialization.XmlArray("Parameters")]
        [global::System.Xml.Serialization.XmlArrayItem("Int", typeof(XmlIntParam))]
        [global::System.Xml.Serialization.XmlArrayItem("String", typeof(XmlStringParam))]
        [global::System.Xml.Serialization.XmlArrayItem("ColorIndex", typeof(XmlColorIndexParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Ulong", typeof(XmlUlongParam))]
        [global::System.Xml.Serialization.XmlArrayItem("IsEnabled", typeof(XmlIsEnabledParam))]
        [global::System.Xml.Serialization.XmlArrayItem("ItemReference", typeof(XmlItemReferenceParam))]
        [global::System.Xml.Serialization.XmlArrayItem("GroupOutputType", typeof(XmlGroupOutputTypeParam))]
        [global::System.Xml.Serialization.XmlArrayItem("TargetItemReference", typeof(XmlTargetItemReferenceParam))]
        [global::System.Xml.Serialization.XmlArrayItem("GroupItemRegisterType", typeof(XmlGroupItemRegisterTypeParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Float", typeof(XmlFloatParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Xml", typeof(XmlXmlParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Bool", typeof(XmlBoolParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Uint", typeof(XmlUintParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Comment", typeof(XmlCommentParam))]
        public System.Collections.Generic.List<XmlParameter> Parameters { get; set; }
    }
}
