/*
 * Describes the XML shape of a Convert element: a Parameters list of typed parameter elements,
 * then two lists of command strings to run before and after conversion. The class has no logic of
 * its own. XmlSerializer reads and writes it through the attributes, in declaration order, and the
 * class implements IXmlParameterProvider.
 */
using System.Collections.Generic;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
	[System.Serializable]
	[System.Xml.Serialization.XmlRoot("Convert", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia",
									  IsNullable = false)]
	public class XmlConvert : IXmlParameterProvider
	{
		#region Properties

		/// <summary>
		/// Each element name maps to one exact type, so a &lt;SmfTimebase&gt; child becomes
		/// XmlSmfTimebaseParam and a &lt;String&gt; child plain XmlStringParam; on write, the
		/// item's runtime type picks the name. An instance of a type not listed here cannot be
		/// serialized, so a new parameter class must be added.
		/// </summary>
		[System.Xml.Serialization.XmlArray("Parameters"),
		System.Xml.Serialization.XmlArrayItem("ExcludeStringTable", typeof(XmlExcludeStringTableParam)),
		System.Xml.Serialization.XmlArrayItem("String", typeof(XmlStringParam)),
		System.Xml.Serialization.XmlArrayItem("IntermediateOutputDirectoryPath", typeof(XmlIntermediateOutputDirectoryPathParam)),
		System.Xml.Serialization.XmlArrayItem("Uint", typeof(XmlUintParam)),
		System.Xml.Serialization.XmlArrayItem("Ulong", typeof(XmlUlongParam)),
		System.Xml.Serialization.XmlArrayItem("Xml", typeof(XmlXmlParam)),
		System.Xml.Serialization.XmlArrayItem("ItemReference", typeof(XmlItemReferenceParam)),
		System.Xml.Serialization.XmlArrayItem("DoWarnUnreferencedItems", typeof(XmlDoWarnUnreferenedItemsParam)),
		System.Xml.Serialization.XmlArrayItem("Float", typeof(XmlFloatParam)),
		System.Xml.Serialization.XmlArrayItem("Int", typeof(XmlIntParam)),
		System.Xml.Serialization.XmlArrayItem("KeepIntermediateTextSequence", typeof(XmlKeepIntermediateTextSequenceParam)),
		System.Xml.Serialization.XmlArrayItem("IsPostConvertCommandsEnabled", typeof(XmlIsPostConvertCommandsEnabledParam)),
		System.Xml.Serialization.XmlArrayItem("IsPreConvertCommandsEnabled", typeof(XmlIsPreConvertCommandsEnabledParam)),
		System.Xml.Serialization.XmlArrayItem("OutputDirectoryPath", typeof(XmlOutputDirectoryPathParam)),
		System.Xml.Serialization.XmlArrayItem("OutputLabel", typeof(XmlOutputLabelParam)),
		System.Xml.Serialization.XmlArrayItem("ExternalFileDirectoryPath", typeof(XmlExternalFileDirectoryPathParam)),
		System.Xml.Serialization.XmlArrayItem("Bool", typeof(XmlBoolParam)),
		System.Xml.Serialization.XmlArrayItem("SmfTimebase", typeof(XmlSmfTimebaseParam))]
		public List<XmlParameter> Parameters { get; set; }

		/// <summary>
		/// Each entry is written as a &lt;Command&gt; element inside &lt;PreConvertCommands&gt;. No
		/// constructor sets this list, so a new instance holds null.
		/// </summary>
		[System.Xml.Serialization.XmlArray("PreConvertCommands"),
		System.Xml.Serialization.XmlArrayItem("Command", typeof(string))]
		public List<string> PreConvertCommands { get; set; }

		/// <summary>
		/// Same layout as PreConvertCommands, and also null until assigned.
		/// </summary>
		[System.Xml.Serialization.XmlArray("PostConvertCommands"),
		System.Xml.Serialization.XmlArrayItem("Command", typeof(string))]
		public List<string> PostConvertCommands { get; set; }

		#endregion
	}
}
