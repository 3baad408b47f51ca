namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
	/// <summary>
	/// Class for the XML parameter <c>Enable3DFilter</c>.
	/// </summary>
	[System.Serializable]
	[System.Xml.Serialization.XmlRoot("Enable3DFilter", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia",
									  IsNullable = false)]
	public class XmlEnable3DFilterParam : XmlBoolParam
	{
		#region XmlBoolParam abstract overrides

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
			return "Enable3DFilter";
		}

		#endregion
	}
}
