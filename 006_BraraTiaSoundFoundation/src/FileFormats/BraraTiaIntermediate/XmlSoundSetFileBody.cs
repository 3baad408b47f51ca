/*
 * Body of a sound set file, holding one SoundSet element.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [global::System.SerializableAttribute()]
    public sealed class XmlSoundSetFileBody
    {
        [global::System.Xml.Serialization.XmlElement("SoundSet")]
        public XmlSoundSet SoundSet { get; set; }
    }
}
