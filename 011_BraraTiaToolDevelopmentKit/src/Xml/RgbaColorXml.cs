/*
 * RGBA color for XML as four float attributes, with H, S and V kept on the object but left out of
 * XML and conversion. Set copies only the four RGBA channels from another RgbaColorXml.
 */
using BraraTia.ToolDevelopmentKit;
using BraraTia.ToolDevelopmentKit.Conversion;
using System.Xml.Serialization;

namespace BraraTia.ToolDevelopmentKit.Xml
{
    [XmlType("RgbaColor")]
    [CoupledType(typeof(RgbaColor))]
    public sealed class RgbaColorXml : ISettable
    {
        public RgbaColorXml()
        {
        }

        // public setter accessor is important for serialization
        [XmlAttribute]
        public float R { get; set; }
        [XmlAttribute]
        public float G { get; set; }
        [XmlAttribute]
        public float B { get; set; }
        [XmlAttribute]
        public float A { get; set; }
        /// <summary>
        /// Not serialized or converted, so these are lost in a round trip.
        /// </summary>
        [ConversionIgnore]
        [XmlIgnore]
        public float H { get; set; }
        [ConversionIgnore]
        [XmlIgnore]
        public float S { get; set; }
        [ConversionIgnore]
        [XmlIgnore]
        public float V { get; set; }

        public void Set(object source)
        {
            // Fails for null too, since is returns false for null.
            Ensure.Argument.True(source is RgbaColorXml);
            RgbaColorXml src = (RgbaColorXml)source;

            this.R = src.R;
            this.G = src.G;
            this.B = src.B;
            this.A = src.A;
        }
    }
}
