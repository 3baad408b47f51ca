/*
 * XML form of an oriented bounding box made of a center, an orientation matrix and a size.
 * Construction sets the matrix diagonal and every size component to 1. Set updates this box's own
 * parts from another box through their Set methods instead of taking over its objects.
 */
using BraraTia.ToolDevelopmentKit.Conversion;
using System.Xml.Serialization;

namespace BraraTia.ToolDevelopmentKit.Xml
{
    [CoupledType(typeof(OrientedBoundingBox))]
    public class OrientedBoundingBoxXml : ISettable
    {
        const float MaxScale = 1.0f;

        public OrientedBoundingBoxXml()
        {
            this.CenterPosition = new Vector3Xml();
            this.OrientationMatrix = new Matrix33Xml();
            this.OrientationMatrix.M00 = OrientedBoundingBoxXml.MaxScale;
            this.OrientationMatrix.M11 = OrientedBoundingBoxXml.MaxScale;
            this.OrientationMatrix.M22 = OrientedBoundingBoxXml.MaxScale;
            this.Size = new Vector3Xml(MaxScale, MaxScale, MaxScale);
        }

        [Overwrite(OverwriteAttribute.KindType.Set)]
        public Vector3Xml CenterPosition { get; set; }

        [Overwrite(OverwriteAttribute.KindType.Set)]
        public Matrix33Xml OrientationMatrix { get; set; }

        [Overwrite(OverwriteAttribute.KindType.Set)]
        public Vector3Xml Size { get; set; }

        public void Set(object source)
        {
            var src = source as OrientedBoundingBoxXml;
            // A source of another type fails here as null.
            Ensure.Argument.NotNull(src);

            this.CenterPosition.Set(src.CenterPosition);
            // The object cast selects the matrix's Set(object) overload.
            this.OrientationMatrix.Set((object)src.OrientationMatrix);
            this.Size.Set(src.Size);
        }
    }
}
