/*
 * Settings for one sound list output, written as Name, Title, FilePath and OutputType attributes
 * plus a ListOutputs list.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlRootAttribute("SoundListOutput", Namespace="BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable=false)]
    public class XmlSoundListOutput
    {
        /// <summary>
        /// XmlSerializer runs this constructor first, so an XML element without OutputType keeps
        /// the EachSoundSet text, and ListOutputs is never null after construction.
        /// </summary>
        public XmlSoundListOutput()
        {
            OutputType = Projects.SoundListOutputTypeEx.ToText(Projects.SoundListOutputType.EachSoundSet);
            ListOutputs = new System.Collections.Generic.List<XmlListOutput>();
        }

        /// <summary>
        /// Name, Title and FilePath have no defaults and stay null when their attributes are
        /// missing.
        /// </summary>
        [global::System.Xml.Serialization.XmlAttributeAttribute("Name")]
        public string Name { get; set; }

        [global::System.Xml.Serialization.XmlAttributeAttribute("Title")]
        public string Title { get; set; }

        [global::System.Xml.Serialization.XmlAttributeAttribute("FilePath")]
        public string FilePath { get; set; }

        [global::System.Xml.Serialization.XmlAttributeAttribute("OutputType")]
        public string OutputType { get; set; }

        [global::System.Xml.Serialization.XmlArray("ListOutputs")]
        [global::System.Xml.Serialization.XmlArrayItem("ListOutput", typeof(XmlListOutput))]
        [BraraTia.ToolDevelopmentKit.Conversion.Overwrite(BraraTia.ToolDevelopmentKit.Conversion.OverwriteAttribute.KindType.Replace)]
        public System.Collections.Generic.List<XmlListOutput> ListOutputs { get; set; }
    }
}
