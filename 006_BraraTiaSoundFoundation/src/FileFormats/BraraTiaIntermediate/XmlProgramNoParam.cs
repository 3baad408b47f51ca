/*
 * Integer program number parameter, fixed to the name ProgramNo and listed among instrument
 * parameters.
 */
using System;
using System.Xml.Serialization;

using BraraTia.Supplement;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;



namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [Serializable]
    [XmlRoot("ProgramNo", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlProgramNoParam : XmlIntParam
    {
        /// <summary>
        /// Name never reaches the XML, and ValidateName always returns ProgramNo.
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
            return "ProgramNo";
        }
    }
}
