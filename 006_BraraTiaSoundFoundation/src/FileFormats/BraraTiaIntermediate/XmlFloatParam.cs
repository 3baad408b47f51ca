namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
	[System.Serializable]
	[System.Xml.Serialization.XmlRoot("Float", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia",
									  IsNullable = false)]
	public class XmlFloatParam : XmlSimpleParameter<float>
	{
		#region XmlSimpleParameter protected overrides

		/// <summary>
		/// Initializes a instance of the <see cref="XmlFloatParam"/> class.
		/// </summary>
		public XmlFloatParam()
			: base(default(float)) { }

		/// <summary>
		/// Uses the invariant culture, as Parse does, so 0.5 is always written as "0.5".
		/// </summary>
		protected override string ValueToString(float value)
		{
			return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Throws on null or non-numeric text.
		/// </summary>
		protected override float Parse(string text)
		{
			return float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
		}

		#endregion
	}
}
