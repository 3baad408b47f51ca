/*
 * Holds a keyed list of RGBA colors for XML, tagged with a ColorSet kind attribute that cannot be
 * changed.
 */
using System;
using System.Collections.Generic;
using BraraTia.ToolDevelopmentKit.Conversion;
using System.Xml.Serialization;
using System.Xml;

namespace BraraTia.ToolDevelopmentKit.Xml
{
    [CoupledType(typeof(ColorArrayMetaData))]
    public class ColorArrayMetaDataXml : ArrayMetaDataXml
    {
        List<RgbaColorXml> _values;

        public ColorArrayMetaDataXml()
        {
            // Starts with an empty list so Values is non-null before deserialization.
            Values = new List<RgbaColorXml>();
        }

        [XmlAttribute]
        public MetaDataKind DataKind
        {
            get { return MetaDataKind.ColorSet; }
            // Input is discarded, so a DataKind read from XML never changes the fixed ColorSet
            // value.
            set { }
        }

        [Overwrite(OverwriteAttribute.KindType.ListSet)]
        [XmlArrayItem("ColorSet", Type = typeof(RgbaColorXml))]
        public List<RgbaColorXml> Values
        {
            get { return _values; } 
            set
            {
                _values = value;
            }
        }
    }
}
