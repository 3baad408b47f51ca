/*
 * String parameter for the GroupNamePrefix element used in XmlItemNaming's Parameters list, with
 * its name fixed and left out of the XML.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
	[System.Serializable]
	[System.Xml.Serialization.XmlRoot("GroupNamePrefix", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia",
									  IsNullable = false)]
	public class XmlGroupNamePrefixParam : XmlStringParam
	{
		#region XmlStringParam abstract overrides

		[System.Xml.Serialization.XmlIgnore]
		public override bool NameSpecified { get { return false; } }

		/// <summary>
		/// Discards the argument and returns the fixed element name.
		/// </summary>
		protected override string ValidateName(string name)
		{
			return "GroupNamePrefix";
		}

		#endregion
	}
}
