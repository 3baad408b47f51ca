/*
 * The same fixed-name boolean parameter as the post-convert flag, differing only in the element
 * name it uses.
 */
using System;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [Serializable]
    [System.Xml.Serialization.XmlRootAttribute( "IsPreConvertCommandsEnabled", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false )]
    public class XmlIsPreConvertCommandsEnabledParam : XmlBoolParam
    {
        /// <summary>
        /// Always false, so the Name attribute is not written, and XmlIgnore keeps this flag itself
        /// out of the XML.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public override bool NameSpecified
        {
            get { return false; }
        }

        protected override string ValidateName( string name )
        {
            return "IsPreConvertCommandsEnabled";
        }
    }
}
