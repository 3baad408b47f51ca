/*
 * Two-axis animation for XML with one float curve per axis, each written under an axis-named
 * element as a SegmentsFloatCurveXml; XmlInclude also registers Vector2 with the serializer.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

using BraraTia.ToolDevelopmentKit.Animation.Primitive;
using BraraTia.ToolDevelopmentKit.Conversion;

namespace BraraTia.ToolDevelopmentKit.Xml
{
    [XmlType("Vector2Animation")]
    [CoupledType(typeof(Vector2Animation))]
    [XmlInclude(typeof(Vector2))]
    public class Vector2AnimationXml : PrimitiveAnimationXml
    {
        private FloatCurveXml _xCurve;
        private FloatCurveXml _yCurve;

        /// <summary>
        /// A null curve is omitted on write and stays null when the element is absent on read.
        /// </summary>
        [XmlElement("XSegmentsFloatCurve", Type = typeof(SegmentsFloatCurveXml))]
        public FloatCurveXml XCurve
        {
            get { return _xCurve; }
            set
            {
                _xCurve = value;
            }
        }

        [XmlElement("YSegmentsFloatCurve", Type = typeof(SegmentsFloatCurveXml))]
        public FloatCurveXml YCurve
        {
            get { return _yCurve; }
            set
            {
                _yCurve = value;
            }
        }
    }
}
