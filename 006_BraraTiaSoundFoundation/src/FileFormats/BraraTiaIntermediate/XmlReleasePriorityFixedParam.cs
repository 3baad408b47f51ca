/*
 * Boolean parameter always named ReleasePriorityFixed, mapped in a SequenceSound's parameter list.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlRootAttribute("ReleasePriorityFixed", Namespace="BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable=false)]
    public class XmlReleasePriorityFixedParam : XmlBoolParam
    {
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public override bool NameSpecified { get { return false; } }

        /// <summary>
        /// Ignores the incoming name, so the stored name is always ReleasePriorityFixed.
        /// </summary>
        protected override string ValidateName(string name)
        {
            return "ReleasePriorityFixed";
        }
    }
}
