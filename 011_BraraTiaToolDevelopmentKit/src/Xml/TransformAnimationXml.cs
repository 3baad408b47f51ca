/*
 * Transform animation for XML built from three Vector3 animations for scale, rotation and
 * translation, each under its own element.
 */
using System.Xml;
using System.Xml.Serialization;

using BraraTia.ToolDevelopmentKit.Animation.Primitive;
using BraraTia.ToolDevelopmentKit.Conversion;

namespace BraraTia.ToolDevelopmentKit.Xml
{
    [XmlType("TransformAnimation")]
    [CoupledType(typeof(TransformAnimation))]
    public class TransformAnimationXml : PrimitiveAnimationXml
    {
        private Vector3AnimationXml _scale;
        private Vector3AnimationXml _rotate;
        private Vector3AnimationXml _translate;

        /// <summary>
        /// Maps to the declared Vector3AnimationXml type.
        /// </summary>
        [XmlElement("ScaleVector3Animation")]
        public Vector3AnimationXml Scale
        {
            get { return _scale; }
            set
            {
                _scale = value;
            }
        }

        /// <summary>
        /// Only EulerAngleRotateAnimationXml is mapped to this element, so reading always yields
        /// that subclass and a plain Vector3AnimationXml has no mapping here.
        /// </summary>
        [XmlElement("RotateVector3Animation", typeof(EulerAngleRotateAnimationXml))]
        public Vector3AnimationXml Rotate
        {
            get { return _rotate; }
            set
            {
                _rotate = value;
            }
        }

        /// <summary>
        /// Like Scale, a null value is omitted on write.
        /// </summary>
        [XmlElement("TranslateVector3Animation")]
        public Vector3AnimationXml Translate
        {
            get { return _translate; }
            set
            {
                _translate = value;
            }
        }
    }
}
