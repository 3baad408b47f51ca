using System;

namespace BraraTia.ToolDevelopmentKit.Geometry_
{
    /// <summary>
    /// A class representing a three-dimensional cylinder.
    /// </summary>
    public class Cylinder : IEquatable<Cylinder>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public Cylinder( )
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="source">The source.</param>
        public Cylinder( Cylinder source )
        {
            this.Set( source );
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="source">The source.</param>
        public Cylinder( float[] source )
        {
            this.Set( source );
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="radius">The radius of the cylinder (a circle at the XZ plane).</param>
        /// <param name="height">The height of the cylinder (the Y axis).</param>
        public Cylinder( float radius, float height )
        {
            this.Set( radius, height );
        }


        // ＜プロパティ＞

        /// <summary>
        /// Gets the radius of the cylinder (a circle at the XZ plane).
        /// </summary>
        public float Radius { get; private set; }

        /// <summary>
        /// Gets the height of the cylinder (the Y axis).
        /// </summary>
        public float Height { get; private set; }
        
        /// <summary>
        /// Sets the parameters.
        /// </summary>
        /// <param name="source">The source.</param>
        public void Set( Cylinder source )
        {
            Ensure.Argument.NotNull( source );

            this.Set( source.Radius, source.Height );
        }

        /// <summary>
        /// Sets the parameters.
        /// </summary>
        /// <param name="source">The source.</param>
        public void Set( float[] source )
        {
            Ensure.Argument.NotNull( source );
            // Exactly two floats are taken: radius, then height.
            Ensure.Argument.True( source.Length == 2 );

            this.Set( source[0], source[1] );
        }

        /// <summary>
        /// Sets the parameters.
        /// </summary>
        /// <param name="radius">The radius of the cylinder (a circle at the XZ plane).</param>
        /// <param name="height">The height of the cylinder (the Y axis).</param>
        public void Set( float radius, float height )
        {
            // Neither value is range-checked, so zero or negative sizes are stored as given.
            this.Radius = radius;
            this.Height = height;
        }

        #region IEquatable<Cylinder> メンバ

        /// <summary>
        /// Determines whether a specified object is the same instance as this one.
        /// </summary>
        /// <param name="obj">The specified object.</param>
        /// <returns>If the same instance, <c>true</c>; otherwise, <c>false</c>.</returns>
        public override bool Equals( object obj )
        {
            return Equals( obj as Cylinder );
        }

        /// <summary>
        /// Determines whether a specified object is the same instance as this one.
        /// </summary>
        /// <param name="other">The specified object.</param>
        /// <returns>If the same instance, <c>true</c>; otherwise, <c>false</c>.</returns>
        public bool Equals( Cylinder other )
        {
            if (null == other)
            {
                return false;
            }

            // Fields are compared with exact float equality, so values that differ only by
            // rounding count as unequal.
            if (this.Radius != other.Radius)
            {
                return false;
            }

            return this.Height == other.Height;
        }

        /// <summary>
        /// Gets a hash. This value is used as the key of the hash table, such as <c>Dictionary</c>.
        /// </summary>
        /// <returns>The hash value.</returns>
        public override int GetHashCode( )
        {
            // Because XOR is symmetric, a cylinder with radius and height swapped gets the same
            // hash; Equals still tells the two apart.
            return this.Radius.GetHashCode( ) ^ this.Height.GetHashCode( );
        }
        #endregion
    }
}
