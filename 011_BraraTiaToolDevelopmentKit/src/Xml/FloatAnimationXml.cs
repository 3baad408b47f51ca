/*
 * Float single-curve animation, differing from its base only in XML type name and coupled type.
 */
using System.Xml.Serialization;
using BraraTia.ToolDevelopmentKit.Animation.Primitive;
using BraraTia.ToolDevelopmentKit.Conversion;

namespace BraraTia.ToolDevelopmentKit.Xml
{
    [XmlType("FloatAnimation")]
    [CoupledType(typeof(FloatAnimation))]
    public class FloatAnimationXml : SingleCurveAnimationXml<float>
    {
    }
}
