/*
 * Boolean parameter serialized under the fixed name KeepIntermediateTextSequence.
 */
using System;
using System.Xml.Serialization;

using BraraTia.Supplement;
using BraraTia.SoundFoundation.Archiving;
using BraraTia.ToolDevelopmentKit;



namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [Serializable]
    [XmlRoot("KeepIntermediateTextSequence", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlKeepIntermediateTextSequenceParam : XmlBoolParam
    {
        /// <summary>
        /// Returning false keeps Name out of the XML, and ValidateName ignores its argument and
        /// returns the constant.
        /// </summary>
        [XmlIgnore]
        public override bool NameSpecified
        {
            get
            {
                return false;
            }
        }



        protected override string ValidateName(string name)
        {
            return "KeepIntermediateTextSequence";
        }
    }
}
