/*
 * Note-off mode parameter typed on the XmlInstrumentNoteOffMode enum, with a fixed element name
 * and Release as its default.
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
    [XmlRoot("InstrumentNoteOffMode", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlInstrumentNoteOffModeParam : XmlSimpleParameter<XmlInstrumentNoteOffMode>
    {
        /// <summary>
        /// Release is the value until a parsed or assigned one replaces it.
        /// </summary>
        public XmlInstrumentNoteOffModeParam()
            : base(XmlInstrumentNoteOffMode.Release)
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
            return "InstrumentNoteOffMode";
        }

        /// <summary>
        /// ValueToString and Parse both delegate to XmlInstrumentNoteOffModeEx, so every text
        /// ToText produces must be accepted by Parse, or saved files will not load again.
        /// </summary>
        protected override string ValueToString(XmlInstrumentNoteOffMode value)
        {
            return XmlInstrumentNoteOffModeEx.ToText(value);
        }

        protected override XmlInstrumentNoteOffMode Parse(string text)
        {
            return XmlInstrumentNoteOffModeEx.Parse(text);
        }
    }
}
