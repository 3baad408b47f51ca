/*
 * Int single-curve animation, differing from its base only in XML type name and coupled type.
 */
using System.Xml.Serialization;

using BraraTia.ToolDevelopmentKit.Animation.Primitive;
using BraraTia.ToolDevelopmentKit.Conversion;

namespace BraraTia.ToolDevelopmentKit.Xml
{
    [XmlType("IntAnimation")]
    [CoupledType(typeof(IntAnimation))]
    public class IntAnimationXml : SingleCurveAnimationXml<int>
    {
    }
}
