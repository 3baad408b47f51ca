/*
 * Root of a sound project file: XmlCommonFileRoot wraps a body whose single SoundProject element
 * holds the project. A static Validate checks a reader's content for a platform through the shared
 * base logic.
 */
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
	[System.Serializable]
	[System.Xml.Serialization.XmlRoot("SoundProject", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", 
	                                          IsNullable = false)]
	public sealed class XmlSoundProjectFile : XmlCommonFileRoot<XmlSoundProjectFileBody>
	{
		#region Constants

		private const string ElementName = "SoundProject";

		#endregion


		#region Static methods

		public static void Validate(System.Xml.XmlReader reader, string platform)
		{
			BraraTia.ToolDevelopmentKit.Ensure.Argument.NotNull(reader);
			// Both arguments are checked here, before any base validation runs.
			BraraTia.ToolDevelopmentKit.Ensure.Argument.NotNull(platform);

			// ElementName is passed in two argument positions; the validation itself happens in
			// XmlCommonFileRoot.
			XmlCommonFileRoot<XmlSoundProjectFileBody>.Validate(reader, ElementName, platform, ElementName);
		}

		#endregion
	}

	[System.Serializable]
	public sealed class XmlSoundProjectFileBody
	{
		/// <summary>
		/// The body's only member, serialized as a SoundProject child element.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute("SoundProject")]
		public XmlSoundProject SoundProject { get; set; }
	}
}
