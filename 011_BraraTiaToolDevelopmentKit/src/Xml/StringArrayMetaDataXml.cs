/*
 * Keyed list of strings for XML with a fixed StringSet kind attribute and an encoding setting that
 * serializes as an ordinary element.
 */
using System.Collections.Generic;
using BraraTia.ToolDevelopmentKit.Conversion;
using System.Xml.Serialization;
using System.Xml;

namespace BraraTia.ToolDevelopmentKit.Xml
{
    [CoupledType(typeof(StringArrayMetaData))]
    public class StringArrayMetaDataXml : ArrayMetaDataXml
    {
        StringMetaDataEncoding _binarizeEncoding;
        List<string> _values;

        /// <summary>
        /// Values begins empty, never null, on a new instance.
        /// </summary>
        public StringArrayMetaDataXml()
        {
            Values = new List<string>();
        }

        [XmlAttribute]
        public MetaDataKind DataKind
        {
            get { return MetaDataKind.StringSet; }
            // Discards input so the kind stays StringSet after reading.
            set { }
        }

        public StringMetaDataEncoding BinarizeEncoding
        {
            get { return _binarizeEncoding; }
            set
            {
                _binarizeEncoding = value;
            }
        }

        /// <summary>
        /// Each string becomes its own StringSet item inside the Values element.
        /// </summary>
        [XmlArrayItem("StringSet")]
        [Overwrite(OverwriteAttribute.KindType.ListSet)]
        public List<string> Values 
        {
            get { return _values; } 
            set
            {
                _values = value;
            }
        }
    }
}
