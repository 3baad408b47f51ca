/*
 * Pairs the string-backed content with a parsed XmlDocument. FromXml and FromDom build each form
 * from the other so the two start in step, but the Xml setter does not touch the document, so
 * later edits to one side are not reflected in the other. Export writes the document, not the
 * string, and throws until a document is set.
 */
using System;
using System.Xml;

namespace BraraTia.ToolDevelopmentKit.Xml.Complex
{
	public class XmlDomContent : XmlContent
	{
		private XmlDocument m_XmlDocument;

		public XmlDomContent()
		{
		}

		public XmlDomContent(XmlDomContent source)
		{
			Ensure.Argument.NotNull(source);

			// The XmlDomContent overload copies both the string and the document reference, so a
			// clone shares the same XmlDocument instance.
			Set(source);
		}

		public XmlDocument XmlDocument
		{
			get { return m_XmlDocument; }
			set
			{
				Ensure.Argument.NotNull(value);
				m_XmlDocument = value;
			}
		}

		public static IXmlContent FromXml(string xmlString)
		{
			Ensure.Argument.StringNotEmpty(xmlString);

			var xmlContent = new XmlDomContent();
			
			// The string is stored before parsing, so malformed input makes LoadXml throw and the
			// half-built object is never returned.
			xmlContent.Xml = xmlString;
			xmlContent.XmlDocument = new XmlDocument();
			xmlContent.XmlDocument.LoadXml(xmlString);

			return xmlContent;
		}

		public static IXmlContent FromDom(XmlDocument xmlDocument)
		{
			Ensure.Argument.NotNull(xmlDocument);

			var xmlContent = new XmlDomContent();

			xmlContent.XmlDocument = xmlDocument;
			xmlContent.Xml = xmlContent.XmlDocument.InnerXml;

			return xmlContent;
		}

		public void Set(XmlDomContent source)
		{
			Ensure.Argument.NotNull(source);

			base.Set(source);

			this.XmlDocument = source.XmlDocument;
		}

		public override object Clone()
		{
			return new XmlDomContent(this);
		}

		public override bool Equals(object other)
		{
			return CheckClassEqualityUtil<XmlDomContent>.Equals(this, other, this.Equals);
		}

		public override int GetHashCode()
		{
			int hashcode = base.GetHashCode();

			if (this.XmlDocument != null)
			{
				// Only the document's presence is hashed, matching Equals, which compares
				// documents only for presence.
				hashcode ^= true.GetHashCode();
			}

			return hashcode;
		}

		public override void Export(XmlWriter writer)
		{
			Ensure.Argument.NotNull(writer);
			Ensure.Operation.ObjectNotNull(this.XmlDocument);
			this.XmlDocument.WriteTo(writer);
		}

		protected bool Equals(XmlDomContent other)
		{
			if (base.Equals(other) == false) { return false; }

			Ensure.Argument.NotNull(other);

			// Document contents are never compared; only a missing document on the other side is
			// checked against this one.
			if (other.XmlDocument == null) { return this.XmlDocument == null; }

			return true;
		}
	}
}
