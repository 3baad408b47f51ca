/*
 * Describes the XML shape of a ProjectSoundSet element: a Name attribute and a Parameters list.
 * Through the XmlArrayItem mappings, XmlSerializer reads each child as its mapped class, including
 * color index, comment, enabled flag, file path and the generic value types.
 */
using System.Collections.Generic;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
	[System.Serializable]
	[System.Xml.Serialization.XmlRoot("ProjectSoundSet", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia",
									  IsNullable = false)]
	public class XmlProjectSoundSet
	{
		#region Attributes

		/// <summary>
		/// Written as an attribute on the ProjectSoundSet element, not as a child element.
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("Name")]
		public string Name { get; set; }

		#endregion


		#region Properties

		/// <summary>
		/// The element name picks the type on read and the runtime type picks the name on write; an
		/// item of an unlisted type cannot be serialized.
		/// </summary>
		[System.Xml.Serialization.XmlArray("Parameters"),
		System.Xml.Serialization.XmlArrayItem("ColorIndex", typeof(XmlColorIndexParam)),
		System.Xml.Serialization.XmlArrayItem("Comment", typeof(XmlCommentParam)),
		System.Xml.Serialization.XmlArrayItem("Float", typeof(XmlFloatParam)),
		System.Xml.Serialization.XmlArrayItem("Int", typeof(XmlIntParam)),
		System.Xml.Serialization.XmlArrayItem("IsEnabled", typeof(XmlIsEnabledParam)),
		System.Xml.Serialization.XmlArrayItem("String", typeof(XmlStringParam)),
		System.Xml.Serialization.XmlArrayItem("Uint", typeof(XmlUintParam)),
		System.Xml.Serialization.XmlArrayItem("Ulong", typeof(XmlUlongParam)),
		System.Xml.Serialization.XmlArrayItem("Xml", typeof(XmlXmlParam)),
		System.Xml.Serialization.XmlArrayItem("ItemReference", typeof(XmlItemReferenceParam)),
		System.Xml.Serialization.XmlArrayItem("FilePath", typeof(XmlFilePathParam)),
		System.Xml.Serialization.XmlArrayItem("Bool", typeof(XmlBoolParam))]
		public List<XmlParameter> Parameters { get; set; }

		#endregion
	}
}
