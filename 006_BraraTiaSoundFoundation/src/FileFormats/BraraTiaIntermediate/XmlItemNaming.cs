/*
 * Describes the XML shape of an ItemNaming element, which holds only a Parameters list of naming
 * settings. Through the XmlArrayItem mappings, XmlSerializer turns each child of Parameters into
 * the matching class, such as the name-prefix strings, the HasPrefix flag and the case and
 * invalid-character change settings. Generic Bool, Float, Int, String, Uint, Ulong, Xml and
 * ItemReference entries are accepted as well.
 */
using System.Collections.Generic;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
	[System.Serializable]
	[System.Xml.Serialization.XmlRoot("ItemNaming", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia",
									  IsNullable = false)]
	public class XmlItemNaming : IXmlParameterProvider
	{
		#region Properties

		/// <summary>
		/// Mapping is by exact type: an XmlCaseChangeParam is written as &lt;CaseChange&gt;, not
		/// &lt;String&gt;, although it derives from XmlStringParam. An item whose runtime type is
		/// not listed here cannot be serialized.
		/// </summary>
		[System.Xml.Serialization.XmlArray("Parameters"),
		System.Xml.Serialization.XmlArrayItem("StreamSoundNamePrefix", typeof(XmlStreamSoundNamePrefixParam)),
		System.Xml.Serialization.XmlArrayItem("ItemReference", typeof(XmlItemReferenceParam)),
		System.Xml.Serialization.XmlArrayItem("Xml", typeof(XmlXmlParam)),
		System.Xml.Serialization.XmlArrayItem("PlayerNamePrefix", typeof(XmlPlayerNamePrefixParam)),
		System.Xml.Serialization.XmlArrayItem("BankNamePrefix", typeof(XmlBankNamePrefixParam)),
		System.Xml.Serialization.XmlArrayItem("CaseChange", typeof(XmlCaseChangeParam)),
		System.Xml.Serialization.XmlArrayItem("GroupNamePrefix", typeof(XmlGroupNamePrefixParam)),
		System.Xml.Serialization.XmlArrayItem("HasPrefix", typeof(XmlHasPrefixParam)),
		System.Xml.Serialization.XmlArrayItem("InstrumentNamePrefix", typeof(XmlInstrumentNamePrefixParam)),
		System.Xml.Serialization.XmlArrayItem("InvalidCharChange", typeof(XmlInvalidCharChangeParam)),
		System.Xml.Serialization.XmlArrayItem("SequenceSoundNamePrefix", typeof(XmlSequenceSoundNamePrefixParam)),
		System.Xml.Serialization.XmlArrayItem("SequenceSoundSetNamePrefix", typeof(XmlSequenceSoundSetNamePrefixParam)),
		System.Xml.Serialization.XmlArrayItem("WaveArchiveNamePrefix", typeof(XmlWaveArchiveNamePrefixParam)),
		System.Xml.Serialization.XmlArrayItem("WaveSoundNamePrefix", typeof(XmlWaveSoundNamePrefixParam)),
		System.Xml.Serialization.XmlArrayItem("WaveSoundSetNamePrefix", typeof(XmlWaveSoundSetNamePrefixParam)),
		System.Xml.Serialization.XmlArrayItem("Bool", typeof(XmlBoolParam)),
		System.Xml.Serialization.XmlArrayItem("Float", typeof(XmlFloatParam)),
		System.Xml.Serialization.XmlArrayItem("Int", typeof(XmlIntParam)),
		System.Xml.Serialization.XmlArrayItem("String", typeof(XmlStringParam)),
		System.Xml.Serialization.XmlArrayItem("Uint", typeof(XmlUintParam)),
		System.Xml.Serialization.XmlArrayItem("Ulong", typeof(XmlUlongParam))]
		public List<XmlParameter> Parameters { get; set; }

		#endregion
	}
}
