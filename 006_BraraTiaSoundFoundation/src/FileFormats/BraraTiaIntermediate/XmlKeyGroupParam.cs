/*
 * Integer key group parameter, always named KeyGroup, used in velocity region parameter lists.
 */
using System;
using System.Xml.Serialization;

using BraraTia.Supplement;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;



namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [Serializable]
    [XmlRoot("KeyGroup", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlKeyGroupParam : XmlIntParam
    {
        /// <summary>
        /// Name is not serialized, and ValidateName returns KeyGroup whatever name is passed.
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
            return "KeyGroup";
        }
    }
}
