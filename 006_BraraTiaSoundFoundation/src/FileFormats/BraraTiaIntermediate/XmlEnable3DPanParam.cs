namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
	/// <summary>
	/// Class for the XML parameter <c>Enable3DPan</c>.
	/// </summary>
	[System.Serializable]
	[System.Xml.Serialization.XmlRoot("Enable3DPan", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia",
									  IsNullable = false)]
	public class XmlEnable3DPanParam : XmlBoolParam
	{
		#region XmlBoolParam abstract overrides

		/// <summary>
		/// Gets a value indicating whether or not the name of this parameter should be serialized.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override bool NameSpecified { get { return false; } }

		/// <summary>
		/// Ignores the argument, including null, and returns the XmlRoot element name; change both
		/// strings together.
		/// </summary>
		protected override string ValidateName(string name)
		{
			return "Enable3DPan";
		}

		#endregion
	}
}
