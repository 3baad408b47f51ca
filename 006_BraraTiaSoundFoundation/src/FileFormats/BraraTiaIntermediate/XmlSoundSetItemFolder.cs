/*
 * Folder component that forms the tree of a sound set. It holds generic parameters and an Items
 * list that can include other SoundSetItemFolder elements, so folders nest to any depth alongside
 * sounds, sound sets, banks, wave archives, groups and players.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlRootAttribute("SoundSetItemFolder", Namespace="BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable=false)]
    public class XmlSoundSetItemFolder : XmlComponent, IXmlParameterProvider, IXmlComponentParent
    {
        /// <summary>
        /// Only the generic typed values plus Comment, ColorIndex, ItemReference and IsEnabled are
        /// mapped. Specialised sound parameters such as Volume have no element name here.
        /// </summary>
        [global::System.Xml.Serialization.XmlArray("Parameters")]
        [global::System.Xml.Serialization.XmlArrayItem("Xml", typeof(XmlXmlParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Comment", typeof(XmlCommentParam))]
        [global::System.Xml.Serialization.XmlArrayItem("ColorIndex", typeof(XmlColorIndexParam))]
        [global::System.Xml.Serialization.XmlArrayItem("ItemReference", typeof(XmlItemReferenceParam))]
        [global::System.Xml.Serialization.XmlArrayItem("IsEnabled", typeof(XmlIsEnabledParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Bool", typeof(XmlBoolParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Float", typeof(XmlFloatParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Int", typeof(XmlIntParam))]
        [global::System.Xml.Serialization.XmlArrayItem("String", typeof(XmlStringParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Uint", typeof(XmlUintParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Ulong", typeof(XmlUlongParam))]
        public System.Collections.Generic.List<XmlParameter> Parameters { get; set; }

        /// <summary>
        /// Each child's runtime class picks its element name: an XmlGroup child is written as Group
        /// and reads back as XmlGroup with its own Items. A component class that is not listed,
        /// such as XmlGroupItem, cannot appear directly in a folder.
        /// </summary>
        [global::System.Xml.Serialization.XmlArray("Items")]
        [global::System.Xml.Serialization.XmlArrayItem("WaveArchive", typeof(XmlWaveArchive))]
        [global::System.Xml.Serialization.XmlArrayItem("Group", typeof(XmlGroup))]
        [global::System.Xml.Serialization.XmlArrayItem("SoundSetItemFolder", typeof(XmlSoundSetItemFolder))]
        [global::System.Xml.Serialization.XmlArrayItem("StreamSound", typeof(XmlStreamSound))]
        [global::System.Xml.Serialization.XmlArrayItem("WaveSoundSet", typeof(XmlWaveSoundSet))]
        [global::System.Xml.Serialization.XmlArrayItem("WaveSound", typeof(XmlWaveSound))]
        [global::System.Xml.Serialization.XmlArrayItem("SequenceSoundSet", typeof(XmlSequenceSoundSet))]
        [global::System.Xml.Serialization.XmlArrayItem("SequenceSound", typeof(XmlSequenceSound))]
        [global::System.Xml.Serialization.XmlArrayItem("SoundSetBank", typeof(XmlSoundSetBank))]
        [global::System.Xml.Serialization.XmlArrayItem("Player", typeof(XmlPlayer))]
        public System.Collections.Generic.List<XmlComponent> Items { get; set; }
    }
}
