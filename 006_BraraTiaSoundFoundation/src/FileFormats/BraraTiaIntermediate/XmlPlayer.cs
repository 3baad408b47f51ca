/*
 * Player component described entirely by its Parameters list, which adds PlayerHeapSize and
 * PlayerSoundLimit elements to the generic typed values. It holds no child items.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlRootAttribute("Player", Namespace="BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable=false)]
    public class XmlPlayer : XmlComponent, IXmlParameterProvider
    {
        /// <summary>
        /// Mapping is by exact class, so an XmlPlayerHeapSizeParam is written as PlayerHeapSize
        /// even though it derives from the Int parameter, and a PlayerHeapSize element reads back
        /// as that subclass. Element order in the XML follows list order, not the order of these
        /// attributes.
        /// </summary>
        [global::System.Xml.Serialization.XmlArray("Parameters")]
        [global::System.Xml.Serialization.XmlArrayItem("Xml", typeof(XmlXmlParam))]
        [global::System.Xml.Serialization.XmlArrayItem("ColorIndex", typeof(XmlColorIndexParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Float", typeof(XmlFloatParam))]
        [global::System.Xml.Serialization.XmlArrayItem("ItemReference", typeof(XmlItemReferenceParam))]
        [global::System.Xml.Serialization.XmlArrayItem("PlayerHeapSize", typeof(XmlPlayerHeapSizeParam))]
        [global::System.Xml.Serialization.XmlArrayItem("PlayerSoundLimit", typeof(XmlPlayerSoundLimitParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Bool", typeof(XmlBoolParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Comment", typeof(XmlCommentParam))]
        [global::System.Xml.Serialization.XmlArrayItem("IsEnabled", typeof(XmlIsEnabledParam))]
        [global::System.Xml.Serialization.XmlArrayItem("String", typeof(XmlStringParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Ulong", typeof(XmlUlongParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Int", typeof(XmlIntParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Uint", typeof(XmlUintParam))]
        public System.Collections.Generic.List<XmlParameter> Parameters { get; set; }
    }
}
