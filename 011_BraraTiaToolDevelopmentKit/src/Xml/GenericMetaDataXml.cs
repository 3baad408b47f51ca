/*
 * Sealed editable metadata holding one generic value; Clone makes a new instance and fills it
 * through Set, which copies the key and the value.
 */
using BraraTia.ToolDevelopmentKit.Conversion;
using System.Xml.Serialization;
using BraraTia.ToolDevelopmentKit.Xml;

namespace BraraTia.ToolDevelopmentKit.Xml
{
    [XmlType("GenericMetaData")]
    [CoupledType(typeof(GenericMetaData))]
    public sealed class GenericMetaDataXml : EditMetaDataXml
    {
        GenericMetaDataValueXml _value;

        [GenerateXmlAttributeOverrides]
        public GenericMetaDataValueXml Value
        {
            get { return _value; }
            set
            {
                _value = value;
            }
        }

        public override object Clone()
        {
            var temp = new GenericMetaDataXml();
            temp.Set(this);
            return temp;
        }

        public override void Set(object source)
        {
            // A source of another type becomes null through the as-cast.
            this.Set(source as GenericMetaDataXml);
        }

        private void Set(GenericMetaDataXml source)
        {
            // Goes through the Key override, so subscribers see a change event when the key
            // differs.
            this.Key = source.Key;
            this.Value = source.Value;
        }
    }
}
