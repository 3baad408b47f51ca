/*
 * Describes the XML shape of a SoundArchivePlayer element, which holds only a Parameters list and
 * implements IXmlParameterProvider. The list carries the player's count parameters, one each for
 * wave sounds, sequence sounds, sequence tracks, stream sounds and stream channels, alongside
 * generic typed values. XmlSerializer picks the class for each child by its element name.
 */
using System.Collections.Generic;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
	[System.Serializable]
	[System.Xml.Serialization.XmlRoot("SoundArchivePlayer", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia",
									  IsNullable = false)]
	public class XmlSoundArchivePlayer : IXmlParameterProvider
	{
		#region Properties

		/// <summary>
		/// On write, each item's exact runtime type chooses its element name, so an
		/// XmlSoundArchivePlayerStreamChannelCountParam appears as
		/// &lt;SoundArchivePlayerStreamChannelCount&gt; rather than &lt;Int&gt;. A parameter class
		/// missing from this list cannot be written.
		/// </summary>
		[System.Xml.Serialization.XmlArray("Parameters"),
		System.Xml.Serialization.XmlArrayItem("SoundArchivePlayerWaveSoundCount", typeof(XmlSoundArchivePlayerWaveSoundCountParam)),
		System.Xml.Serialization.XmlArrayItem("String", typeof(XmlStringParam)),
		System.Xml.Serialization.XmlArrayItem("ItemReference", typeof(XmlItemReferenceParam)),
		System.Xml.Serialization.XmlArrayItem("SoundArchivePlayerStreamChannelCount", typeof(XmlSoundArchivePlayerStreamChannelCountParam)),
		System.Xml.Serialization.XmlArrayItem("SoundArchivePlayerSequenceSoundCount", typeof(XmlSoundArchivePlayerSequenceSoundCountParam)),
		System.Xml.Serialization.XmlArrayItem("SoundArchivePlayerSequenceTrackCount", typeof(XmlSoundArchivePlayerSequenceTrackCountParam)),
		System.Xml.Serialization.XmlArrayItem("SoundArchivePlayerStreamSoundCount", typeof(XmlSoundArchivePlayerStreamSoundCountParam)),
		System.Xml.Serialization.XmlArrayItem("Float", typeof(XmlFloatParam)),
		System.Xml.Serialization.XmlArrayItem("Int", typeof(XmlIntParam)),
		System.Xml.Serialization.XmlArrayItem("Uint", typeof(XmlUintParam)),
		System.Xml.Serialization.XmlArrayItem("Ulong", typeof(XmlUlongParam)),
		System.Xml.Serialization.XmlArrayItem("Xml", typeof(XmlXmlParam)),
		System.Xml.Serialization.XmlArrayItem("Bool", typeof(XmlBoolParam))]
		public List<XmlParameter> Parameters { get; set; }

		#endregion
	}
}
