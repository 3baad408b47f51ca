/*
 * Maps a list's output setting: a Name, an IsOutput flag that defaults to true and is written only
 * when false, and a ListColumnOutputs wrapper holding one XmlListColumnOutput per column.
 */
using System.Collections.Generic;

using BraraTia.ToolDevelopmentKit.Conversion;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
	[System.Serializable]
	public class XmlListOutput
	{
		#region XmlAttributes

		[System.Xml.Serialization.XmlAttribute("Name")]
		public string Name { get; set; }

		[System.Xml.Serialization.XmlAttribute("IsOutput")]
		public bool IsOutput { get; set; }

		/// <summary>
		/// Returns true only when IsOutput is false, so the default value is never written.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public virtual bool IsOutputSpecified { get { return !IsOutput; } }

		#endregion


		#region XmlElements

		[System.Xml.Serialization.XmlArray("ListColumnOutputs"),
		System.Xml.Serialization.XmlArrayItem("ListColumnOutput", typeof(XmlListColumnOutput)),
		Overwrite(OverwriteAttribute.KindType.Overwrite)]
		public List<XmlListColumnOutput> ColumnOutputs { get; set; }

		#endregion


		public XmlListOutput()
		{
			IsOutput = true;
			// Starts as an empty list rather than null, so callers can add columns straight away.
			ColumnOutputs = new List<XmlListColumnOutput>();
		}
	}
}
