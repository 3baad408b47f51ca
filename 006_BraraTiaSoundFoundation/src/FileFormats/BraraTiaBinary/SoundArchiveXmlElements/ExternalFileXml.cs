/*
 * Describes a file kept outside the archive, adding its external path as an XML attribute to the
 * ID and Name inherited from FileXml.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.SoundArchiveXmlElements
{
    using System;
    using System.Xml.Serialization;

    /// <summary>Represents a external file infomation.</summary>
    [Serializable]
    public class ExternalFileXml : FileXml
    {
        #region Data members (to serialize as a XML)

        [XmlAttribute("ExternalPath")]
        public string ExternalPath
        {
            get;
            set;
        }

        #endregion
    }
}
