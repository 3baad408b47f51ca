/*
 * String parameter with the fixed name PanMode, defaulting to the Dual mode.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlRootAttribute("PanMode", Namespace="BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable=false)]
    public class XmlPanModeParam : XmlStringParam
    {
        /// <summary>
        /// XmlSerializer builds instances through this constructor, so a fresh instance holds the
        /// text form of Dual.
        /// </summary>
        public XmlPanModeParam()
            : base(Projects.PanModeEx.ToText(Projects.PanMode.Dual))
        {
        }
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public override bool NameSpecified { get { return false; } }

        /// <summary>
        /// The argument is ignored, and the name is always PanMode.
        /// </summary>
        protected override string ValidateName(string name)
        {
            return "PanMode";
        }
    }
}
