/*
 * Holds a raw XML string that raises a change notification when set through the Xml property, and
 * writes it verbatim to an XmlWriter. Copying, cloning and equality all use the IXmlContent view,
 * so two instances are equal exactly when their strings match.
 */
using System;
using System.Xml;

using BraraTia.ToolDevelopmentKit.ComponentModel;

namespace BraraTia.ToolDevelopmentKit.Xml.Complex
{
	public class XmlContent : ObservableObject, IXmlContent
	{
		private string m_Xml = string.Empty;

		public XmlContent()
		{
		}

		public XmlContent(IXmlContent source)
		{
			// Overload resolution picks the protected IXmlContent overload, which writes the field
			// directly, so no change notification is raised during construction.
			Set(source);
		}

		public virtual string Xml
		{
			get { return m_Xml; }
			set
			{
				Ensure.Argument.StringNotEmpty(value);
				m_Xml = value;
				OnPropertyChanged("Xml");
			}
		}

		public virtual object Clone()
		{
			return new XmlContent(this);
		}

		public virtual void Set(object source)
		{
			Set(source as IXmlContent);
		}

		public virtual void Export(XmlWriter writer)
		{
			Ensure.Argument.NotNull(writer);

			writer.WriteRaw(this.Xml);
		}

		public override string ToString()
		{
			return this.Xml;
		}

		public override bool Equals(object other)
		{
			return CheckClassEqualityUtil<IXmlContent>.Equals(this, other, this.Equals);
		}

		public override int GetHashCode()
		{
			return this.Xml.GetHashCode();
		}

		protected void Set(IXmlContent source)
		{
			Ensure.Argument.NotNull(source);

			m_Xml = source.Xml;
		}

		protected bool Equals(IXmlContent other)
		{
			Ensure.Argument.NotNull(other);

			return other.Xml == this.Xml;
		}
	}
}
