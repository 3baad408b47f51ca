/*
 * Integer envelope sustain parameter, written as a Sustain element inside an envelope's parameter
 * list.
 */
using System;
using System.Xml.Serialization;

using BraraTia.Supplement;
using BraraTia.SoundFoundation.Archiving;
using BraraTia.ToolDevelopmentKit;



namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [Serializable]
    [XmlRoot("EnvelopeSustain", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlEnvelopeSustainParam : XmlIntParam
    {
        /// <summary>
        /// False omits Name during serialization, and ValidateName pins the name to
        /// EnvelopeSustain.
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
            return "EnvelopeSustain";
        }
    }
}
