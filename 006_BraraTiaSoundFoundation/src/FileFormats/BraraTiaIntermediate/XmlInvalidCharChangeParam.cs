/*
 * String parameter for the InvalidCharChange element in the ItemNaming list. A new instance holds
 * the text that InvalidCharChangeTypeEx.ToText gives for ReplaceToUnderscore, so an unset value
 * carries that choice.
 */
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
	[System.Serializable]
	[System.Xml.Serialization.XmlRoot("InvalidCharChange", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia",
									  IsNullable = false)]
	public class XmlInvalidCharChangeParam : XmlStringParam
	{
		#region XmlStringParam abstract overrides

		/// <summary>
		/// Initializes a instance of the <see cref="XmlInvalidCharChangeParam"/> class.
		/// </summary>
		public XmlInvalidCharChangeParam()
			: base(InvalidCharChangeTypeEx.ToText(InvalidCharChangeType.ReplaceToUnderscore)) { }

		[System.Xml.Serialization.XmlIgnore]
		public override bool NameSpecified { get { return false; } }

		/// <summary>
		/// Returns the fixed element name and discards the argument.
		/// </summary>
		protected override string ValidateName(string name)
		{
			return "InvalidCharChange";
		}

		#endregion
	}
}
