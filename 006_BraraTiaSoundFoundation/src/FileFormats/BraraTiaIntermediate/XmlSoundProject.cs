/*
 * Root of a sound project document, holding ProjectSoundSets, SoundArchivePlayer, Convert,
 * ItemNaming and SoundListOutputs as child elements.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlRootAttribute("SoundProject", Namespace="BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable=false)]
    [ToolDevelopmentKit.Conversion.NamedPropertyAttribute("SoundProject")]
    public class XmlSoundProject
    {
        /// <summary>
        /// No constructor creates these members, so each list or element stays null when the XML
        /// leaves it out, and code that reads a project must allow for that.
        /// </summary>
        [global::System.Xml.Serialization.XmlArray("ProjectSoundSets")]
        [global::System.Xml.Serialization.XmlArrayItem("ProjectSoundSet", typeof(XmlProjectSoundSet))]
        public System.Collections.Generic.List<XmlProjectSoundSet> ProjectSoundSets { get; set; }

        [global::System.Xml.Serialization.XmlElement("SoundArchivePlayer")]
        public XmlSoundArchivePlayer SoundArchivePlayer { get; set; }

        [global::System.Xml.Serialization.XmlElement("Convert")]
        public XmlConvert Convert { get; set; }

        [global::System.Xml.Serialization.XmlElement("ItemNaming")]
        public XmlItemNaming ItemNaming { get; set; }

        /// <summary>
        /// Each entry is an XmlSoundListOutput, which sets its own OutputType and ListOutputs
        /// defaults when created.
        /// </summary>
        [global::System.Xml.Serialization.XmlArray("SoundListOutputs")]
        [global::System.Xml.Serialization.XmlArrayItem("SoundListOutput", typeof(XmlSoundListOutput))]
        public System.Collections.Generic.List<XmlSoundListOutput> SoundListOutputs { get; set; }
    }
}
