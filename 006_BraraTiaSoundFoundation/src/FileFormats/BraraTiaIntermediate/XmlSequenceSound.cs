/*
 * Sequence sound component whose whole description is a flat Parameters list. Specialised entries
 * carry nested data: Sound3D holds its own parameter list, and SoundSetBankReferences holds a list
 * of bank references.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlRootAttribute("SequenceSound", Namespace="BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable=false)]
    public class XmlSequenceSound : XmlComponent, IXmlParameterProvider
    {
        /// <summary>
        /// Element names map one to one to classes. Several classes here derive from generic ones:
        /// Volume and PlayerPriority from the Int parameter, and PlayerReference from
        /// ItemReference. Serialization matches the exact runtime class, so a volume entry is
        /// written as Volume rather than Int and reads back as XmlVolumeParam. An entry whose class
        /// is missing from this list, such as XmlPanParam or XmlPitchParam, cannot be written
        /// through this property.
        /// </summary>
        [global::System.Xml.Serialization.XmlArray("Parameters")]
        [global::System.Xml.Serialization.XmlArrayItem("PlayerReference", typeof(XmlPlayerReferenceParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Sound3D", typeof(XmlSound3DParam))]
        [global::System.Xml.Serialization.XmlArrayItem("IsEnabled", typeof(XmlIsEnabledParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Uint", typeof(XmlUintParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Ulong", typeof(XmlUlongParam))]
        [global::System.Xml.Serialization.XmlArrayItem("CTRParameter", typeof(XmlCTRParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Float", typeof(XmlFloatParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Int", typeof(XmlIntParam))]
        [global::System.Xml.Serialization.XmlArrayItem("ItemReference", typeof(XmlItemReferenceParam))]
        [global::System.Xml.Serialization.XmlArrayItem("ChannelPriority", typeof(XmlChannelPriorityParam))]
        [global::System.Xml.Serialization.XmlArrayItem("ReleasePriorityFixed", typeof(XmlReleasePriorityFixedParam))]
        [global::System.Xml.Serialization.XmlArrayItem("SequenceSoundFileType", typeof(XmlSequenceSoundFileTypeParam))]
        [global::System.Xml.Serialization.XmlArrayItem("SoundSetBankReferences", typeof(XmlSoundSetBankReferencesParam))]
        [global::System.Xml.Serialization.XmlArrayItem("StartPosition", typeof(XmlStartPositionParam))]
        [global::System.Xml.Serialization.XmlArrayItem("ActorPlayer", typeof(XmlActorPlayerParam))]
        [global::System.Xml.Serialization.XmlArrayItem("FilePath", typeof(XmlFilePathParam))]
        [global::System.Xml.Serialization.XmlArrayItem("PlayerPriority", typeof(XmlPlayerPriorityParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Comment", typeof(XmlCommentParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Volume", typeof(XmlVolumeParam))]
        [global::System.Xml.Serialization.XmlArrayItem("UserParameter", typeof(XmlUserParameterParam))]
        [global::System.Xml.Serialization.XmlArrayItem("ColorIndex", typeof(XmlColorIndexParam))]
        [global::System.Xml.Serialization.XmlArrayItem("String", typeof(XmlStringParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Xml", typeof(XmlXmlParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Bool", typeof(XmlBoolParam))]
        public System.Collections.Generic.List<XmlParameter> Parameters { get; set; }
    }
}
