/*
 * Holds one node of a nested address map for XML serialization, with a hex address, a size, a name
 * and optional child items of either item type. Address converts between the hex text and a
 * number, and the Specified properties tell XmlSerializer which attributes and lists to write.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.SoundArchiveXmlElements
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Xml.Serialization;
    using BraraTia.ToolDevelopmentKit;

    /// <summary>Represents the relations of element address.</summary>
    [Serializable]
    public class ElementMapItemXml
    {
        #region Data members (to serialize as a XML)

        [XmlAttribute("Address")]
        public string AddressText
        {
            get;
            set;
        }

        [XmlAttribute("Size")]
        public uint Size
        {
            get;
            set;
        }

        [XmlAttribute("Name")]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// The runtime type picks the element name: FileElementMapItemXml children are written and
        /// read as FileElementMapItem, and all others as ElementMapItem.
        /// </summary>
        [XmlArrayItem("ElementMapItem", typeof(ElementMapItemXml))]
        [XmlArrayItem("FileElementMapItem", typeof(FileElementMapItemXml))]
        [XmlArray("Items")]
        public List<ElementMapItemXml> Items
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// Gets or sets the address.
        /// </summary>
        [XmlIgnore]
        internal uint Address
        {
            get
            {
                // Missing or empty text reads as uint.MaxValue, which AddressTextSpecified treats
                // as unset, so no Address attribute is written.
                if (this.AddressText == null || this.AddressText.Length == 0)
                {
                    return uint.MaxValue;
                }

                return uint.Parse(this.AddressText, NumberStyles.HexNumber);
            }

            set
            {
                Ensure.Argument.NotNull(value);

                // Formats as eight uppercase hex digits, so 255 becomes "000000FF" and parses back
                // to 255 through the HexNumber getter.
                this.AddressText = value.ToString("X8");
            }
        }

        [XmlIgnore]
        public bool AddressTextSpecified
        {
            get
            {
                return this.Address != uint.MaxValue;
            }
        }

        [XmlIgnore]
        public bool SizeSpecified
        {
            get
            {
                return this.Size != uint.MaxValue;
            }
        }

        [XmlIgnore]
        public bool ItemsSpecified
        {
            get
            {
                return this.Items != null;
            }
        }
    }
}
