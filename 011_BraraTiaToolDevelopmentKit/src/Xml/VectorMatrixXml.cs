/*
 * Plain data types for XmlSerializer. Each float component is an XML attribute that reads as 0
 * when absent. Each Set copies every component from another instance of the same type and rejects
 * any other type through Ensure. TransformXml holds three Vector3Xml values as child elements and
 * copies into its own instances rather than sharing them.
 */
using BraraTia.ToolDevelopmentKit.Conversion;
using System.Xml.Serialization;

namespace BraraTia.ToolDevelopmentKit.Xml
{
    // XML forms of the vectors and matrices, written like RgbaColorXml: every component is an
    // attribute named like the property of the coupled type.
    [XmlType("Vector1")]
    [CoupledType(typeof(Vector1))]
    public sealed class Vector1Xml : ISettable
    {
        /// <summary>
        /// Written as attribute X on the Vector1 element.
        /// </summary>
        [XmlAttribute]
        public float X { get; set; }

        public void Set(object source)
        {
            // The Ensure rejects null and other types, so the cast below cannot fail.
            Ensure.Argument.True(source is Vector1Xml);
            Vector1Xml src = (Vector1Xml)source;

            this.X = src.X;
        }
    }

    [XmlType("Vector2")]
    [CoupledType(typeof(Vector2))]
    public sealed class Vector2Xml : ISettable
    {
        [XmlAttribute]
        public float X { get; set; }
        [XmlAttribute]
        public float Y { get; set; }

        public void Set(object source)
        {
            Ensure.Argument.True(source is Vector2Xml);
            Vector2Xml src = (Vector2Xml)source;

            this.X = src.X;
            this.Y = src.Y;
        }
    }

    [XmlType("Vector3")]
    [CoupledType(typeof(Vector3))]
    public sealed class Vector3Xml : ISettable
    {
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor; it leaves all components at
        /// 0.
        /// </summary>
        public Vector3Xml()
        {
        }

        /// <summary>
        /// Sets components directly; Vector3Xml raises no change notification, unlike Vector3.
        /// </summary>
        public Vector3Xml(float x, float y, float z)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
        }

        [XmlAttribute]
        public float X { get; set; }
        [XmlAttribute]
        public float Y { get; set; }
        [XmlAttribute]
        public float Z { get; set; }

        /// <summary>
        /// Copies values, not the instance, so later edits to source don't carry over.
        /// </summary>
        public void Set(object source)
        {
            Ensure.Argument.True(source is Vector3Xml);
            Vector3Xml src = (Vector3Xml)source;

            this.X = src.X;
            this.Y = src.Y;
            this.Z = src.Z;
        }
    }

    [XmlType("Vector4")]
    [CoupledType(typeof(Vector4))]
    public sealed class Vector4Xml : ISettable
    {
        [XmlAttribute]
        public float X { get; set; }
        [XmlAttribute]
        public float Y { get; set; }
        [XmlAttribute]
        public float Z { get; set; }
        [XmlAttribute]
        public float W { get; set; }

        public void Set(object source)
        {
            Ensure.Argument.True(source is Vector4Xml);
            Vector4Xml src = (Vector4Xml)source;

            this.X = src.X;
            this.Y = src.Y;
            this.Z = src.Z;
            this.W = src.W;
        }
    }

    /// <summary>
    /// Nine components, all 0 on a new instance; Set copies them in the order they are declared.
    /// </summary>
    [XmlType("Matrix33")]
    [CoupledType(typeof(Matrix33))]
    public sealed class Matrix33Xml : ISettable
    {
        [XmlAttribute]
        public float M00 { get; set; }
        [XmlAttribute]
        public float M01 { get; set; }
        [XmlAttribute]
        public float M02 { get; set; }
        [XmlAttribute]
        public float M10 { get; set; }
        [XmlAttribute]
        public float M11 { get; set; }
        [XmlAttribute]
        public float M12 { get; set; }
        [XmlAttribute]
        public float M20 { get; set; }
        [XmlAttribute]
        public float M21 { get; set; }
        [XmlAttribute]
        public float M22 { get; set; }

        public void Set(object source)
        {
            Ensure.Argument.True(source is Matrix33Xml);
            Matrix33Xml src = (Matrix33Xml)source;

            this.M00 = src.M00;
            this.M01 = src.M01;
            this.M02 = src.M02;
            this.M10 = src.M10;
            this.M11 = src.M11;
            this.M12 = src.M12;
            this.M20 = src.M20;
            this.M21 = src.M21;
            this.M22 = src.M22;
        }
    }

    /// <summary>
    /// Twelve components, all 0 on a new instance, so it is not an identity matrix until values are
    /// set.
    /// </summary>
    [XmlType("Matrix34")]
    [CoupledType(typeof(Matrix34))]
    public sealed class Matrix34Xml : ISettable
    {
        [XmlAttribute]
        public float M00 { get; set; }
        [XmlAttribute]
        public float M01 { get; set; }
        [XmlAttribute]
        public float M02 { get; set; }
        [XmlAttribute]
        public float M03 { get; set; }
        [XmlAttribute]
        public float M10 { get; set; }
        [XmlAttribute]
        public float M11 { get; set; }
        [XmlAttribute]
        public float M12 { get; set; }
        [XmlAttribute]
        public float M13 { get; set; }
        [XmlAttribute]
        public float M20 { get; set; }
        [XmlAttribute]
        public float M21 { get; set; }
        [XmlAttribute]
        public float M22 { get; set; }
        [XmlAttribute]
        public float M23 { get; set; }

        public void Set(object source)
        {
            Ensure.Argument.True(source is Matrix34Xml);
            Matrix34Xml src = (Matrix34Xml)source;

            this.M00 = src.M00;
            this.M01 = src.M01;
            this.M02 = src.M02;
            this.M03 = src.M03;
            this.M10 = src.M10;
            this.M11 = src.M11;
            this.M12 = src.M12;
            this.M13 = src.M13;
            this.M20 = src.M20;
            this.M21 = src.M21;
            this.M22 = src.M22;
            this.M23 = src.M23;
        }
    }

    [XmlType("Transform")]
    [CoupledType(typeof(Transform))]
    public sealed class TransformXml : ISettable
    {
        /// <summary>
        /// Scale starts at (1, 1, 1) and Rotate and Translate at zero. XmlSerializer calls this
        /// constructor before reading, so an element missing from the XML keeps these defaults.
        /// </summary>
        public TransformXml()
        {
            this.Scale = new Vector3Xml(1f, 1f, 1f);
            this.Rotate = new Vector3Xml();
            this.Translate = new Vector3Xml();
        }

        /// <summary>
        /// With no XmlAttribute, these three are written as child elements, each carrying its own
        /// X, Y and Z attributes.
        /// </summary>
        public Vector3Xml Scale { get; set; }
        public Vector3Xml Rotate { get; set; }
        public Vector3Xml Translate { get; set; }

        /// <summary>
        /// Copies into the vectors this transform already holds, so it never shares src's
        /// instances; a null nested vector on either side makes the copy fail.
        /// </summary>
        public void Set(object source)
        {
            Ensure.Argument.True(source is TransformXml);
            TransformXml src = (TransformXml)source;

            this.Scale.Set(src.Scale);
            this.Rotate.Set(src.Rotate);
            this.Translate.Set(src.Translate);
        }
    }
}
