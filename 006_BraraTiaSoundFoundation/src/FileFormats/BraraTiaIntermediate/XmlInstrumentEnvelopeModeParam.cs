/*
 * Envelope mode parameter stored as a string under the fixed name InstrumentEnvelopeMode.
 */
using System;
using System.Xml.Serialization;

using BraraTia.Supplement;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;
using BraraTia.SoundFoundation.Archiving;



namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [Serializable]
    [XmlRoot("InstrumentEnvelopeMode", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlInstrumentEnvelopeModeParam : XmlStringParam
    {
        /// <summary>
        /// The default value is the text form of InstrumentEnvelopeMode.Instrument. The value is
        /// therefore kept as text rather than as the enum, and other modes are set as their text
        /// too.
        /// </summary>
        public XmlInstrumentEnvelopeModeParam()
            : base(InstrumentEnvelopeModeEx.ToText(InstrumentEnvelopeMode.Instrument))
        {
        }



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
            return "InstrumentEnvelopeMode";
        }
    }
}
