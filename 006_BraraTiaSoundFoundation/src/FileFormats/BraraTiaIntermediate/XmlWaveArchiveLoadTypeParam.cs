/*
 * String parameter named WaveArchiveLoadType whose value starts as the Whole load type.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlRootAttribute("WaveArchiveLoadType", Namespace="BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable=false)]
    public class XmlWaveArchiveLoadTypeParam : XmlStringParam
    {
        /// <summary>
        /// Every new instance, including those XmlSerializer creates before reading, starts with
        /// the text form of Whole.
        /// </summary>
        public XmlWaveArchiveLoadTypeParam()
            : base(Projects.WaveArchiveLoadTypeEx.ToText(Projects.WaveArchiveLoadType.Whole))
        {
        }
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public override bool NameSpecified { get { return false; } }

        /// <summary>
        /// Ignores its argument and returns WaveArchiveLoadType.
        /// </summary>
        protected override string ValidateName(string name)
        {
            return "WaveArchiveLoadType";
        }
    }
}
