/*
 * Reference parameters that name their target through the Target attribute, plus a sound set bank
 * reference variant with a fixed name.
 */
using System;
using System.Xml.Serialization;

using BraraTia.Supplement;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;



namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [Serializable]
    [XmlRoot("ItemReference", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlItemReferenceParam : XmlParameter
    {
        [XmlAttribute("Target")]
        public string Target { get; set; }



        /// <summary>
        /// Returns null for any value, so a reference carries no value of its own and is expressed
        /// only by Target.
        /// </summary>
        protected override object ValidateXmlValue(object value)
        {
            return null;
        }
    }



    [Serializable]
    [XmlRoot("SoundSetBankReference", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlSoundSetBankReferenceParam : XmlItemReferenceParam
    {
        /// <summary>
        /// Hides Name from the output, and ValidateName pins the name to SoundSetBankReference.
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
            return "SoundSetBankReference";
        }
    }
}
