/*
 * Describes a group for XML serialization: its output type, two sizes and a list of GroupItem
 * elements, each naming a file by hex ID. GroupXml inherits the ID, name and file ID attributes
 * from SoundSetItemXml.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.SoundArchiveXmlElements
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Xml.Serialization;
    using BraraTia.ToolDevelopmentKit;

    [Serializable]
    public class GroupXml : SoundSetItemXml
    {
        #region Data members (as the XML elements)

        [XmlAttribute("OutputType")]
        public string OutputType
        {
            get;
            set;
        }

        [XmlAttribute("Size")]
        public ulong Size
        {
            get;
            set;
        }

        [XmlAttribute("TotalSize")]
        public ulong TotalSize
        {
            get;
            set;
        }

        /// <summary>
        /// Each GroupItem element inside the Items wrapper becomes one GroupItemXml.
        /// </summary>
        [XmlArrayItem("GroupItem", typeof(GroupItemXml))]
        [XmlArray("Items")]
        public List<GroupItemXml> Items
        {
            get;
            set;
        }

        #endregion
    }

    [Serializable]
    public class GroupItemXml
    {
        #region データメンバ(XMLシリアライズ対象)

        [XmlAttribute("FileID")]
        public string FileIDText
        {
            get;
            set;
        }

        /// <summary>
        /// アイテムIDを取得・設定します。
        /// </summary>
        [XmlIgnore]
        internal uint FileID
        {
            get
            {
                // Missing or empty FileID text yields the invalid item ID, so an item without the
                // attribute still reads without an exception.
                if (this.FileIDText == null || this.FileIDText.Length == 0)
                {
                    return (uint)ItemID.InvalidValue;
                }

                return uint.Parse(this.FileIDText, NumberStyles.HexNumber);
            }

            set
            {
                Ensure.Argument.NotNull(value);

                // Writes eight hex digits, so 4096 becomes "00001000", which the getter parses
                // back with HexNumber.
                this.FileIDText = value.ToString("X8");
            }
        }

        #endregion
    }
}
