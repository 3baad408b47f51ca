using System;
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Geometry_
{
    /// <summary>
    /// A class representing a three-dimensional poly line.
    /// </summary>
    public class Polyline : IEquatable<Polyline>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public Polyline( )
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="points">Position vector of each point of the poly line.</param>
        public Polyline( Vector3[] points )
        {
            this.Set( points );
        }
        
        /// <summary>
        /// Gets the position vectors of points.
        /// </summary>
        public Vector3[] Points { get; private set; }

        
        /// <summary>
        /// Sets the points of the poly line.
        /// </summary>
        /// <param name="points">The position vector of each point of the poly line.</param>
        public void Set( Vector3[] points )
        {
            Ensure.Argument.NotNull( points );
            // Fewer than two points are rejected, so every polyline set this way has at least one
            // segment.
            Ensure.Argument.True( points.Length >= 2 );

            // The caller's array is kept without copying, so later changes to it show up in this
            // polyline.
            this.Points = points;
        }


        #region IEquatable<Polyline>

        /// <summary>
        /// Determines whether a specified object is the same instance as this one.
        /// </summary>
        /// <param name="obj">The specified object.</param>
        /// <returns>If the same instance, <c>true</c>; otherwise, <c>false</c>.</returns>
        public override bool Equals( object obj )
        {
            return Equals( obj as Polyline );
        }


        /// <summary>
        /// Determines whether a specified object is the same instance as this one.
        /// </summary>
        /// <param name="other">The specified object.</param>
        /// <returns>If the same instance, <c>true</c>; otherwise, <c>false</c>.</returns>
        public bool Equals( Polyline other )
        {
            if (null == other)
            {
                return false;
            }

            // Arrays are compared by reference, so two polylines are equal only if they share the
            // same array instance.
            return this.Points == other.Points;
        }


        /// <summary>
        /// Gets a hash. This value is used as the key of the hash table, such as <c>Dictionary</c>.
        /// </summary>
        /// <returns>The hash value.</returns>
        public override int GetHashCode( )
        {
            // A default-constructed polyline has null Points, which hash as zero.
            return HashCalculationUtility.TryGetHashCode( this.Points );
        }
        #endregion
    }
}
