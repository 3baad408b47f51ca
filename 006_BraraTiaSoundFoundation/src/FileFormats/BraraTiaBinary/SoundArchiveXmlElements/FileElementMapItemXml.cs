/*
 * Extends an address map item with a file ID, stored as hex text in a FileID attribute.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.SoundArchiveXmlElements
{
    using System;
    using System.Xml.Serialization;
    using BraraTia.ToolDevelopmentKit;

    /// <summary>Represents the relations of external element address.</summary>
    [Serializable]
    public class FileElementMapItemXml : ElementMapItemXml
    {
        public FileElementMapItemXml()
        {
            // Routing the invalid ID through the setter writes its hex text, which the getter
            // parses back to the same value, so FileIDTextSpecified stays false and no FileID
            // attribute is written until a real ID is assigned.
            FileID = (uint)ItemID.InvalidValue;
        }

        #region Data members (to serialize as a XML)

        [XmlAttribute("FileID")]
        public string FileIDText
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// Gets or sets the file id.
        /// </summary>
        [XmlIgnore]
        internal uint FileID
        {
            get
            {
                if (this.FileIDText == null || this.FileIDText.Length == 0)
                {
                    return (uint)ItemID.InvalidValue;
                }

                // Text containing anything other than hex digits makes uint.Parse throw; null or
                // empty text takes the branch above instead.
                return uint.Parse(this.FileIDText, System.Globalization.NumberStyles.HexNumber);
            }

            set
            {
                Ensure.Argument.NotNull(value);

                this.FileIDText = value.ToString("X8");
            }
        }

        [XmlIgnore]
        public bool FileIDTextSpecified
        {
            get
            {
                return this.FileID != (uint)ItemID.InvalidValue;
            }
        }
    }
}
