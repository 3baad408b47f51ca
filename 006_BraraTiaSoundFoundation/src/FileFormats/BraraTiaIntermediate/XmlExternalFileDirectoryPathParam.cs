/*
 * String parameter holding the external file directory path under the fixed name
 * ExternalFileDirectoryPath.
 */
using System;
using System.Xml.Serialization;

using BraraTia.Supplement;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;



namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [Serializable]
    [XmlRoot("ExternalFileDirectoryPath", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlExternalFileDirectoryPathParam : XmlStringParam
    {
        /// <summary>
        /// Under XmlSerializer's Specified convention Name is never emitted; ValidateName ignores
        /// the requested name and returns the constant.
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
            return "ExternalFileDirectoryPath";
        }
    }
}
