/*
 * Instrument component holding a parameter list and key region children. It forms the top of the
 * instrument, key region and velocity region tree.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

using BraraTia.ToolDevelopmentKit;



namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [Serializable]
    [XmlRoot("Instrument", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlInstrument : XmlComponent, IXmlParameterProvider, IXmlComponentParent
    {
        /// <summary>
        /// XmlSerializer picks each item's class from its element name when reading, and the
        /// element name from the item's runtime class when writing. Unknown elements are skipped on
        /// read, but writing an item of a class not listed here throws InvalidOperationException.
        /// </summary>
        [XmlArray("Parameters")]
        [XmlArrayItem(typeof(XmlInstrumentEnvelopeModeParam), ElementName = "InstrumentEnvelopeMode")]
        [XmlArrayItem(typeof(XmlPitchCentsParam), ElementName = "PitchCents")]
        [XmlArrayItem(typeof(XmlPitchSemitonesParam), ElementName = "PitchSemitones")]
        [XmlArrayItem(typeof(XmlProgramNoParam), ElementName = "ProgramNo")]
        [XmlArrayItem(typeof(XmlVolumeParam), ElementName = "Volume")]
        [XmlArrayItem(typeof(XmlEnvelopeParam), ElementName = "Envelope")]
        [XmlArrayItem(typeof(XmlIsEnabledParam), ElementName = "IsEnabled")]
        [XmlArrayItem(typeof(XmlBoolParam), ElementName = "Bool")]
        [XmlArrayItem(typeof(XmlCommentParam), ElementName = "Comment")]
        [XmlArrayItem(typeof(XmlFloatParam), ElementName = "Float")]
        [XmlArrayItem(typeof(XmlColorIndexParam), ElementName = "ColorIndex")]
        [XmlArrayItem(typeof(XmlUlongParam), ElementName = "Ulong")]
        [XmlArrayItem(typeof(XmlItemReferenceParam), ElementName = "ItemReference")]
        [XmlArrayItem(typeof(XmlUintParam), ElementName = "Uint")]
        [XmlArrayItem(typeof(XmlStringParam), ElementName = "String")]
        [XmlArrayItem(typeof(XmlXmlParam), ElementName = "Xml")]
        [XmlArrayItem(typeof(XmlIntParam), ElementName = "Int")]
        public List<XmlParameter> Parameters { get; set; }



        /// <summary>
        /// Only KeyRegion elements are mapped, so after reading, this XmlComponent list holds
        /// XmlKeyRegion objects.
        /// </summary>
        [XmlArray("Items")]
        [XmlArrayItem(typeof(XmlKeyRegion), ElementName = "KeyRegion")]
        public List<XmlComponent> Items { get; set; }
    }
}
