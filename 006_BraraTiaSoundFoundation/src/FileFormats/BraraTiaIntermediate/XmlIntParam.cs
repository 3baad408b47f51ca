/*
 * Integer parameter that converts its value to and from element text; most of the named integer
 * parameters derive from it.
 */
using System;
using System.Xml.Serialization;

using BraraTia.Supplement;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;



namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [Serializable]
    [XmlRoot("Int", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlIntParam : XmlSimpleParameter<int>
    {
        public XmlIntParam()
            : base(0)
        {
        }



        protected override string ValueToString(int value)
        {
            return value.ToString();
        }

        /// <summary>
        /// int.Parse uses the current culture and throws on text that is not a whole number, such
        /// as "1.5", or that lies outside the Int32 range.
        /// </summary>
        protected override int Parse(string text)
        {
            return int.Parse(text);
        }
    }
}
