using System;

namespace BraraTia.ToolDevelopmentKit.Geometry_
{
    /// <summary>
    /// A class representing a three-dimensional capsule.
    /// </summary>
    public class Capsule : IEquatable<Capsule>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public Capsule( )
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="source">The source.</param>
        public Capsule( Capsule source )
        {
            this.Set( source );
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="source">The source.</param>
        public Capsule( float[] source )
        {
            this.Set( source );
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="segment">A line segment as the axis of the capsule.</param>
        /// <param name="radius">The radius of the capsule.</param>
        public Capsule( Segment3 segment, float radius )
        {
            this.Set( segment, radius );
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="p0">A position vector of one end point of the line segment as the axis of the capsule.</param>
        /// <param name="p1">A position vector of the other end point of the line segment as the axis of the capsule.</param>
        /// <param name="radius">The radius of the capsule.</param>
        public Capsule( Vector3 p0, Vector3 p1, float radius )
        {
            this.Set( p0, p1, radius );
        }


        // ＜プロパティ＞

        /// <summary>
        /// Gets the line segment to determine the axis of the capsule.
        /// </summary>
        public Segment3 Segment { get; private set; }

        /// <summary>
        /// Gets the radius of the capsule.
        /// </summary>
        public float Radius { get; private set; }


        // ＜メソッド＞

        /// <summary>
        /// Sets the parameter.
        /// </summary>
        /// <param name="source">The source.</param>
        public void Set( Capsule source )
        {
            Ensure.Argument.NotNull( source );

            // Segment is assigned as a reference, so this capsule and the source hold the same
            // Segment3 instance.
            this.Segment = source.Segment;
            this.Radius = source.Radius;
        }

        /// <summary>
        /// Sets the parameter.
        /// </summary>
        /// <param name="segment">A line segment as the axis of the capsule.</param>
        /// <param name="radius">The radius of the capsule.</param>
        public void Set( Segment3 segment, float radius )
        {
            Ensure.Argument.NotNull( segment );
            // The radius is a float value, so this check is applied to a boxed number; the radius
            // itself is not range-checked and may be zero or negative.
            Ensure.Argument.NotNull( radius );

            this.Segment = segment;
            this.Radius = radius;
        }

        /// <summary>
        /// Sets the parameter.
        /// </summary>
        /// <param name="p0">A position vector of one end point of the line segment as the axis of the capsule.</param>
        /// <param name="p1">A position vector of the other end point of the line segment as the axis of the capsule.</param>
        /// <param name="radius">The radius of the capsule.</param>
        public void Set( Vector3 p0, Vector3 p1, float radius )
        {
            Ensure.Argument.NotNull( p0 );
            Ensure.Argument.NotNull( p1 );

            // A new Segment3 is built from the two end points, so this capsule never shares it
            // with the caller.
            this.Set( new Segment3( p0, p1 ), radius );
        }

        /// <summary>
        /// Sets the parameter.
        /// </summary>
        /// <param name="source">The source.</param>
        public void Set( float[] source )
        {
            Ensure.Argument.NotNull( source );
            // The seven floats are end point p0 X, Y, Z, then p1 X, Y, Z, then the radius.
            Ensure.Argument.True( 7 == source.Length );

            this.Set( new Vector3( source[0], source[1], source[2] ),
                new Vector3( source[3], source[4], source[5] ),
                source[6] );
        }

        #region IEquatable<Capsule> メンバ

        /// <summary>
        /// Determines whether a specified object is the same instance as this one.
        /// </summary>
        /// <param name="obj">The specified object.</param>
        /// <returns>If the same instance, <c>true</c>; otherwise, <c>false</c>.</returns>
        public override bool Equals( object obj )
        {
            return Equals( obj as Capsule );
        }

        /// <summary>
        /// Determines whether a specified object is the same instance as this one.
        /// </summary>
        /// <param name="other">The specified object.</param>
        /// <returns>If the same instance, <c>true</c>; otherwise, <c>false</c>.</returns>
        public bool Equals( Capsule other )
        {
            if (null == other)
            {
                return false;
            }

            // Segments are compared with the Segment3 != operator; what it compares depends on how
            // Segment3 defines it.
            if (this.Segment != other.Segment)
            {
                return false;
            }

            return (this.Radius == other.Radius);
        }

        /// <summary>
        /// Gets a hash. This value is used as the key of the hash table, such as <c>Dictionary</c>.
        /// </summary>
        /// <returns>The hash value.</returns>
        public override int GetHashCode( )
        {
            // A default-constructed capsule has no segment, so its segment part of the hash is
            // zero.
            return HashCalculationUtility.TryGetHashCode( this.Segment )
                ^ this.Radius.GetHashCode( );
        }
        #endregion
    }
}
