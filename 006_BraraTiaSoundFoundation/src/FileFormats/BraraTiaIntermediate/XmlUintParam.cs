/*
 * Unsigned integer parameter, defaulting to 0, whose value round-trips through ToString and
 * uint.Parse.
 */
using System;
using System.Xml.Serialization;

using BraraTia.Supplement;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;



namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [Serializable]
    [XmlRoot("Uint", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlUintParam : XmlSimpleParameter<uint>
    {
        public XmlUintParam()
            : base(0u)
        {
        }



        protected override string ValueToString(uint value)
        {
            return value.ToString();
        }

        /// <summary>
        /// Negative text such as "-1" lies outside uint, so uint.Parse throws OverflowException;
        /// non-numeric text throws FormatException.
        /// </summary>
        protected override uint Parse(string text)
        {
            return uint.Parse(text);
        }
    }
}
