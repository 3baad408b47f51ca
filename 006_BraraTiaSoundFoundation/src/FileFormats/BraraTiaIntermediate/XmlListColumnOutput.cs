/*
 * Maps a ListColumnOutput element with Name and IsOutput attributes; IsOutput defaults to true and
 * is written only when false.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
	[System.Serializable]
	public class XmlListColumnOutput
	{
		#region XmlAttributes

		[System.Xml.Serialization.XmlAttribute("Name")]
		public string Name { get; set; }

		[System.Xml.Serialization.XmlAttribute("IsOutput")]
		public bool IsOutput { get; set; }

		/// <summary>
		/// For example, true leaves the attribute out and false writes IsOutput="false"; on read, a
		/// missing attribute keeps the constructor's true.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public virtual bool IsOutputSpecified { get { return !IsOutput; } }

		#endregion


		public XmlListColumnOutput()
		{
			IsOutput = true;
		}
	}
}
