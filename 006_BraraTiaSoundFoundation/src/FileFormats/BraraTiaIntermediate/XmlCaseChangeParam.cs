using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
	/// <summary>
	/// Class for the XML parameter <c>CaseChange</c>.
	/// </summary>
	[System.Serializable]
	[System.Xml.Serialization.XmlRoot("CaseChange", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia",
									  IsNullable = false)]
	public class XmlCaseChangeParam : XmlStringParam
	{
		#region XmlStringParam abstract overrides

		/// <summary>
		/// Initializes a instance of the <see cref="XmlCaseChangeParam"/> class.
		/// </summary>
		public XmlCaseChangeParam()
			: base(CaseChangeTypeEx.ToText(CaseChangeType.ToUpper)) { }

		/// <summary>
		/// The name is never written; the CaseChange element already identifies the parameter.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override bool NameSpecified { get { return false; } }

		/// <summary>
		/// Ignores the argument, even null; keep the returned text equal to the XmlRoot name.
		/// </summary>
		protected override string ValidateName(string name)
		{
			return "CaseChange";
		}

		#endregion
	}
}
