/*
 * Envelope parameter whose value is a list of attack, hold, decay, release and sustain child
 * parameters, held in the inherited XmlValue.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

using BraraTia.Supplement;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;



namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [Serializable]
    [XmlRoot("Envelope", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlEnvelopeParam : XmlParameter
    {
        /// <summary>
        /// Each element name maps to exactly one parameter class. The getter casts XmlValue with
        /// as, so it yields null when XmlValue holds anything other than a
        /// List&lt;XmlParameter&gt;.
        /// </summary>
        [XmlArray("Parameters")]
        [XmlArrayItem(typeof(XmlEnvelopeAttackParam), ElementName = "Attack")]
        [XmlArrayItem(typeof(XmlEnvelopeHoldParam), ElementName = "Hold")]
        [XmlArrayItem(typeof(XmlEnvelopeDecayParam), ElementName = "Decay")]
        [XmlArrayItem(typeof(XmlEnvelopeReleaseParam), ElementName = "Release")]
        [XmlArrayItem(typeof(XmlEnvelopeSustainParam), ElementName = "Sustain")]
        public List<XmlParameter> Parameters
        {
            get
            {
                return XmlValue as List<XmlParameter>;
            }

            set
            {
                XmlValue = value;
            }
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
            return "Envelope";
        }

        /// <summary>
        /// Accepts only a List&lt;XmlParameter&gt;; null also fails, because null is never of that
        /// type, so an envelope always holds a list object.
        /// </summary>
        protected override object ValidateXmlValue(object value)
        {
            Ensure.Argument.True(value is List<XmlParameter>);

            return value;
        }
    }
}
