/*
 * Vector3 animation given its own XML type name and coupled to the Euler-angle rotation animation
 * type.
 */
using BraraTia.ToolDevelopmentKit.Animation.Primitive;
using BraraTia.ToolDevelopmentKit.Conversion;
using System.Xml.Serialization;
using System.Xml;

namespace BraraTia.ToolDevelopmentKit.Xml
{
    [CoupledType(typeof(EulerAngleRotateAnimation))]
    [XmlType("EulerAngleRotateAnimation")]
    public class EulerAngleRotateAnimationXml : Vector3AnimationXml
    {
    }
}
