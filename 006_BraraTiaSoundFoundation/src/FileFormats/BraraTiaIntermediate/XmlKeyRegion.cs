/*
 * Key region component holding a parameter list and velocity region children; it is the middle
 * level between instrument and velocity region.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

using BraraTia.ToolDevelopmentKit;



namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [Serializable]
    [XmlRoot("KeyRegion", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlKeyRegion : XmlComponent, IXmlParameterProvider, IXmlComponentParent
    {
        /// <summary>
        /// Key bounds, pan and envelope have dedicated element names, and the generic Float, Bool,
        /// Int and similar types cover the rest. Writing an item whose runtime class is not listed
        /// throws.
        /// </summary>
        [XmlArray("Parameters")]
        [XmlArrayItem(typeof(XmlPanParam), ElementName = "Pan")]
        [XmlArrayItem(typeof(XmlKeyMaxParam), ElementName = "KeyMax")]
        [XmlArrayItem(typeof(XmlKeyMinParam), ElementName = "KeyMin")]
        [XmlArrayItem(typeof(XmlEnvelopeParam), ElementName = "Envelope")]
        [XmlArrayItem(typeof(XmlFloatParam), ElementName = "Float")]
        [XmlArrayItem(typeof(XmlIsEnabledParam), ElementName = "IsEnabled")]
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



        /// <summary>
        /// Children are read only from VelocityRegion elements, each of which becomes an
        /// XmlVelocityRegion.
        /// </summary>
        [XmlArray("Items")]
        [XmlArrayItem(typeof(XmlVelocityRegion), ElementName = "VelocityRegion")]
        public List<XmlComponent> Items { get; set; }
    }
}
