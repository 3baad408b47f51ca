/*
 * Integer timebase parameter serialized under the fixed name SmfTimebase.
 */
using System;
using System.Xml.Serialization;

using BraraTia.Supplement;
using BraraTia.SoundFoundation.Archiving;
using BraraTia.ToolDevelopmentKit;



namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [Serializable]
    [XmlRoot("SmfTimebase", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlSmfTimebaseParam : XmlIntParam
    {
        /// <summary>
        /// Returning false leaves Name out of the XML, and ValidateName discards its argument for
        /// SmfTimebase.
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
            return "SmfTimebase";
        }
    }
}
