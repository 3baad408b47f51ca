/*
 * String parameter for the bank name prefix, always serialized under the fixed name
 * BankNamePrefix.
 */
using System;
using System.Xml.Serialization;

using BraraTia.Supplement;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;



namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [Serializable]
    [XmlRoot("BankNamePrefix", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlBankNamePrefixParam : XmlStringParam
    {
        /// <summary>
        /// False tells XmlSerializer to leave the Name member out of the XML, and ValidateName
        /// ignores its argument and supplies the constant instead.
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
            return "BankNamePrefix";
        }
    }
}
