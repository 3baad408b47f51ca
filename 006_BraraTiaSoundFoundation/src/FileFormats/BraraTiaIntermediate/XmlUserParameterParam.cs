/*
 * Ulong-based parameter with the fixed name UserParameter, mapped in a SequenceSound's list.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlRootAttribute("UserParameter", Namespace="BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable=false)]
    public class XmlUserParameterParam : XmlUlongParam
    {
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public override bool NameSpecified { get { return false; } }

        /// <summary>
        /// The argument is ignored, so every instance is named UserParameter.
        /// </summary>
        protected override string ValidateName(string name)
        {
            return "UserParameter";
        }
    }
}
