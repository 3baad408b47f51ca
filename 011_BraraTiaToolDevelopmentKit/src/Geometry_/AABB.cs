using System;

namespace BraraTia.ToolDevelopmentKit.Geometry_
{
    /// <summary>
    /// Representes an axis aligned bounning box (AABB), as defined by its minumum and
    /// maximum corner points.
    /// </summary>
    public class AABB : IEquatable<AABB>
    {
        /// <summary>
        /// The box is only ordered (minimum &lt;= maximum per axis) when it was built through a
        /// normalizing Set or from points. The intersection tests assume this order.
        /// </summary>
        private Vector3 _Minimum;
        private Vector3 _Maximum;

        /// <summary>
        /// Non-parameterized constructor.
        /// </summary>
        public AABB()
        {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="source">The AABB to copy.</param>
        public AABB(AABB source)
        {
            Set(source);
        }

        /// <summary>
        /// Creates an AABB from a <see cref="T:System.Single"/> array.
        /// </summary>
        /// <param name="source">
        /// An array containing the parameter values for the AABB. The length
        /// must be 6.
        /// </param>
        /// <param name="isNormalized">
        /// True if the AABB is normalized, meaning that its minimum and 
        /// maximum corners are properly ordered.
        /// </param>
        public AABB(float[] source, bool isNormalized)
        {
            // Unlike the two-vector constructor, the single-array form below assumes the values
            // are already ordered.
            Set(source, isNormalized);
        }

        /// <summary>
        /// Creates an AABB from a <see cref="T:System.Single"/> array.
        /// </summary>
        /// <param name="source">
        /// An array containing the parameter values for the AABB. The length
        /// must be 6.
        /// </param>
        /// <remarks>
        /// This version of the method assumes the AABB parameters are normalized.
        /// See the <paramref name="isNormalized"/> parameter of the 
        /// two-parameter constructor to set which is not assumed.
        /// </remarks>
        public AABB(float[] source)
        {
            // Treats the values as ordered, so the array must hold the minimum corner first.
            Set(source);
        }

        /// <summary>
        /// Creates a AABB shape, given its minimum and maximum points.
        /// </summary>
        /// <param name="minimum">The minimum point of the AABB.</param>
        /// <param name="maximum">The maximum point of the AABB.</param>
        /// <param name="isNormalized">
        /// True if the AABB is normalized, meaning that its minimum and 
        /// maximum corners are properly ordered.
        /// </param>
        public AABB(Vector3 minimum, Vector3 maximum, bool isNormalized)
        {
            Set(minimum, maximum, isNormalized);
        }

        /// <summary>
        /// Creates a AABB shape, given its minimum and maximum points.
        /// </summary>
        /// <param name="minimum">The minimum point of the AABB.</param>
        /// <param name="maximum">The maximum point of the AABB.</param>
        /// <remarks>
        /// This version of the method assumes the AABB parameters are not normalized.
        /// See the <paramref name="isNormalized"/> parameter of the 
        /// three-parameter constructor to set which is not assumed.
        /// </remarks>
        public AABB(Vector3 minimum, Vector3 maximum)
        {
            // Reorders the corners, so the two points may be passed in either order.
            Set(minimum, maximum);
        }

        /// <summary>
        /// Gets the AABB's minimum point.
        /// </summary>
        public Vector3 Minimum
        {
            get { return _Minimum; }
            private set { _Minimum = value; }
        }

        /// <summary>
        /// Gets the AABB's maximum point.
        /// </summary>
        public Vector3 Maximum
        {
            get { return _Maximum; }
            private set { _Maximum = value; }
        }

        /// <summary>
        /// Sets the AABB's parameters.
        /// </summary>
        /// <param name="minimum">The minimum point of the AABB.</param>
        /// <param name="maximum">The maximum point of the AABB.</param>
        /// <param name="isNormalized">
        /// True if the AABB is normalized, meaning that its minimum and 
        /// maximum corners are properly ordered.
        /// </param>
        public void Set(Vector3 minimum, Vector3 maximum, bool isNormalized)
        {
            Ensure.Argument.NotNull(minimum);
            Ensure.Argument.NotNull(maximum);

            // Both corners are stored before Normalize runs, because Normalize reads them back
            // from the properties.
            Minimum = minimum;
            Maximum = maximum;

            if (!isNormalized)
            {
                Normalize();
            }
        }

        /// <summary>
        /// Sets the AABB's parameters.
        /// </summary>
        /// <param name="minimum">The minimum point of the AABB.</param>
        /// <param name="maximum">The maximum point of the AABB.</param>
        /// <remarks>
        /// This version of the method assumes the AABB parameters are not normalized.
        /// See the <paramref name="isNormalized"/> parameter of the three-parameter
        /// version to set which is not assumed.
        /// </remarks>
        public void Set(Vector3 minimum, Vector3 maximum)
        {
            Set(minimum, maximum, false);
        }

        /// <summary>
        /// Sets the AABB's parameters, given an array of 6 floats in the form
        /// [x_min, y_min, z_min, x_max, y_max, z_max]
        /// </summary>
        /// <param name="source">
        /// Array containing the AABB's parameters. The length must be six.</param>
        /// <param name="isNormalized">True if the coordinates are normalized.</param>
        public void Set(float[] source, bool isNormalized)
        {
            Ensure.Argument.NotNull(source);
            // Order is [minimum x, y, z, maximum x, y, z]. Any other length is rejected before any
            // field changes.
            Ensure.Argument.True(source.Length == 6);

            Set(new Vector3(source[0], source[1], source[2]),
                new Vector3(source[3], source[4], source[5]),
                isNormalized);
        }

        /// <summary>
        /// Sets the AABB's parameters, given an array of 6 floats in the form
        /// [x_min, y_min, z_min, x_max, y_max, z_max].   This version of the method
        /// assumes the parameters are normalized.
        /// </summary>
        /// <param name="source">
        /// Array containing the AABB's parameters. The length must be six.</param>
        public void Set(float[] source)
        {
            Set(source, true);
        }

        /// <summary>
        /// Sets the AABB's parameters. 
        /// </summary>
        /// <param name="source">The AABB to copy.</param>
        public void Set(AABB source)
        {
            // Copies the corners exactly as stored, without reordering.
            Set(source.Minimum, source.Maximum, true);
        }

        /// <summary>
        /// Sets this AABB's minimum and maximum parameters, as derived from the
        /// specified array of points.
        /// </summary>
        /// <param name="points">The array of points.</param>
        public void Set(Vector3[] points)
        {
            // An empty array is rejected, because the first point seeds both corners.
            Ensure.Argument.ArrayNotEmpty(points);
            Ensure.Argument.NotNull(points[0]);

            // Separate vectors are created for the two corners, so updating one corner's
            // components leaves the other unchanged.
            Minimum = new Vector3(points[0].X, points[0].Y, points[0].Z);
            Maximum = new Vector3(points[0].X, points[0].Y, points[0].Z);

            for (int i = 0; i < points.Length; i++)
            {
                Vector3 pos = points[i];
                Ensure.Argument.NotNull(pos);

                if (pos.X < Minimum.X)
                {
                    Minimum.X = pos.X;
                }
                else if (pos.X > Maximum.X)
                {
                    Maximum.X = pos.X;
                }

                if (pos.Y < Minimum.Y)
                {
                    Minimum.Y = pos.Y;
                }
                else if (pos.Y > Maximum.Y)
                {
                    Maximum.Y = pos.Y;
                }

                if (pos.Z < Minimum.Z)
                {
                    Minimum.Z = pos.Z;
                }
                else if (pos.Z > Maximum.Z)
                {
                    Maximum.Z = pos.Z;
                }
            }
        }

        /// <summary>
        /// Sets an AABB to the tightest bound for the specified AABB after it
        /// has been transformed with the specified transform matrix.
        /// </summary>
        /// <param name="box">The source AABB.</param>
        /// <param name="transform">The rigid body transform.</param>
        public void Set(AABB box, Matrix34 transform)
        {
            // Each output axis starts from the X column times the minimum and maximum x plus the
            // translation. The smaller of the two becomes the lower bound. Only local variables
            // are written until the end, so box may be this same instance.
            float minX = transform.M00 * box.Minimum.X + transform.M03;
            float minY = transform.M10 * box.Minimum.X + transform.M13;
            float minZ = transform.M20 * box.Minimum.X + transform.M23;
            float maxX = transform.M00 * box.Maximum.X + transform.M03;
            float maxY = transform.M10 * box.Maximum.X + transform.M13;
            float maxZ = transform.M20 * box.Maximum.X + transform.M23;
            float tmp;

            if (minX > maxX)
            {
                tmp = minX;
                minX = maxX;
                maxX = tmp;
            }

            if (minY > maxY)
            {
                tmp = minY;
                minY = maxY;
                maxY = tmp;
            }

            if (minZ > maxZ)
            {
                tmp = minZ;
                minZ = maxZ;
                maxZ = tmp;
            }

            // For every matrix entry, adding the smaller of entry*min and entry*max to the lower
            // bound, and the larger to the upper bound, gives the tight range on that axis.
            // Example: M01 = -1 and y from 1 to 3 give -1 and -3, so -3 goes to the lower bound
            // and -1 to the upper bound.
            float tmp1 = transform.M01 * box.Minimum.Y;
            float tmp2 = transform.M01 * box.Maximum.Y;

            if (tmp1 < tmp2)
            {
                minX += tmp1;
                maxX += tmp2;
            }
            else
            {
                minX += tmp2;
                maxX += tmp1;
            }

            tmp1 = transform.M11 * box.Minimum.Y;
            tmp2 = transform.M11 * box.Maximum.Y;

            if (tmp1 < tmp2)
            {
                minY += tmp1;
                maxY += tmp2;
            }
            else
            {
                minY += tmp2;
                maxY += tmp1;
            }

            tmp1 = transform.M21 * box.Minimum.Y;
            tmp2 = transform.M21 * box.Maximum.Y;

            if (tmp1 < tmp2)
            {
                minZ += tmp1;
                maxZ += tmp2;
            }
            else
            {
                minZ += tmp2;
                maxZ += tmp1;
            }

            tmp1 = transform.M02 * box.Minimum.Z;
            tmp2 = transform.M02 * box.Maximum.Z;

            if (tmp1 < tmp2)
            {
                minX += tmp1;
                maxX += tmp2;
            }
            else
            {
                minX += tmp2;
                maxX += tmp1;
            }

            tmp1 = transform.M12 * box.Minimum.Z;
            tmp2 = transform.M12 * box.Maximum.Z;

            if (tmp1 < tmp2)
            {
                minY += tmp1;
                maxY += tmp2;
            }
            else
            {
                minY += tmp2;
                maxY += tmp1;
            }

            tmp1 = transform.M22 * box.Minimum.Z;
            tmp2 = transform.M22 * box.Maximum.Z;

            if (tmp1 < tmp2)
            {
                minZ += tmp1;
                maxZ += tmp2;
            }
            else
            {
                minZ += tmp2;
                maxZ += tmp1;
            }

            // The result is ordered by construction, so no Normalize call is needed.
            Minimum = new Vector3(minX, minY, minZ);
            Maximum = new Vector3(maxX, maxY, maxZ);
        }

        /// <summary>
        /// Determines whether this AABB intersects the specified plane.
        /// </summary>
        /// <param name="plane">The plane to test.</param>
        /// <returns>True if the AABB and plane intersect.</returns>
        public bool Intersection(Plane plane)
        {
            Ensure.Argument.NotNull(plane);

            return plane.Intersection(this);
        }

        /// <summary>
        /// Determines whether this AABB intersects the specified sphere.
        /// </summary>
        /// <param name="sphere">The sphere to test.</param>
        /// <returns>True if the AABB and sphere intersect.</returns>
        public bool Intersection(Sphere sphere)
        {
            Ensure.Argument.NotNull(sphere);

            return sphere.Intersection(this);
        }

        /// <summary>
        /// Determines whether this AABB intersects the specified axis aligned bounding box (AABB).
        /// </summary>
        /// <param name="other">The axis aligned bounding box (AABB).</param>
        /// <returns>True if the boxes utersect.</returns>
        public bool Intersection(AABB other)
        {
            // Separating-axis test on each axis. Any gap on one axis means no overlap. Equal faces
            // do not return false, so boxes that share only a face or an edge count as
            // intersecting.
            if (this.Minimum.X > other.Maximum.X)
            {
                return false;
            }

            if (this.Maximum.X < other.Minimum.X)
            {
                return false;
            }

            if (this.Minimum.Y > other.Maximum.Y)
            {
                return false;
            }
            
            if (this.Maximum.Y < other.Minimum.Y)
            {
                return false;
            }

            if (this.Minimum.Z > other.Maximum.Z)
            {
                return false;
            }

            if (this.Maximum.Z < other.Minimum.Z)
            {
                return false;
            }
 
            return true;
        }

        /// <summary>
        /// Determines whether this AABB intersects the specified frustum.
        /// </summary>
        /// <param name="frustum">The frustum (view volume) to test.</param>
        /// <returns>True if the AABB and frustum intersect.</returns>
        public bool Intersection(Frustum frustum)
        {
            Ensure.Argument.NotNull(frustum);

            return frustum.Intersection(this);
        }

        /// <summary>
        /// Determines whether this AABB intersects the specified frustum.
        /// </summary>
        /// <param name="frustum">The frustum (view volume) to test.</param>
        /// <returns>True if the AABB and frustum intersect.</returns>
        public IntersectionResult IntersectEx(Frustum frustum)
        {
            Ensure.Argument.NotNull(frustum);

            // Returns the frustum's detailed result rather than a plain bool.
            return frustum.IntersectEx(this);
        }

        /// <summary>
        /// Returns a value indicating if the specified AABB is equal to this AABB.
        /// </summary>
        /// <param name="obj">The AABB to compare with this AABB.</param>
        /// <returns>True if the AABBs are equal, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as AABB);
        }

        /// <summary>
        /// Returns a value indicating if the specified AABB is equal to this AABB.
        /// </summary>
        /// <param name="other">The AABB to compare with this AABB.</param>
        /// <returns>True if the AABBs are equal, false otherwise.</returns>
        public bool Equals(AABB other)
        {
            // Exact float comparison of both corners.
            return other != null
                && this.Minimum == other.Minimum
                && this.Maximum == other.Maximum;
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            // Matches the fields used by Equals. The hash changes whenever Set is called.
            return HashCalculationUtility.TryGetHashCode(this.Minimum) ^ HashCalculationUtility.TryGetHashCode(this.Maximum);
        }

        /// <summary>
        /// Rearranges the parameters so the minum point is actually the minimum with respect
        /// to all 3 dimensions and the maximum point is actually the maximum with respect to all
        /// 3 dimensions.
        /// </summary>
        private void Normalize()
        {
            // Both original corners are read into locals first, because Minimum is overwritten
            // before Maximum is computed.
            Vector3 minimum = this.Minimum;
            Vector3 maximum = this.Maximum;

            this.Minimum = new Vector3(
                Math.Min(minimum.X, maximum.X),
                Math.Min(minimum.Y, maximum.Y),
                Math.Min(minimum.Z, maximum.Z));

            this.Maximum = new Vector3(
                Math.Max(minimum.X, maximum.X),
                Math.Max(minimum.Y, maximum.Y),
                Math.Max(minimum.Z, maximum.Z));
        }
    } //public class AABB : IEquatable<AABB>
} //namespace BraraTia.ToolDevelopmentKit.Geometry_
