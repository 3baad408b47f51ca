/*
 * Velocity region component, the leaf of the instrument tree. It implements only the parameter
 * provider interface and has no Items list, so nothing nests below it. Its parameters cover the
 * sample file and its encoding, key group, original key, velocity range, pitch, pan, volume,
 * envelope and note-off mode.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

using BraraTia.ToolDevelopmentKit;



namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [Serializable]
    [XmlRoot("VelocityRegion", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlVelocityRegion : XmlComponent, IXmlParameterProvider
    {
        /// <summary>
        /// Each element name maps to exactly one parameter class, and XmlSerializer uses that
        /// mapping both ways: element name to class when reading, runtime class to element name
        /// when writing. Unknown elements are skipped on read, but an item whose class is missing
        /// here makes writing throw InvalidOperationException. The generic Float, Bool, String, Int
        /// and similar types hold any values without a dedicated name.
        /// </summary>
        [XmlArray("Parameters")]
        [XmlArrayItem(typeof(XmlFilePathParam), ElementName = "FilePath")]
        [XmlArrayItem(typeof(XmlWaveEncodingParam), ElementName = "WaveEncoding")]
        [XmlArrayItem(typeof(XmlKeyGroupParam), ElementName = "KeyGroup")]
        [XmlArrayItem(typeof(XmlInterpolationTypeParam), ElementName = "InterpolationType")]
        [XmlArrayItem(typeof(XmlIsEnabledParam), ElementName = "IsEnabled")]
        [XmlArrayItem(typeof(XmlOriginalKeyParam), ElementName = "OriginalKey")]
        [XmlArrayItem(typeof(XmlPanParam), ElementName = "Pan")]
        [XmlArrayItem(typeof(XmlPitchCentsParam), ElementName = "PitchCents")]
        [XmlArrayItem(typeof(XmlPitchSemitonesParam), ElementName = "PitchSemitones")]
        [XmlArrayItem(typeof(XmlVelocityMaxParam), ElementName = "VelocityMax")]
        [XmlArrayItem(typeof(XmlVelocityMinParam), ElementName = "VelocityMin")]
        [XmlArrayItem(typeof(XmlVolumeParam), ElementName = "Volume")]
        [XmlArrayItem(typeof(XmlEnvelopeParam), ElementName = "Envelope")]
        [XmlArrayItem(typeof(XmlInstrumentNoteOffModeParam), ElementName = "InstrumentNoteOffMode")]
        [XmlArrayItem(typeof(XmlFloatParam), ElementName = "Float")]
        [XmlArrayItem(typeof(XmlBoolParam), ElementName = "Bool")]
        [XmlArrayItem(typeof(XmlCommentParam), ElementName = "Comment")]
        [XmlArrayItem(typeof(XmlColorIndexParam), ElementName = "ColorIndex")]
        [XmlArrayItem(typeof(XmlUlongParam), ElementName = "Ulong")]
        [XmlArrayItem(typeof(XmlItemReferenceParam), ElementName = "ItemReference")]
        [XmlArrayItem(typeof(XmlUintParam), ElementName = "Uint")]
        [XmlArrayItem(typeof(XmlStringParam), ElementName = "String")]
        [XmlArrayItem(typeof(XmlXmlParam), ElementName = "Xml")]
        [XmlArrayItem(typeof(XmlIntParam), ElementName = "Int")]
        public List<XmlParameter> Parameters { get; set; }
    }
}
