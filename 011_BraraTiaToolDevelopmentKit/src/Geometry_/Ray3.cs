using System;

namespace BraraTia.ToolDevelopmentKit.Geometry_
{
    /// <summary>
    /// Three-dimensional Ray3.
    /// </summary>
    public class Ray3 : IEquatable<Ray3>
    {
        // ＜コンストラクタ＞

        /// <summary>
        /// Constructor.
        /// </summary>
        public Ray3( )
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="source">The source.</param>
        public Ray3( Ray3 source )
        {
            this.Set( source );
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="isNormalized">If the direction vector in the source is normalized, then <c>true</c>; otherwise, <c>false</c>.</param>
        public Ray3( float[] source, bool isNormalized )
        {
            this.Set( source, isNormalized );
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="origin">The origin.</param>
        /// <param name="direction">The direction vector.</param>
        /// <param name="isNormalized">If the direction vector is normalized, then <c>true</c>; otherwise, <c>false</c>.</param>
        public Ray3( Vector3 origin, Vector3 direction, bool isNormalized )
        {
            this.Set( origin, direction, isNormalized );
        }


        // ＜プロパティ＞

        /// <summary>
        /// Gets the origin.
        /// </summary>
        public Vector3 Origin { get; private set; }

        /// <summary>
        /// Gets the orientation vector.
        /// </summary>
        public Vector3 Direction { get; private set; }

        // ＜メソッド＞

        /// <summary>
        /// Sets the values.
        /// </summary>
        /// <param name="origin">The origin.</param>
        /// <param name="direction">The direction vector.</param>
        /// <param name="isNormalized">If the direction vector is normalized, then <c>true</c>; otherwise, <c>false</c>.</param>
        public void Set( Vector3 origin, Vector3 direction, bool isNormalized )
        {
            // Direction is stored first and normalized in place afterwards, so Direction always
            // ends up unit length unless the caller declared it already normalized.
            this.Origin = origin;
            this.Direction = direction;

            if (!isNormalized)
            {
                this.Normalize( );
            }
        }

        /// <summary>
        /// Sets the values.
        /// </summary>
        /// <param name="origin">The origin.</param>
        /// <param name="direction">The direction vector.</param>
        public void Set( Vector3 origin, Vector3 direction )
        {
            this.Set( origin, direction, false );
        }

        /// <summary>
        /// Sets the values.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="isNormalized">If the direction vector in the source is normalized, then <c>true</c>; otherwise, <c>false</c>.</param>
        public void Set( float[] source, bool isNormalized )
        {
            Ensure.Argument.NotNull( source );
            // The six floats are origin X, Y, Z followed by direction X, Y, Z.
            Ensure.Argument.True( 6 == source.Length );

            this.Set( new Vector3( source[0], source[1], source[2] ),
                new Vector3( source[3], source[4], source[5] ),
                isNormalized );
        }

        /// <summary>
        /// Sets the values.
        /// </summary>
        /// <param name="source">The source.</param>
        public void Set( float[] source )
        {
            // An array passed without the flag is always treated as unnormalized, so its direction
            // gets normalized.
            this.Set( source, false );
        }

        /// <summary>
        /// Sets the values.
        /// </summary>
        /// <param name="source">The source.</param>
        public void Set( Ray3 source )
        {
            Ensure.Argument.NotNull( source );
            // Passing true skips renormalizing, because the source direction already went through
            // Set once.
            this.Set( source.Origin, source.Direction, true );
        }

        #region ■IEquatable<Ray3> メンバ

        /// <summary>
        /// Determine whether this value is equal to a specified object.
        /// </summary>
        /// <param name="obj">The other object.</param>
        /// <returns>If equal, <c>true</c>; otherwise, <c>false</c>.</returns>
        public override bool Equals( object obj )
        {
            return Equals( obj as Ray3 );
        }

        /// <summary>
        /// Determine whether this value is equal to a specified object.
        /// </summary>
        /// <param name="other">The other object.</param>
        /// <returns>If equal, <c>true</c>; otherwise, <c>false</c>.</returns>
        public bool Equals( Ray3 other )
        {
            if (null == other)
            {
                return false;
            }

            // Origin and Direction are compared with the Vector3 equality operator, so any float
            // difference after normalization makes two rays unequal.
            if (this.Origin != other.Origin)
            {
                return false;
            }

            return (this.Direction == other.Direction);
        }

        /// <summary>
        /// Gets a hash code.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode( )
        {
            // The hash combines the same two members that Equals compares, so equal rays hash
            // alike.
            return HashCalculationUtility.TryGetHashCode( this.Origin )
                ^ HashCalculationUtility.TryGetHashCode( this.Direction );
        }

        #endregion

        /// <summary>
        /// Normalizes the <c>Direction</c> vector.
        /// </summary>
        private void Normalize( )
        {
            this.Direction = Vector3.Normalize( this.Direction );
        }
    }
}
