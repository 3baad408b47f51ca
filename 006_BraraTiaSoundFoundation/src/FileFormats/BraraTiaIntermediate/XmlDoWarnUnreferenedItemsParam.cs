/*
 * Boolean parameter serialized under the fixed name DoWarnUnreferencedItems, whichever name is
 * requested.
 */
using System;
using System.Xml.Serialization;

using BraraTia.Supplement;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;



namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [Serializable]
    [XmlRoot("DoWarnUnreferencedItems", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlDoWarnUnreferenedItemsParam : XmlBoolParam
    {
        /// <summary>
        /// Returning false keeps the Name member out of the XML under XmlSerializer's Specified
        /// convention; ValidateName discards its argument and returns the constant.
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
            return "DoWarnUnreferencedItems";
        }
    }
}
