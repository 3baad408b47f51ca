/*
 * Editable list of string tags whose Size attribute always reports the list count, with copying
 * from another tag list.
 */
using System.Collections.Generic;
using BraraTia.ToolDevelopmentKit.Conversion;
using BraraTia.ToolDevelopmentKit.Collections;
using System.Xml.Serialization;

namespace BraraTia.ToolDevelopmentKit.Xml
{
    public abstract class EditTagMetaDataXml : EditMetaDataXml
    {
        List<string> _values;

        public EditTagMetaDataXml()
        {
            this.Values = new List<string>();
        }

        [XmlAttribute]
        public int Size
        {
            get { return this.Values.Count; }
            // Ignored on read; writing three tags yields Size 3 whatever the XML said.
            set { }
        }

        [Overwrite(OverwriteAttribute.KindType.ListSet)]
        public List<string> Values
        {
            get { return _values; }
            set
            {
                _values = value;
            }
        }


        public override void Set(object source)
        {
            // Any other type turns into null here and is then rejected by the NotNull check.
            this.Set(source as EditTagMetaDataXml);
        }

        protected void Set(EditTagMetaDataXml source)
        {
            Ensure.Argument.NotNull(source);
            ListUtility.Copy(source.Values, this.Values);
        }
    }
}
