/*
 * Abstract base for serialized components, giving each one a Name written as the XML attribute
 * "Name".
 */
using System.Windows;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    public abstract class XmlComponent
    {
        string name = null;

        [System.Xml.Serialization.XmlAttribute( "Name" )]
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }
    }
}
