using System;

namespace BraraTia.ToolDevelopmentKit.Geometry_
{
    /// <summary>
    /// Representes a 3 dimensional line, as defined by its origin and direction vector.
    /// </summary>
    public class Line3 : IEquatable<Line3>
    {
        /// <summary>
        /// Direction is stored normalized unless a caller passes isNormalized = true, so two lines
        /// are compared by their stored direction.
        /// </summary>
        private Vector3 _Origin;
        private Vector3 _Direction;

        /// <summary>
        /// Non-parameterized constructor. 
        /// </summary>
        public Line3()
        {
        }

        /// <summary>
        /// Copies the specified Line3.
        /// </summary>
        /// <param name="source">
        /// The Line3 from whom to create a copy.</param>
        public Line3(Line3 source)
        {
            Set(source);
        }

        /// <summary>
        /// Creates a Line3 from a <see cref="T:System.Single"/> array.
        /// </summary>
        /// <param name="source">
        /// An array containing the parameter values for the Line3. The length
        /// must be 6.
        /// </param>
        /// <param name="isNormalized">True if the direction is normalized.</param>
        public Line3(float[] source, bool isNormalized)
        {
            Set(source, isNormalized);
        }

        /// <summary>
        /// Creates a Line3 from a <see cref="T:System.Single"/> array.
        /// </summary>
        /// <param name="source">
        /// An array containing the parameter values for the Line3. The length
        /// must be 6.
        /// </param>
        /// <remarks>
        /// This version of the method assumes the direction is not normalized.
        /// See the <paramref name="isNormalized"/> parameter of the 
        /// two-parameter constructor to set which is not assumed.
        /// </remarks>
        public Line3(float[] source)
        {
            // Unlike the AABB array constructor, this form normalizes by default.
            Set(source);
        }

        /// <summary>
        /// Creates a Line3 shape, given its origin and direction.
        /// </summary>
        /// <param name="origin">The line's origin.</param>
        /// <param name="direction">The line's direction vector.</param>
        /// <param name="isNormalized">True if the direction is normalized.</param>
        public Line3(Vector3 origin, Vector3 direction, bool isNormalized)
        {
            Set(origin, direction, isNormalized);
        }

        /// <summary>
        /// Creates a Line3 shape, given its origin and direction.
        /// </summary>
        /// <param name="origin">The line's origin.</param>
        /// <param name="direction">The line's direction vector.</param>
        /// <remarks>
        /// This version of the method assumes the direction is not normalized.
        /// See the <paramref name="isNormalized"/> parameter of the 
        /// three-parameter constructor to set which is not assumed.
        /// </remarks>
        public Line3(Vector3 origin, Vector3 direction)
        {
            Set(origin, direction);
        }

        /// <summary>
        /// Gets the Line3's origin.
        /// </summary>
        public Vector3 Origin
        {
            get { return _Origin; }
            private set { _Origin = value; }
        }

        /// <summary>
        /// Gets the Line3's direction.
        /// </summary>
        public Vector3 Direction
        {
            get { return _Direction; }
            private set { _Direction = value; }
        }

        /// <summary>
        /// Sets the Line3's parameters
        /// </summary>
        /// <param name="origin">The line's origin.</param>
        /// <param name="direction">The line's direction vector.</param>
        /// <param name="isNormalized">True if the direction is normalized.</param>
        public void Set(Vector3 origin, Vector3 direction, bool isNormalized)
        {
            Ensure.Argument.NotNull(origin);
            Ensure.Argument.NotNull(direction);

            Origin = origin;
            // The direction is stored first and then normalized in place.
            Direction = direction;

            if (!isNormalized)
            {
                Normalize();
            }
        }

        /// <summary>
        /// Sets the Line3's origin and direction vector.
        /// </summary>
        /// <param name="origin">The line's origin.</param>
        /// <param name="direction">The line's direction vector.</param>
        /// <remarks>
        /// This version of the method assumes the direction is not normalized.
        /// See the <paramref name="isNormalized"/> parameter of the 
        /// three-parameter version to set which is not assumed.
        /// </remarks>
        public void Set(Vector3 origin, Vector3 direction)
        {
            Set(origin, direction, false);
        }

        /// <summary>
        /// Sets the Line3's parameters, given an array of 6 floats in the form
        /// [posX, posY, posZ, dirX, dirY, dirZ]
        /// </summary>
        /// <param name="source">
        /// Array containing the Line3's parameters. The length must be six.</param>
        /// <param name="isNormalized">True if the direction is normalized.</param>
        public void Set(float[] source, bool isNormalized)
        {
            Ensure.Argument.NotNull(source);
            // Order is [origin x, y, z, direction x, y, z]. Any other length is rejected.
            Ensure.Argument.True(source.Length == 6);

            Set(new Vector3(source[0], source[1], source[2]),
                new Vector3(source[3], source[4], source[5]),
                isNormalized);
        }

        /// <summary>
        /// Sets the Line3's parameters, given an array of 6 floats in the form
        /// [posX, posY, posZ, dirX, dirY, dirZ].  This version of the method
        /// assumes the direction is not normalized..
        /// </summary>
        /// <param name="source">
        /// Array containing the Line3's parameters. The length must be six.</param>
        public void Set(float[] source)
        {
            Set(source, false);
        }

        /// <summary>
        /// Copies another Line3
        /// </summary>
        /// <param name="source">The Line3 to copy</param>
        public void Set(Line3 source)
        {
            // Passes true because the source's direction was already processed when that source
            // was set, so it is copied without normalizing again.
            this.Set(source.Origin, source.Direction, true);
        }

        /// <summary>
        /// Copies the Line3 from the specified segment.
        /// </summary>
        /// <param name="source">The Segment3 to copy.</param>
        public void Set(Segment3 source)
        {
            Ensure.Argument.NotNull(source);

            // The direction runs from Point0 toward Point1 and is normalized, so the segment's
            // length is not kept.
            Set(source.Point0, source.Point1 - source.Point0);
        }

        /// <summary>
        /// Returns a value indicating if the specified Line3 is equal to this Line3.
        /// </summary>
        /// <param name="obj">The Line3 to compare with this Line3.</param>
        /// <returns>True if the Line3's are equal, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as Line3);
        }

        /// <summary>
        /// Returns a value indicating if the specified Line3 is equal to this Line3.
        /// </summary>
        /// <param name="other">The Line3 to compare with this Line3.</param>
        /// <returns>True if the Line3's are equal, false otherwise.</returns>
        public bool Equals(Line3 other)
        {
            // A line along the same path with a different origin or an opposite direction is not
            // equal. Example: directions (2,0,0) and (1,0,0) become equal after normalizing, but
            // (1,0,0) and (-1,0,0) do not.
            return other != null
                && this.Origin == other.Origin
                && this.Direction == other.Direction;
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            // Uses the same fields as Equals.
            return HashCalculationUtility.TryGetHashCode(Origin) ^ HashCalculationUtility.TryGetHashCode(Direction);
        }

        /// <summary>
        /// Nromalizes the direction vector.
        /// </summary>
        private void Normalize()
        {
            Direction = Vector3.Normalize(Direction);
        }
    } //public class Line3 : IEquatable<Line3>
} //namespace BraraTia.ToolDevelopmentKit.Geometry_
