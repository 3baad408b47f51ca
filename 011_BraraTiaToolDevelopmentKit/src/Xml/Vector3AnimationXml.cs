/*
 * Three-axis animation for XML with one float curve per axis, each mapped to an axis-named
 * SegmentsFloatCurveXml element. TransformAnimationXml uses it for scale, rotation and
 * translation, and EulerAngleRotateAnimationXml extends it for rotation.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

using BraraTia.ToolDevelopmentKit.Animation.Primitive;
using BraraTia.ToolDevelopmentKit.Conversion;

namespace BraraTia.ToolDevelopmentKit.Xml
{
    [XmlType("Vector3Animation")]
    [CoupledType(typeof(Vector3Animation))]
    [XmlInclude(typeof(Vector3))]
    public class Vector3AnimationXml : PrimitiveAnimationXml
    {
        private FloatCurveXml _xCurve;
        private FloatCurveXml _yCurve;
        private FloatCurveXml _zCurve;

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

        /// <summary>
        /// Like X and Y, a null Z curve is omitted on write and stays null if its element is
        /// missing.
        /// </summary>
        [XmlElement("ZSegmentsFloatCurve", Type = typeof(SegmentsFloatCurveXml))]
        public FloatCurveXml ZCurve
        {
            get { return _zCurve; }
            set
            {
                _zCurve = value;
            }
        }
    }
}
