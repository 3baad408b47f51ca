/*
 * String parameter named WaveEncoding whose value starts as the Adpcm encoding.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlRootAttribute("WaveEncoding", Namespace="BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable=false)]
    public class XmlWaveEncodingParam : XmlStringParam
    {
        /// <summary>
        /// Every new instance, including those XmlSerializer creates before reading, starts with
        /// the text form of Adpcm.
        /// </summary>
        public XmlWaveEncodingParam()
            : base(Projects.WaveEncodingEx.ToText(Projects.WaveEncoding.Adpcm))
        {
        }
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public override bool NameSpecified { get { return false; } }

        /// <summary>
        /// Ignores its argument and returns WaveEncoding.
        /// </summary>
        protected override string ValidateName(string name)
        {
            return "WaveEncoding";
        }
    }
}
