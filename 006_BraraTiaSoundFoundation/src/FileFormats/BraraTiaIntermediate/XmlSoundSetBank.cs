/*
 * Sound set bank component described only by parameters. Besides the generic typed values, its
 * list maps FilePath and WaveArchiveReference.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlRootAttribute("SoundSetBank", Namespace="BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable=false)]
    public class XmlSoundSetBank : XmlComponent, IXmlParameterProvider
    {
        /// <summary>
        /// Element names pair with classes in both directions: reading WaveArchiveReference builds
        /// an XmlWaveArchiveReferenceParam, and writing one emits that name. Entries of other
        /// specialised classes, such as Volume, have no mapping here and cannot be serialized from
        /// this list.
        /// </summary>
        [global::System.Xml.Serialization.XmlArray("Parameters")]
        [global::System.Xml.Serialization.XmlArrayItem("Xml", typeof(XmlXmlParam))]
        [global::System.Xml.Serialization.XmlArrayItem("ItemReference", typeof(XmlItemReferenceParam))]
        [global::System.Xml.Serialization.XmlArrayItem("IsEnabled", typeof(XmlIsEnabledParam))]
        [global::System.Xml.Serialization.XmlArrayItem("FilePath", typeof(XmlFilePathParam))]
        [global::System.Xml.Serialization.XmlArrayItem("WaveArchiveReference", typeof(XmlWaveArchiveReferenceParam))]
        [global::System.Xml.Serialization.XmlArrayItem("ColorIndex", typeof(XmlColorIndexParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Comment", typeof(XmlCommentParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Bool", typeof(XmlBoolParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Float", typeof(XmlFloatParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Int", typeof(XmlIntParam))]
        [global::System.Xml.Serialization.XmlArrayItem("String", typeof(XmlStringParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Uint", typeof(XmlUintParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Ulong", typeof(XmlUlongParam))]
        public System.Collections.Generic.List<XmlParameter> Parameters { get; set; }
    }
}
