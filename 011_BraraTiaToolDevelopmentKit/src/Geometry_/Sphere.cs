using System;

namespace BraraTia.ToolDevelopmentKit.Geometry_
{
    /// <summary>
    /// Representes a sphere shape, as defined by its center position and radius.
    /// </summary>
    public class Sphere : IEquatable<Sphere>
    {
        /// <summary>
        /// Center and radius can only change through Set, so an equal pair of spheres stays equal
        /// only until one of them is Set again.
        /// </summary>
        private Vector3 _Center;
        private float _Radius;

        /// <summary>
        /// Non-parameterized constructor. The sphere will be initialized to
        /// have its center point at (0, 0, 0) and a zero radius.
        /// </summary>
        public Sphere()
        {
        }

        /// <summary>
        /// Creates a sphere from a <see cref="T:System.Single"/> array.
        /// </summary>
        /// <param name="source">
        /// An array containing the parameter values for the sphere. The length
        /// must be four.
        /// </param>
        public Sphere(float[] source)
        {
            // A null array or one whose length is not four is rejected by Set before any field
            // changes.
            Set(source);
        }

        /// <summary>
        /// Creates a sphere representation, given its center position and a
        /// radius.
        /// </summary>
        /// <param name="center">The center point of the sphere.</param>
        /// <param name="radius">The sphere's radius.</param>
        public Sphere(Vector3 center, float radius)
        {
            Set(center, radius);
        }

        /// <summary>
        /// Gets the sphere's center position.
        /// </summary>
        public Vector3 Center
        {
            get { return _Center; }
            private set { _Center = value; }
        }

        /// <summary>
        /// Gets the sphere's radius.
        /// </summary>
        public float Radius
        {
            get { return _Radius; }
            private set { _Radius = value; }
        }

        /// <summary>
        /// Sets the sphere's parameters.
        /// </summary>
        /// <param name="center">The center point of the sphere.</param>
        /// <param name="radius">The sphere's radius.</param>
        public void Set(Vector3 center, float radius)
        {
            Center = center;
            Radius = radius;
        }

        /// <summary>
        /// Sets the sphere's parameters.
        /// </summary>
        /// <param name="cx">The x-coordinate of the center point of the sphere.</param>
        /// <param name="cy">The y-coordinate of the center point of the sphere.</param>
        /// <param name="cz">The z-coordinate of the center point of the sphere.</param>
        /// <param name="radius">The sphere's radius.</param>
        public void Set(float cx, float cy, float cz, float radius)
        {
            Set(new Vector3(cx, cy, cz), radius);
        }

        /// <summary>
        /// Sets the sphere's parameters. 
        /// </summary>
        /// <param name="source">The sphere to copy</param>
        public void Set(Sphere source)
        {
            // Copies the values, not the instance, so later Set calls on either sphere do not
            // affect the other.
            this.Set(source.Center, source.Radius);
        }

        /// <summary>
        /// Sets the sphere's parameters, given an array of 4 floats in
        /// the form [x_cen, y_cen, z_cen, radius].
        /// </summary>
        /// <param name="source">
        /// Array containing the sphere's parameters. The length must be four.</param>
        public void Set(float[] source)
        {
            Ensure.Argument.NotNull(source);
            // Order is [x, y, z, radius]; index 3 is read as the radius, not as a fourth
            // coordinate.
            Ensure.Argument.True(source.Length == 4);

            Set(source[0], source[1], source[2], source[3]);
        }

        /// <summary>
        /// Determines whether this sphere intersects the specified plane.
        /// </summary>
        /// <param name="plane">The plane to test.</param>
        /// <returns>True if the sphere and plane intersect.</returns>
        public bool Intersection(Plane plane)
        {
            Ensure.Argument.NotNull(plane);

            // Delegates to the plane so sphere-plane overlap is defined in one place and gives the
            // same answer from either side.
            return plane.Intersection(this);
        }

        /// <summary>
        /// Determines whether this sphere intersects the specified sphere.
        /// </summary>
        /// <param name="other">The sphere to test.</param>
        /// <returns>True if the spheres intersect.</returns>
        public bool Intersection(Sphere other)
        {
            Ensure.Argument.NotNull(other);

            // Squared lengths are compared so no square root is needed. With centers 3 apart and
            // radii 1 and 2, 9 <= 9 is true, so touching spheres count as intersecting.
            Vector3 d = Center - other.Center;
            float sumRad = Radius + other.Radius;

            return d.LengthSquared <= sumRad * sumRad;
        }

        /// <summary>
        /// Determines whether this sphere intersects the specified axis aligned bounding box (AABB).
        /// </summary>
        /// <param name="aabb">The axis aligned bounding box (AABB) to test.</param>
        /// <returns>True if the sphere and box intersect.</returns>
        public bool Intersection(AABB aabb)
        {
            // Measures from the center to the nearest point of the box. On each axis the center is
            // outside at most one face, so only one branch per axis adds a term, and a center
            // inside the box adds nothing.
            Ensure.Argument.NotNull(aabb);

            // calculate the squared distance between sphere center and box

            float distSq = 0.0f;

            if (Center.X < aabb.Minimum.X)
            {
                // Example: center x = -2, box x from 0 to 4, which adds 4. With y and z inside the
                // box, a radius of 2 gives 4 <= 4, so the sphere touches the box.
                distSq += (Center.X - aabb.Minimum.X) * (Center.X - aabb.Minimum.X);
            }
            else if (Center.X > aabb.Maximum.X)
            {
                distSq += (Center.X - aabb.Maximum.X) * (Center.X - aabb.Maximum.X);
            }

            if (Center.Y < aabb.Minimum.Y)
            {
                distSq += (Center.Y - aabb.Minimum.Y) * (Center.Y - aabb.Minimum.Y);
            }
            else if (Center.Y > aabb.Maximum.Y)
            {
                distSq += (Center.Y - aabb.Maximum.Y) * (Center.Y - aabb.Maximum.Y);
            }

            if (Center.Z < aabb.Minimum.Z)
            {
                distSq += (Center.Z - aabb.Minimum.Z) * (Center.Z - aabb.Minimum.Z);
            }
            else if (Center.Z > aabb.Maximum.Z)
            {
                distSq += (Center.Z - aabb.Maximum.Z) * (Center.Z - aabb.Maximum.Z);
            }

            // check if the squared distance is less than sphere radius squared

            return distSq <= (Radius * Radius);
        }

        /// <summary>
        /// Determines whether this sphere intersects the specified frustum.
        /// </summary>
        /// <param name="frustum">The frustum (view volume) to test.</param>
        /// <returns>True if the sphere and frustum intersect.</returns>
        public bool Intersection(Frustum frustum)
        {
            Ensure.Argument.NotNull(frustum);

            // Delegates to the frustum, like the plane test above.
            return frustum.Intersection(this);
        }

        /// <summary>
        /// Returns a value indicating if the specified sphere is equal to this sphere.
        /// </summary>
        /// <param name="other">The sphere to compare with this sphere.</param>
        /// <returns>True if the spheres are equal, false otherwise.</returns>
        public override bool Equals(object other)
        {
            return this.Equals(other as Sphere);
        }

        /// <summary>
        /// Returns a value indicating if the specified sphere is equal to this sphere.
        /// </summary>
        /// <param name="other">The sphere to compare with this sphere.</param>
        /// <returns>True if the spheres are equal, false otherwise.</returns>
        public bool Equals(Sphere other)
        {
            // Exact float comparison, so spheres that differ by any rounding are unequal.
            return other != null
                && this.Center == other.Center
                && this.Radius == other.Radius;
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            // Uses the same fields as Equals, so equal spheres hash equal. The hash changes after
            // Set, so do not mutate a sphere while it is a key in a hash-based collection.
            return HashCalculationUtility.TryGetHashCode(this.Center) ^ this.Radius.GetHashCode();
        }

        /// <summary>
        /// Sets this sphere's parameters, as derived from the specified array of
        /// Points. This approach calculates the AABB that encloses the
        /// specified points and then calculates the shere's radius from it.
        /// </summary>
        /// <param name="points">The array of points.</param>
        public void Set(Vector3[] points)
        {
            // An empty array is rejected here, because points[0] seeds both the box and the
            // starting radius.
            Ensure.Argument.ArrayNotEmpty(points);
            Ensure.Argument.NotNull(points[0]);

            AABB aabb = new AABB();
            aabb.Set(points);

            // The center is the middle of the enclosing box, not the centroid. The result encloses
            // every point but is not always the smallest enclosing sphere. Example: points (0,0,0)
            // and (2,0,0) give center (1,0,0) and radius 1.
            Center = (aabb.Minimum + aabb.Maximum) * 0.5f;
            float radSq = (Center - points[0]).LengthSquared;

            // Starts at index 0 again so that every element, including the first, is checked for
            // null.
            for (int j = 0; j < points.Length; j++)
            {
                Vector3 pos = points[j];
                Ensure.Argument.NotNull(pos);

                float norm = (Center - pos).LengthSquared;

                if (norm > radSq)
                {
                    radSq = norm;
                }
            }

            // The square root is taken once, after the largest squared distance is known.
            Radius = (float)Math.Sqrt(radSq);
        }
    } //public class Sphere : IEquatable<Sphere>
} //namespace BraraTia.ToolDevelopmentKit.Geometry_
