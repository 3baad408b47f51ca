/*
 * Defines the XML shape of a sequence sound set: a Name attribute inherited from XmlComponent, a
 * "Parameters" list of typed parameter elements and an "Items" list of child sequence sounds.
 * XmlSerializer relies on the attributes to pick the concrete class for each child element.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [Serializable]
    [XmlRoot( "SequenceSoundSet", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false )]
    public class XmlSequenceSoundSet : XmlComponent, IXmlParameterProvider, IXmlComponentParent
    {
        /// <summary>
        /// Each XmlArrayItem maps an element name to the parameter class the serializer creates for
        /// it, and only these element names map to parameter types in this list.
        /// </summary>
        [XmlArray( "Parameters" ),
        XmlArrayItem( "Ulong", typeof( XmlUlongParam ) ),
        XmlArrayItem( "Float", typeof( XmlFloatParam ) ),
        XmlArrayItem( "ItemReference", typeof( XmlItemReferenceParam ) ),
        XmlArrayItem( "Comment", typeof( XmlCommentParam ) ),
        XmlArrayItem( "IsEnabled", typeof( XmlIsEnabledParam ) ),
        XmlArrayItem( "Bool", typeof( XmlBoolParam ) ),
        XmlArrayItem( "ColorIndex", typeof( XmlColorIndexParam ) ),
        XmlArrayItem( "Int", typeof( XmlIntParam ) ),
        XmlArrayItem( "String", typeof( XmlStringParam ) ),
        XmlArrayItem( "Uint", typeof( XmlUintParam ) ),
        XmlArrayItem( "Xml", typeof( XmlXmlParam ) )]
        public List<XmlParameter> Parameters { get; set; }

        /// <summary>
        /// Items is declared as XmlComponent but maps only the "SequenceSound" element, which is
        /// read as XmlSequenceSound.
        /// </summary>
        [XmlArray( "Items" ),
        XmlArrayItem( "SequenceSound", typeof( XmlSequenceSound ) )]
        public List<XmlComponent> Items { get; set; }
    }
}
