/*
 * Serves as the shared base for file entries, carrying a name and an ID kept as hex text for the
 * XML ID attribute.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.SoundArchiveXmlElements
{
    using System;
    using System.Xml.Serialization;
    using BraraTia.ToolDevelopmentKit;

    [Serializable]
    public abstract class FileXml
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

        [XmlIgnore]
        internal uint ID
        {
            get
            {
                // An absent or empty ID attribute reads as the invalid item ID instead of failing
                // in uint.Parse.
                if (this.IDText == null || this.IDText.Length == 0)
                {
                    return (uint)ItemID.InvalidValue;
                }

                return uint.Parse(this.IDText, System.Globalization.NumberStyles.HexNumber);
            }

            set
            {
                Ensure.Argument.NotNull(value);

                // Eight-digit hex keeps the text parseable by the getter, so 16 becomes
                // "00000010".
                this.IDText = value.ToString("X8");
            }
        }

        #endregion
    }
}
