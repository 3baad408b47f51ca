/*
 * Bool single-curve animation, set apart only by its XML type name and coupled runtime type.
 */
using System.Xml.Serialization;

using BraraTia.ToolDevelopmentKit.Animation.Primitive;
using BraraTia.ToolDevelopmentKit.Conversion;

namespace BraraTia.ToolDevelopmentKit.Xml
{
    [XmlType("BoolAnimation")]
    [CoupledType(typeof(BoolAnimation))]
    public class BoolAnimationXml : SingleCurveAnimationXml<bool>
    {
    }
}
