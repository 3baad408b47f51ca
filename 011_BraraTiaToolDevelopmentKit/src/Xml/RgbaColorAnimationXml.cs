/*
 * RGBA color animation for XML with one float curve per channel, each written under a
 * channel-named element. The properties are typed FloatCurveXml, but serialization maps only
 * SegmentsFloatCurveXml to those elements.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

using BraraTia.ToolDevelopmentKit.Animation.Primitive;
using BraraTia.ToolDevelopmentKit.Conversion;

namespace BraraTia.ToolDevelopmentKit.Xml
{
    [XmlType("RgbaColorAnimation")]
    [CoupledType(typeof(RgbaColorAnimation))]
    public class RgbaColorAnimationXml : PrimitiveAnimationXml
    {
        private FloatCurveXml _rCurve;
        private FloatCurveXml _gCurve;
        private FloatCurveXml _bCurve;
        private FloatCurveXml _aCurve;

        /// <summary>
        /// A null curve is left out of the output, and reading without the element leaves it null;
        /// the G, B and A curves follow the same mapping.
        /// </summary>
        [XmlElement("RSegmentsFloatCurve", Type = typeof(SegmentsFloatCurveXml))]
        public FloatCurveXml RCurve
        {
            get { return _rCurve; }
            set
            {
                _rCurve = value;
            }
        }

        [XmlElement("GSegmentsFloatCurve", Type = typeof(SegmentsFloatCurveXml))]
        public FloatCurveXml GCurve
        {
            get { return _gCurve; }
            set
            {
                _gCurve = value;
            }
        }

        [XmlElement("BSegmentsFloatCurve", Type = typeof(SegmentsFloatCurveXml))]
        public FloatCurveXml BCurve
        {
            get { return _bCurve; }
            set
            {
                _bCurve = value;
            }
        }
        
        [XmlElement("ASegmentsFloatCurve", Type = typeof(SegmentsFloatCurveXml))]
        public FloatCurveXml ACurve
        {
            get { return _aCurve; }
            set
            {
                _aCurve = value;
            }
        }
    }
}
