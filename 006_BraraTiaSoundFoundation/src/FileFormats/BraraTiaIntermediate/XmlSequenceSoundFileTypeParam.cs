/*
 * String parameter for the SequenceSoundFileType element. A new instance holds the text that
 * SequenceSoundFileTypeEx.ToText gives for SequenceSoundFileType.Text, so the stored value is a
 * string while the default comes from the enum.
 */
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
	[System.Serializable]
	[System.Xml.Serialization.XmlRoot("SequenceSoundFileType", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia",
									  IsNullable = false)]
	public class XmlSequenceSoundFileTypeParam : XmlStringParam
	{
		#region XmlStringParam abstract overrides

		/// <summary>
		/// Initializes a instance of the <see cref="XmlSequenceSoundFileTypeParam"/> class.
		/// </summary>
		public XmlSequenceSoundFileTypeParam()
			: base(SequenceSoundFileTypeEx.ToText(SequenceSoundFileType.Text)) { }

		[System.Xml.Serialization.XmlIgnore]
		public override bool NameSpecified { get { return false; } }

		/// <summary>
		/// Discards the argument and returns the fixed element name.
		/// </summary>
		protected override string ValidateName(string name)
		{
			return "SequenceSoundFileType";
		}

		#endregion
	}
}
