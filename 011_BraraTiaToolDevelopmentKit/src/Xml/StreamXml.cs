/*
 * Holds an array of values and serializes it by hand as a Size attribute plus one space-separated
 * text node. Reading parses the text into a fresh array supplied by an allocator callback that
 * replaces Stream. Stream starts empty; an empty element leaves it unchanged and empty text resets
 * it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BraraTia.ToolDevelopmentKit.Conversion;

namespace BraraTia.ToolDevelopmentKit.Xml
{
    public class StreamXml<TValue> : IXmlSerializable
    {
        TValue[] _stream;

        public StreamXml()
        {
            this.Stream = new TValue[0];
        }

        public TValue[] Stream
        {
            get
            {
                return _stream;
            }
            set
            {
                _stream = value;
            }
        }

        #region IXmlSerializable メンバ

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            Func<int, IList<TValue>> dstAllocator = null;

            // Read before ReadStartElement moves the reader off the start tag.
            bool isEmptyElement = reader.IsEmptyElement;
            reader.ReadStartElement();

            if (isEmptyElement)
            {
                // An empty element has no end tag, so ReadEndElement must be skipped.
                return;
            }

            // Read the InnerText
            string innerText = reader.ReadString();
            if (!String.IsNullOrEmpty(innerText))
            {
                if (dstAllocator == null)
                    dstAllocator = (allocSize) => this.Stream = new TValue[allocSize];
                XmlSerializeUtility.SetCollectionByString(innerText, this.Stream, dstAllocator);
            }
            else
            {
                this.Stream = new TValue[0];
            }

            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            String content = String.Empty;

            // Content
            writer.WriteAttributeString("Size", Stream.Length.ToString());
            // E.g. {1.5, 2, 3} writes Size 3 and text 1.5 2 3; an empty array writes Size 0 only.
            if (Stream.Length > 0)
            {
                content = Stream[0].ToString();

                for (int i = 1; i < Stream.Length; ++i)
                {
                    content = content + " " + Stream[i].ToString();
                }
            }
            writer.WriteString(content);
        }

        #endregion
    }
}
