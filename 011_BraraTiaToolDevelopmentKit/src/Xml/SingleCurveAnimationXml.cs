/*
 * Animation with a single curve whose primitive type comes from the type argument; the curve's
 * element name picks its concrete class.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using BraraTia.ToolDevelopmentKit.Animation;
using BraraTia.ToolDevelopmentKit.Animation.Primitive;
using BraraTia.ToolDevelopmentKit.Collections;
using BraraTia.ToolDevelopmentKit.Conversion;

namespace BraraTia.ToolDevelopmentKit.Xml
{
    public class SingleCurveAnimationXml<TValue> : PrimitiveAnimationXml
    {
        AnimationCurveXml _curve;

        [System.Xml.Serialization.XmlIgnore]
        [ConversionIgnore]
        public override Type PrimitiveType
        {
            // Always typeof(TValue), e.g. float for FloatAnimationXml; writes are ignored.
            get
            {
                return typeof(TValue);
            }

            set { }
        }

        /// <summary>
        /// Reading BoolCurve builds a BoolCurveXml, and writing maps each of the three classes back
        /// to its name.
        /// </summary>
        [XmlElement("BoolCurve", Type = typeof(BoolCurveXml))]
        [XmlElement("SegmentsFloatCurve", Type = typeof(SegmentsFloatCurveXml))]
        [XmlElement("FloatCurve", Type = typeof(FloatCurveXml))]
        public AnimationCurveXml Curve
        {
            get { return _curve; }
            set
            {
                _curve = value;
            }
        }
    }
}
