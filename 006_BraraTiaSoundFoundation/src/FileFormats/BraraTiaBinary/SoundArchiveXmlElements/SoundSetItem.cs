/*
 * Supplies the common XML shape of sound set entries: a hex ID, a name and an optional hex FileID
 * attribute, plus a bank entry type that adds nothing. The internal ID and FileID properties
 * convert between the hex strings and numbers, and FileIDTextSpecified lets XmlSerializer skip
 * FileID when no file is set.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.SoundArchiveXmlElements
{
    using System;
    using System.Globalization;
    using System.Xml.Serialization;
    using BraraTia.ToolDevelopmentKit;

    [Serializable]
    public class SoundSetItemXml
    {
        #region データメンバ(XMLシリアライズ対象)

        [XmlAttribute("ID")]
        public string IDText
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

        #endregion

        /// <summary>
        /// Sentinel for an unset file ID, set by the constructor and checked by
        /// FileIDTextSpecified.
        /// </summary>
        private uint InvalidFileID = uint.MaxValue;

        public SoundSetItemXml()
        {
            // The setter stores "FFFFFFFF", which parses back to uint.MaxValue, so a new entry
            // reports FileIDTextSpecified as false until a file ID is assigned.
            this.FileID = InvalidFileID;
        }

        /// <summary>
        /// アイテムIDを取得・設定します。
        /// </summary>
        [XmlIgnore]
        internal ItemID ID
        {
            get
            {
                if (this.IDText == null || this.IDText.Length == 0)
                {
                    return ItemID.InvalidValue;
                }

                // ID text is parsed as hex and cast to ItemID, so "0000000A" gives the ItemID for
                // 10.
                return (ItemID)uint.Parse(this.IDText, NumberStyles.HexNumber);
            }

            set
            {
                Ensure.Argument.NotNull(value);

                // Only the numeric Value is kept, as eight hex digits the getter can parse back.
                this.IDText = value.Value.ToString("X8");
            }
        }

        /// <summary>
        /// アイテムIDを取得・設定します。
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

                return uint.Parse(this.FileIDText, NumberStyles.HexNumber);
            }

            set
            {
                Ensure.Argument.NotNull(value);

                this.FileIDText = value.ToString("X8");
            }
        }

        [XmlAttribute("FileID")]
        public string FileIDText
        {
            get;
            set;
        }

        [XmlIgnore]
        public bool FileIDTextSpecified
        {
            get
            {
                return this.FileID != InvalidFileID;
            }
        }
    }

    [Serializable]
    public class SoundSetBankXml : SoundSetItemXml
    {
    }
}
