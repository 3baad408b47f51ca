/*
 * Head element shared by the tool's XML files; it carries only a Title element.
 */
using System;
using System.Xml.Serialization;



namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [Serializable]
    public class XmlCommonFileHeader
    {
        [XmlElement("Title")]
        public string Title { get; set; }
    }
}
