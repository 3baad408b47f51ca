/*
 * Wraps the root item of the address map as a Root XML element; child items nest through each
 * item's Items list.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.SoundArchiveXmlElements
{
    using System;
    using System.Xml.Serialization;

    /// <summary>Represents the element map.</summary>
    [Serializable]
    public class ElementMapXml
    {
        #region Data members (to serialize as a XML)

        [XmlElement("Root")]
        public ElementMapItemXml Root
        {
            get;
            set;
        }

        #endregion
    }
}
