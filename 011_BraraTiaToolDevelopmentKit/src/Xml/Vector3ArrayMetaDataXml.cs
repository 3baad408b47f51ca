/*
 * Keyed list of Vector3Xml points for XML, tagged with a constant Vector3Set kind and written item
 * by item as Vector3Set elements.
 */
using System;
using System.Collections.Generic;
using BraraTia.ToolDevelopmentKit.Conversion;
using System.Xml.Serialization;
using System.Xml;

namespace BraraTia.ToolDevelopmentKit.Xml
{
    [CoupledType(typeof(Vector3ArrayMetaData))]
    public class Vector3ArrayMetaDataXml : ArrayMetaDataXml
    {
        List<Vector3Xml> _values;

        public Vector3ArrayMetaDataXml()
        {
            // Starts with an empty list.
            Values = new List<Vector3Xml>();
        }

        [XmlAttribute]
        public MetaDataKind DataKind
        {
            get { return MetaDataKind.Vector3Set; }
            // Discards input, so the kind reads back as Vector3Set whatever the XML held.
            set { }
        }

        [Overwrite(OverwriteAttribute.KindType.ListSet)]
        [XmlArrayItem("Vector3Set", Type = typeof(Vector3Xml))]
        public List<Vector3Xml> Values
        {
            get { return _values; } 
            set
            {
                _values = value;
            }
        }
    }
}
