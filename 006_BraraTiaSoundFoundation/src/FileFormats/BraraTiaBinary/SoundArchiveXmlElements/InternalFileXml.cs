/*
 * Describes a file stored inside the archive, adding its size to the inherited ID and name.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.SoundArchiveXmlElements
{
    using System;
    using System.Xml.Serialization;

    /// <summary>Represents a internal file infomation.</summary>
    [Serializable]
    public class InternalFileXml : FileXml
    {
        #region Data members (to serialize as a XML)

        [XmlAttribute("Size")]
        public ulong Size
        {
            get;
            set;
        }

        #endregion

        /// <summary>Gets whether the file size is specified.</summary>
        [XmlIgnore]
        public bool SizeSpecified
        {
            get
            {
                // Only ulong.MaxValue marks the size as absent; any other value, zero included, is
                // written as the Size attribute.
                return this.Size != ulong.MaxValue;
            }
        }
    }
}
