/*
 * Keyed list of floats for XML with a constant FloatSet kind attribute; each value is written as a
 * FloatSet item.
 */
using System;
using System.Collections.Generic;
using BraraTia.ToolDevelopmentKit.Conversion;
using System.Xml.Serialization;
using System.Xml;

namespace BraraTia.ToolDevelopmentKit.Xml
{
    [CoupledType(typeof(FloatArrayMetaData))]
    public class FloatArrayMetaDataXml : ArrayMetaDataXml
    {
        List<float> _values;

        public FloatArrayMetaDataXml()
        {
            // A new instance starts with an empty, non-null list.
            Values = new List<float>();
        }

        [XmlAttribute]
        public MetaDataKind DataKind
        {
            get { return MetaDataKind.FloatSet; }
            // Writes are ignored, keeping the kind constant through deserialization.
            set { }
        }

        [XmlArrayItem("FloatSet", Type = typeof(float))]
        [Overwrite(OverwriteAttribute.KindType.ListSet)]
        public List<float> Values
        {
            get { return _values; } 
            set
            {
                _values = value;
            }
        }
    }
}
