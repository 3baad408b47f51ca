/*
 * String parameter holding the output directory path under the fixed name OutputDirectoryPath.
 */
using System;
using System.Xml.Serialization;

using BraraTia.Supplement;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;



namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [Serializable]
    [XmlRoot("OutputDirectoryPath", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlOutputDirectoryPathParam : XmlStringParam
    {
        /// <summary>
        /// Under the Specified convention Name is not emitted, and ValidateName swaps any requested
        /// name for the constant.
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
            return "OutputDirectoryPath";
        }
    }
}
