/*
 * Serializable root of a bank document whose body is an XmlBankFileBody. Validate checks the
 * structure of the XML under a reader by handing off to the shared root checks.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

using BraraTia.ToolDevelopmentKit;



namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [Serializable]
    [XmlRoot(ElementName, Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public sealed class XmlBankFile : XmlCommonFileRoot<XmlBankFileBody>
    {
        private const string ElementName = "Bank";



        public static void Validate(XmlReader reader, string platform)
        {
            Ensure.Argument.NotNull(reader);
            Ensure.Argument.NotNull(platform);

            // Both the root and the component element are checked against "Bank", so a valid bank
            // file is a Bank root holding Head, then Body, with a Bank element inside Body.
            XmlCommonFileRoot<XmlBankFileBody>.
                Validate(reader, ElementName, platform, ElementName);
        }
    }
}
