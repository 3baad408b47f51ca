/*
 * Integer original key parameter, fixed to the name OriginalKey and used by velocity regions.
 */
using System;
using System.Xml.Serialization;

using BraraTia.Supplement;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;



namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [Serializable]
    [XmlRoot("OriginalKey", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlOriginalKeyParam : XmlIntParam
    {
        /// <summary>
        /// Name is left out of the XML, and ValidateName returns OriginalKey regardless of its
        /// argument.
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
            return "OriginalKey";
        }
    }
}
