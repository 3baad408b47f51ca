/*
 * Integer upper key bound, fixed to the name KeyMax and listed among key region parameters.
 */
using System;
using System.Xml.Serialization;

using BraraTia.Supplement;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;



namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [Serializable]
    [XmlRoot("KeyMax", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlKeyMaxParam : XmlIntParam
    {
        /// <summary>
        /// False drops Name from the XML, and ValidateName ignores its argument and returns KeyMax.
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
            return "KeyMax";
        }
    }
}
