namespace BraraTia.SoundFoundation.FileFormats.BraraTiaBinary
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.SoundArchiveXmlElements;

    /// <summary>
    /// The map of a sound archive binary (&lt;Project&gt;.xml): its items with their IDs and
    /// files, the files with their sizes, and where each element of the binary lies.
    /// </summary>
    [Serializable]
    [XmlRoot("SoundArchiveBinary")]
    public class SoundArchiveBinaryXml
    {
        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlArrayItem("StreamSound", typeof(StreamSoundXml))]
        [XmlArrayItem("WaveSound", typeof(WaveSoundXml))]
        [XmlArrayItem("SequenceSound", typeof(SequenceSoundXml))]
        public List<SoundXml> Sounds { get; set; }

        [XmlArrayItem("SoundGroup")]
        public List<SoundGroupXml> SoundGroups { get; set; }

        [XmlArrayItem("Bank")]
        public List<SoundSetBankXml> SoundSetBanks { get; set; }

        [XmlArrayItem("Player")]
        public List<PlayerXml> Players { get; set; }

        [XmlArrayItem("WaveArchive")]
        public List<WaveArchiveXml> WaveArchives { get; set; }

        [XmlArrayItem("Group")]
        public List<GroupXml> Groups { get; set; }

        [XmlArrayItem("InternalFile", typeof(InternalFileXml))]
        [XmlArrayItem("ExternalFile", typeof(ExternalFileXml))]
        public List<FileXml> Files { get; set; }

        public ElementMapXml ElementMap { get; set; }
    }
}
