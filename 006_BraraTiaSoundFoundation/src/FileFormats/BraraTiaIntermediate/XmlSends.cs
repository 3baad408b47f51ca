/*
 * Send list in which each Send element carries a Name attribute and an integer as its text
 * content.
 */
using System;
using System.Xml;
using System.Xml.Serialization;



namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [Serializable]
    [XmlRoot("Send", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlSend
    {
        [XmlAttribute("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Bridges the text node and Value. Reading "12" sets Value to 12 through int.Parse, and
        /// empty or non-numeric text throws during deserialization.
        /// </summary>
        [XmlText]
        public string XmlValue
        {
            get { return Value.ToString(); }
            set
            {
                Value = int.Parse(value);
            }
        }

        [XmlIgnore]
        public int Value { get; set; }
    }



    [Serializable]
    [XmlRoot("Sends", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlSends
    {
        /// <summary>
        /// XmlElement without XmlArray places the Send elements directly inside Sends, with no
        /// extra wrapper.
        /// </summary>
        [XmlElement("Send")]
        public XmlSend[] Sends { get; set; }
    }
}
