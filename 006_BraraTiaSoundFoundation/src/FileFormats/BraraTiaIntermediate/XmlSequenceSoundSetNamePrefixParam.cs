namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
	/// <summary>
	/// Class for the XML parameter <c>SequenceSoundSetNamePrefix</c>.
	/// </summary>
	[System.Serializable]
	[System.Xml.Serialization.XmlRoot("SequenceSoundSetNamePrefix", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia",
									  IsNullable = false)]
	public class XmlSequenceSoundSetNamePrefixParam : XmlStringParam
	{
		#region XmlStringParam abstract overrides

		/// <summary>
		/// Gets a value indicating whether or not the name of this parameter should be serialized.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override bool NameSpecified { get { return false; } }

		/// <summary>
		/// Ignores the argument, including null, and returns the XmlRoot element name, so the two
		/// strings must be changed together.
		/// </summary>
		protected override string ValidateName(string name)
		{
			return "SequenceSoundSetNamePrefix";
		}

		#endregion
	}
}
