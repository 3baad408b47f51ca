using System;

namespace BraraTia.ToolDevelopmentKit.Geometry_
{
    /// <summary>
    /// Representes a 3 dimensional line segment.
    /// </summary>
    public class Segment3 : IEquatable<Segment3>
    {
        /// <summary>
        /// The endpoints have public setters, so a segment can change at any time and its hash
        /// changes with it.
        /// </summary>
        private Vector3 _Point0;
        private Vector3 _Point1;

        /// <summary>
        /// Non-parameterized constructor.
        /// </summary>
        public Segment3()
        {
        }

        /// <summary>
        /// Creates a Segment3 from a <see cref="T:System.Single"/> array.
        /// </summary>
        /// <param name="source">
        /// An array containing the parameter values for the Segment3. The length
        /// must be 6.
        /// </param>
        public Segment3(float[] source)
        {
            Set(source);
        }

        /// <summary>
        /// Creates a Segment3 shape, given its two endpoints.
        /// </summary>
        /// <param name="point0">One of the Segment3's endpoints.</param>
        /// <param name="point1">One of the the Segment3's endpoints.</param>
        public Segment3(Vector3 point0, Vector3 point1)
        {
            Set(point0, point1);
        }

        /// <summary>
        /// Gets or sets one of the this line segment's endpoints.
        /// </summary>
        public Vector3 Point0
        {
            get { return _Point0; }
            set { _Point0 = value; }
        }

        /// <summary>
        /// Gets or sets one of the this line segment's endpoints.
        /// </summary>
        public Vector3 Point1
        {
            get { return _Point1; }
            set { _Point1 = value; }
        }

        /// <summary>
        /// Sets the Segment3's endpoints.
        /// </summary>
        /// <param name="point0">One of the this line segment's endpoints.</param>
        /// <param name="point1">One of the this line segment's endpoints.</param>
        public void Set(Vector3 point0, Vector3 point1)
        {
            // No ordering or validation is applied. Both endpoints are kept exactly as given, and
            // a zero-length segment is allowed.
            Point0 = point0;
            Point1 = point1;
        }

        /// <summary>
        /// Sets the Segment3's parameters, given an array of 6 floats in the form
        /// [x0, y0, z0, x1, y1, z1]
        /// </summary>
        /// <param name="source">
        /// Array containing the Segment3's parameters. The length must be six.</param>
        public void Set(float[] source)
        {
            Ensure.Argument.NotNull(source);
            // Order is [first endpoint x, y, z, second endpoint x, y, z]. Any other length is
            // rejected.
            Ensure.Argument.True(source.Length == 6);

            this.Set(new Vector3(source[0], source[1], source[2]),
                     new Vector3(source[3], source[4], source[5]));
        }

        /// <summary>
        /// Returns a value indicating if the specified Segment3 is equal to this Segment3.
        /// </summary>
        /// <param name="obj">The Segment3 to compare with this Segment3.</param>
        /// <returns>True if the Segment3's are equal, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as Segment3);
        }

        /// <summary>
        /// Returns a value indicating if the specified Segment3 is equal to this Segment3.
        /// </summary>
        /// <param name="other">The Segment3 to compare with this Segment3.</param>
        /// <returns>True if the Segment3's are equal, false otherwise.</returns>
        public bool Equals(Segment3 other)
        {
            // Order-sensitive: a segment with its endpoints swapped is not equal, although XOR
            // makes both orders hash the same.
            return other != null
                && this.Point0 == other.Point0
                && this.Point1 == other.Point1;
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            return HashCalculationUtility.TryGetHashCode(this.Point0) ^ HashCalculationUtility.TryGetHashCode(this.Point1);
        }
    } //public class Segment3 : IEquatable<Segment3>
} //namespace BraraTia.ToolDevelopmentKit.Geometry_
