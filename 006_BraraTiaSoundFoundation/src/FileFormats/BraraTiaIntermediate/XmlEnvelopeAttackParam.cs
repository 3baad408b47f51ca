/*
 * Integer envelope attack parameter; inside an envelope's parameter list it is written as an
 * Attack element.
 */
using System;
using System.Xml.Serialization;

using BraraTia.Supplement;
using BraraTia.SoundFoundation.Archiving;
using BraraTia.ToolDevelopmentKit;



namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [Serializable]
    [XmlRoot("EnvelopeAttack", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlEnvelopeAttackParam : XmlIntParam
    {
        /// <summary>
        /// False omits the Name member when serializing, and ValidateName replaces any requested
        /// name with EnvelopeAttack.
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
            return "EnvelopeAttack";
        }
    }
}
