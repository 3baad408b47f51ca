/*
 * String parameter holding the intermediate output directory path under the fixed name
 * IntermediateOutputDirectoryPath.
 */
using System;
using System.Xml.Serialization;

using BraraTia.Supplement;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;



namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [Serializable]
    [XmlRoot("IntermediateOutputDirectoryPath", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlIntermediateOutputDirectoryPathParam : XmlStringParam
    {
        /// <summary>
        /// Name is suppressed in the XML, and ValidateName discards whatever name it gets in favour
        /// of the constant.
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
            return "IntermediateOutputDirectoryPath";
        }
    }
}
