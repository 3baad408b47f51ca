namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
	/// <summary>
	/// Class for the XML parameter <c>Comment</c>.
	/// </summary>
	[System.Serializable]
	[System.Xml.Serialization.XmlRoot("Comment", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia",
									  IsNullable = false)]
	public class XmlCommentParam : XmlStringParam
	{
		#region XmlStringParam abstract overrides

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
			return "Comment";
		}

		#endregion
	}
}
