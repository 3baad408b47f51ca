/*
 * String parameter for the WaveArchiveNamePrefix element used in XmlItemNaming's Parameters list,
 * with its name fixed in code.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
	[System.Serializable]
	[System.Xml.Serialization.XmlRoot("WaveArchiveNamePrefix", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia",
									  IsNullable = false)]
	public class XmlWaveArchiveNamePrefixParam : XmlStringParam
	{
		#region XmlStringParam abstract overrides

		[System.Xml.Serialization.XmlIgnore]
		public override bool NameSpecified { get { return false; } }

		/// <summary>
		/// Ignores the incoming name and returns the XmlRoot element name.
		/// </summary>
		protected override string ValidateName(string name)
		{
			return "WaveArchiveNamePrefix";
		}

		#endregion
	}
}
