/*
 * Keyed list of integers for XML whose kind attribute is always IntSet; each value becomes an
 * IntSet item.
 */
using System;
using System.Collections.Generic;
using BraraTia.ToolDevelopmentKit.Conversion;
using System.Xml.Serialization;
using System.Xml;

namespace BraraTia.ToolDevelopmentKit.Xml
{
    [CoupledType(typeof(IntegerArrayMetaData))]
    public class IntegerArrayMetaDataXml : ArrayMetaDataXml
    {
        List<int> _values;

        public IntegerArrayMetaDataXml()
        {
            // Values is never null on a new object.
            Values = new List<int>();
        }

        [XmlAttribute]
        public MetaDataKind DataKind
        {
            get { return MetaDataKind.IntSet; }
            // The setter only exists so the serializer treats DataKind as read-write; values read
            // are dropped.
            set { }
        }

        [XmlArrayItem("IntSet", Type = typeof(int))]
        [Overwrite(OverwriteAttribute.KindType.ListSet)]
        public List<int> Values
        {
            get { return _values; } 
            set
            {
                _values = value;
            }
        }
    }
}
