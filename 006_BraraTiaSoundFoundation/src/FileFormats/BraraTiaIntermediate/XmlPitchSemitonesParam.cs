/*
 * Integer pitch offset in semitones, fixed to the name PitchSemitones and used by instruments and
 * velocity regions.
 */
using System;
using System.Xml.Serialization;

using BraraTia.Supplement;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;



namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [Serializable]
    [XmlRoot("PitchSemitones", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlPitchSemitonesParam : XmlIntParam
    {
        /// <summary>
        /// False omits Name, and ValidateName ignores its argument and yields PitchSemitones.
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
            return "PitchSemitones";
        }
    }
}
