/*
 * String parameter with the fixed name PanCurve, defaulting to the Sqrt curve.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlRootAttribute("PanCurve", Namespace="BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable=false)]
    public class XmlPanCurveParam : XmlStringParam
    {
        /// <summary>
        /// XmlSerializer builds instances through this constructor, so a fresh instance holds the
        /// text form of Sqrt.
        /// </summary>
        public XmlPanCurveParam()
            : base(Projects.PanCurveEx.ToText(Projects.PanCurve.Sqrt))
        {
        }
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public override bool NameSpecified { get { return false; } }

        /// <summary>
        /// The argument is ignored, and the name is always PanCurve.
        /// </summary>
        protected override string ValidateName(string name)
        {
            return "PanCurve";
        }
    }
}
