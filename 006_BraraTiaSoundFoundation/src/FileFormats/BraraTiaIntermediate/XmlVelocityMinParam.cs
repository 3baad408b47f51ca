/*
 * Integer lower velocity bound, fixed to the name VelocityMin and listed among velocity region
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
    [XmlRoot("VelocityMin", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlVelocityMinParam : XmlIntParam
    {
        /// <summary>
        /// False keeps Name out of the output, and ValidateName always supplies VelocityMin.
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
            return "VelocityMin";
        }
    }
}
