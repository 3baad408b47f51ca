/*
 * String parameter that always takes the name DecayCurve3D and is accepted in the Sound3D
 * parameter list.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlRootAttribute("DecayCurve3D", Namespace="BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable=false)]
    public class XmlDecayCurve3DParam : XmlStringParam
    {
        /// <summary>
        /// Every new instance, including those XmlSerializer creates, starts with the text form of
        /// the Log curve.
        /// </summary>
        public XmlDecayCurve3DParam()
            : base(Projects.DecayCurve3DEx.ToText(Projects.DecayCurve3D.Log))
        {
        }
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public override bool NameSpecified { get { return false; } }

        /// <summary>
        /// The argument is ignored, so every instance is named DecayCurve3D.
        /// </summary>
        protected override string ValidateName(string name)
        {
            return "DecayCurve3D";
        }
    }
}
