/*
 * Integer upper velocity bound, fixed to the name VelocityMax and listed among velocity region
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
    [XmlRoot("VelocityMax", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlVelocityMaxParam : XmlIntParam
    {
        /// <summary>
        /// Name is not written, and ValidateName returns VelocityMax regardless of the name given.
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
            return "VelocityMax";
        }
    }
}
