using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
	/// <summary>
	/// Class for the XML parameter <c>GroupOutputType</c>.
	/// </summary>
	[System.Serializable]
	[System.Xml.Serialization.XmlRoot("GroupOutputType", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia",
									  IsNullable = false)]
	public class XmlGroupOutputTypeParam : XmlStringParam
	{
		#region XmlStringParam abstract overrides

		/// <summary>
		/// Initializes a instance of the <see cref="XmlGroupOutputTypeParam"/> class.
		/// </summary>
		public XmlGroupOutputTypeParam()
			: base(GroupOutputTypeEx.ToText(GroupOutputType.Embedding)) { }

		/// <summary>
		/// The name is never written; the GroupOutputType element identifies the parameter, and a
		/// new instance holds the Embedding text.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override bool NameSpecified { get { return false; } }

		/// <summary>
		/// Ignores the argument, including null; keep the returned text equal to the XmlRoot name.
		/// </summary>
		protected override string ValidateName(string name)
		{
			return "GroupOutputType";
		}

		#endregion
	}
}
