/*
 * Computes squared distances between pairs of 3D primitives: points, lines, rays, segments,
 * planes, spheres, polylines and axis-aligned boxes. Most pairs have a short overload that
 * discards the out values, and a full one that also reports where the minimum occurs, either as a
 * parameter along each primitive or as the closest point. The point-to-ray and point-to-segment
 * queries build on the point-to-line projection, and the polyline query runs point-to-segment on
 * each edge. Queries between two primitives solve for both parameters and then clamp them to the
 * ends of rays and segments. Squared values are returned so callers can compare distances without
 * a square root.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.Geometry_
{
    public class GeometryTester
    {
        #region Methods (Point <-> Line)

        public static float DistanceSquared(Vector3 point, Line3 line)
        {
            float t;

            return DistanceSquared(point, line, out t);
        }

        /// <summary>
        /// t = Direction·(point − Origin) is the signed distance of the foot along the line when
        /// Direction has unit length, and the result is the squared length from point to that foot.
        /// Example: origin (0,0,0), direction (1,0,0) and point (3,4,0) give t = 3, closest (3,0,0)
        /// and a result of 16.
        /// </summary>
        public static float DistanceSquared(Vector3 point, Line3 line, out float t)
        {
            Ensure.Argument.NotNull(point);
            Ensure.Argument.NotNull(line);

            // Project the point onto the line.
            Vector3 diff = point - line.Origin;

            t = line.Direction.Dot(diff);

            Vector3 closest = line.Origin + line.Direction * t;

            // Use the distance between the point and the closest point.
            Vector3 difference = point - closest;

            return difference.LengthSquared;
        }

        #endregion

        #region Methods (Point <-> Ray)

        public static float DistanceSquared(Vector3 point, Ray3 ray)
        {
            float t;

            return DistanceSquared(point, ray, out t);
        }

        /// <summary>
        /// Solves against the ray's supporting line and then clamps. A negative t means the foot
        /// lies behind the origin, so the origin itself is nearest and t becomes 0. Example: a ray
        /// from (0,0,0) along (1,0,0) and the point (−2,1,0) give a line t of −2, so the result is
        /// |(−2,1,0)|² = 5 with t = 0.
        /// </summary>
        public static float DistanceSquared(Vector3 point, Ray3 ray, out float t)
        {
            Ensure.Argument.NotNull(point);
            Ensure.Argument.NotNull(ray);

            // Project the point onto the ray.
            float result = DistanceSquared(point, new Line3(ray.Origin, ray.Direction, true), out t);

            // Clamp the projection to the ray, then calculate
            // the distance.
            if (t < 0.0f)
            {
                t = 0.0f;

                Vector3 temp = point - ray.Origin;

                result = temp.LengthSquared;
            }

            return result;
        }

        #endregion

        #region Methods (Point <-> Segment)

        public static float DistanceSquared(Vector3 point, Segment3 segment)
        {
            float t = 0; // Parameter.

            return DistanceSquared(point, segment, out t);
        }

        /// <summary>
        /// Compares the raw projection t with the segment's length, so the clamps rely on the line
        /// built by Set starting at Point0 with unit direction toward Point1. On return t is on a
        /// 0..1 scale: 0 at Point0, 1 at Point1, and otherwise the projected distance divided by
        /// length.
        /// </summary>
        public static float DistanceSquared(Vector3 point, Segment3 segment, out float t)
        {
            Ensure.Argument.NotNull(point);
            Ensure.Argument.NotNull(segment);

            // Construct a line.
            Line3 line = new Line3();
            line.Set(segment);

            // Get the length of the segment.
            float length = (segment.Point0 - segment.Point1).Length;

            // Project the point.
            float result = DistanceSquared(point, line, out t);

            // Check to see what part of the segment is closest.
            if (t < 0.0f)
            {
                t = 0.0f;

                Vector3 temp = point - segment.Point0;
                result = temp.LengthSquared;
            }
            else if (t > length)
            {
                // Past Point1 the far endpoint is nearest, and t is set to 1 rather than length so
                // that it matches the normalized scale.
                t = 1.0f;

                Vector3 temp = point - segment.Point1;
                result = temp.LengthSquared;
            }
            else
            {
                // For an interior foot, the distance along the line becomes a fraction. Example:
                // segment (0,0,0)-(4,0,0) and point (1,2,0) give t = 1, then 0.25, with a result
                // of 4.
                t /= length;
            }

            return result;
        }

        #endregion

        #region Methods (Point <-> Plane)

        public static float DistanceSquared(Vector3 point, Plane plane)
        {
            Vector3 q;

            return DistanceSquared(point, plane, out q);
        }

        /// <summary>
        /// Treats the value of plane.Test as a signed distance along Normal, so q = point −
        /// Normal·distance is the foot of the perpendicular. Squaring drops the sign, so a point on
        /// either side gets the same result. Example: with Normal (0,0,1) and Test returning 3 for
        /// (1,2,3), q = (1,2,0) and the result is 9.
        /// </summary>
        public static float DistanceSquared(Vector3 point, Plane plane, out Vector3 q)
        {
            Ensure.Argument.NotNull(point);
            Ensure.Argument.NotNull(plane);

            // Calculate the distance.
            float distance = plane.Test(point);

            // Create a projection of the point onto tha plane.
            q = point - plane.Normal * distance;

            // Return distance.
            return distance * distance;
        }

        #endregion

        #region Methods (Sphere <-> Plane)

        /// <summary>
        /// While the center's signed distance lies within ±Radius the sphere touches or crosses the
        /// plane, and the result is 0. Outside that band, the radius is taken off on the matching
        /// side. Example: distance 5 and radius 2 give (5−2)² = 9, and distance −5 gives (−5+2)² =
        /// 9.
        /// </summary>
        public static float DistanceSquared(Sphere sphere, Plane plane)
        {
            Ensure.Argument.NotNull(sphere);
            Ensure.Argument.NotNull(plane);

            float distance = plane.Test(sphere.Center);

            if (distance > sphere.Radius)
            {
                return ((distance - sphere.Radius) * (distance - sphere.Radius));
            }
            else if (distance < -sphere.Radius)
            {
                return ((distance + sphere.Radius) * (distance + sphere.Radius));
            }

            return 0.0f;
        }

        #endregion

        #region Methods (Point <-> Polyline)

        /// <summary>
        /// Returns the minimum over consecutive edges points[i]–points[i+1], seeded with the first
        /// edge. Points[1] is read unconditionally, so Points needs at least two entries, and count
        /// is the number of edges. The dx/dy/dz pairs hold each endpoint's offset from point and
        /// slide forward one vertex per iteration, so each vertex's offset is computed once.
        /// </summary>
        public static float DistanceSquared(Vector3 point, Polyline polyline)
        {
            Ensure.Argument.NotNull(point);
            Ensure.Argument.NotNull(polyline);

            Vector3[] points = polyline.Points;
            int count = points.Length - 1;

            float dx0 = points[0].X - point.X;
            float dy0 = points[0].Y - point.Y;
            float dz0 = points[0].Z - point.Z;

            float dx1 = points[1].X - point.X;
            float dy1 = points[1].Y - point.Y;
            float dz1 = points[1].Z - point.Z;

            var segment = new Segment3(points[0], points[1]);

            float result = DistanceSquared(point, segment);

            for (int i = 1; i < count; ++i)
            {
                dx0 = dx1;
                dy0 = dy1;
                dz0 = dz1;

                dx1 = points[i + 1].X - point.X;
                dy1 = points[i + 1].Y - point.Y;
                dz1 = points[i + 1].Z - point.Z;

                // Skip a segment when on one axis both endpoints lie on the same side of the point
                // and both are already at least the current best away; a
                // segment skipped here is never measured.
                if (dx0 * dx0 >= result && dx1 * dx1 >= result && dx0 * dx1 > 0)
                {
                    continue;
                }

                // The same test is applied to Y and Z. It holds because every point of an edge
                // lies between its endpoints on each axis: when both endpoints are on one side
                // with a squared gap of at least result, no point of the edge is nearer than the
                // current best.
                if (dy0 * dy0 >= result && dy1 * dy1 >= result && dy0 * dy1 > 0)
                {
                    continue;
                }

                if (dz0 * dz0 >= result && dz1 * dz1 >= result && dz0 * dz1 > 0)
                {
                    continue;
                }

                segment.Set(points[i], points[i + 1]);
                float temp = DistanceSquared(point, segment);

                if (temp < result)
                {
                    result = temp;
                }
            }

            return result;
        }

        #endregion

        #region Methods (Point <-> AABB)

        public static float DistanceSquared(Vector3 point, AABB box)
        {
            Vector3 q;

            return DistanceSquared(point, box, out q);
        }

        /// <summary>
        /// Clamps each coordinate of point into [Minimum, Maximum] on its own, so q is the nearest
        /// point of the box, and each clamped axis adds its squared gap. A point inside the box
        /// gets 0, with q equal to point. Example: box (0,0,0)-(2,1,1) and point (5,0.5,−1) give q
        /// = (2,0.5,0) and a result of 3² + 1² = 10.
        /// </summary>
        public static float DistanceSquared(Vector3 point, AABB box, out Vector3 q)
        {
            float distance = 0;

            float xc, yc, zc;

            xc = point.X;
            if (xc < box.Minimum.X)
            {
                distance += (box.Minimum.X - xc) * (box.Minimum.X - xc);
                xc = box.Minimum.X;
            }
            else if (xc > box.Maximum.X)
            {
                distance += (box.Maximum.X - xc) * (box.Maximum.X - xc);
                xc = box.Maximum.X;
            }

            yc = point.Y;
            if (yc < box.Minimum.Y)
            {
                distance += (box.Minimum.Y - yc) * (box.Minimum.Y - yc);
                yc = box.Minimum.Y;
            }
            else if (yc > box.Maximum.Y)
            {
                distance += (box.Maximum.Y - yc) * (box.Maximum.Y - yc);
                yc = box.Maximum.Y;
            }

            zc = point.Z;
            if (zc < box.Minimum.Z)
            {
                distance += (box.Minimum.Z - zc) * (box.Minimum.Z - zc);
                zc = box.Minimum.Z;
            }
            else if (zc > box.Maximum.Z)
            {
                distance += (box.Maximum.Z - zc) * (box.Maximum.Z - zc);
                zc = box.Maximum.Z;
            }

            q = new Vector3(xc, yc, zc);

            return distance;
        }

        #endregion

        #region Methods (Line <-> Line)

        public static float DistanceSquared(Line3 line0, Line3 line1)
        {
            float s0, s1;

            return DistanceSquared(line0, line1, out s0, out s1);
        }

        /// <summary>
        /// With unit directions D0 and D1, the minimizing parameters solve a 2x2 system whose
        /// determinant is 1 − (D0·D1)². s locates the point on line0 and t the point on line1, and
        /// the result is |(O0 + s·D0) − (O1 + t·D1)|².
        /// </summary>
        public static float DistanceSquared(Line3 line0, Line3 line1, out float s, out float t)
        {
            Vector3 diff = line0.Origin - line1.Origin;

            float dir0 = line0.Direction.Dot(line1.Direction);
            float dir1 = line0.Direction.Dot(diff);
            float dir2 = line1.Direction.Dot(diff);

            float squaredDistance = diff.LengthSquared;

            double det = 1.0 - dir0 * dir0;

            // Near-parallel lines: any point pairs equally, so s is fixed at 0 and the distance is
            // measured from line0's origin to its projection on line1.
            if (det < float.Epsilon)
            {
                s = 0.0f;
                // t projects line0's origin onto line1. By Pythagoras the squared distance is
                // |diff|² − dir2², and Math.Abs keeps rounding from returning a small negative
                // value.
                t = dir2;

                return Math.Abs(squaredDistance - dir2 * dir2);
            }

            // Example: line0 through (0,0,0) along (1,0,0) and line1 through (0,1,1) along (0,1,0)
            // give dir0 = 0, dir1 = 0, dir2 = −1 and det = 1. So s = 0, t = −1, closest =
            // (0,0,−1), and the result is 1.
            double invDet = 1.0 / det;
            s = (float)((dir0 * dir2 - dir1) * invDet);
            t = (float)((dir2 - dir0 * dir1) * invDet);

            Vector3 diff0 = line0.Direction * s;
            Vector3 diff1 = line1.Direction * t;

            Vector3 closest = diff0 - diff1;
            closest += diff;

            return closest.LengthSquared;
        }

        #endregion

        #region Methods (Segment <-> Segment)

        public static float DistanceSquared(Segment3 segment0, Segment3 segment1)
        {
            float s, t;

            return DistanceSquared(segment0, segment1, out s, out t);
        }

        /// <summary>
        /// Uses unnormalized edge vectors, so s and t run from 0 at Point0 to 1 at Point1 of each
        /// segment. Each parameter is carried as a numerator (tmpS0, tmpT0) over a denominator
        /// (tmpS1, tmpT1), so a clamp can replace both together, and the division happens once at
        /// the end.
        /// </summary>
        public static float DistanceSquared(Segment3 segment0, Segment3 segment1, out float s, out float t)
        {
            // Calculate direction vectors.
            Vector3 ldir0 = segment0.Point1 - segment0.Point0;
            Vector3 ldir1 = segment1.Point1 - segment1.Point0;

            Vector3 diff = segment0.Point0 - segment1.Point0;

            // Dot products of direction vectors.
            float dir0 = ldir0.LengthSquared;
            float dir1 = ldir0.Dot(ldir1);
            float dir2 = ldir1.LengthSquared;

            float dir3 = ldir0.Dot(diff);
            float dir4 = ldir1.Dot(diff);

            float det = dir0 * dir2 - dir1 * dir1;

            // Both denominators start as det. The parallel branch and the clamps below overwrite
            // them wherever a parameter is recomputed on another scale.
            float tmpS0, tmpS1 = det;
            float tmpT0, tmpT1 = det;

            if (det < float.Epsilon)
            {
                // Segments are parallel.
                tmpS0 = 0.0f;
                tmpS1 = 1.0f;
                tmpT0 = dir4;
                tmpT1 = dir2;
            }
            else
            {
                tmpS0 = dir1 * dir4 - dir2 * dir3;
                tmpT0 = dir0 * dir4 - dir1 * dir3;

                if (tmpS0 < 0.0f)
                {
                    // With s below 0, s is clamped to Point0 and t becomes dir4/dir2, the
                    // projection of segment0.Point0 onto segment1.
                    tmpS0 = 0.0f;
                    tmpT0 = dir4;
                    tmpT1 = dir2;
                }
                else if (tmpS0 > tmpS1)
                {
                    // With s above 1 (numerator beyond det), s is clamped to Point1 and t becomes
                    // (dir4 + dir1)/dir2, the projection of segment0.Point1 onto segment1.
                    tmpS0 = tmpS1;
                    tmpT0 = dir4 + dir1;
                    tmpT1 = dir2;
                }
            }

            if (tmpT0 < 0.0f)
            {
                // With t below 0, segment1 is pinned to its Point0. s is recomputed as −dir3/dir0,
                // the projection of that point onto segment0, and clamped to 0..1 again.
                tmpT0 = 0.0f;

                if (-dir3 < 0.0f)
                {
                    tmpS0 = 0.0f;
                }
                else if (-dir3 > dir0)
                {
                    tmpS0 = tmpS1;
                }
                else
                {
                    tmpS0 = -dir3;
                    tmpS1 = dir0;
                }
            }
            else if (tmpT0 > tmpT1)
            {
                // With t above 1, segment1 is pinned to its Point1. s is recomputed from (dir1 −
                // dir3)/dir0 with the same clamp.
                tmpT0 = tmpT1;

                if (-dir3 + dir1 < 0.0f)
                {
                    tmpS0 = 0.0f;
                }
                else if (-dir3 + dir1 > dir0)
                {
                    tmpS0 = tmpS1;
                }
                else
                {
                    tmpS0 = -dir3 + dir1;
                    tmpS1 = dir0;
                }
            }

            // A numerator below float.Epsilon in magnitude gives 0 without dividing. A
            // zero-over-zero pair, such as one from a zero-length segment, therefore yields 0.
            s = (Math.Abs(tmpS0) < float.Epsilon) ? 0.0f : tmpS0 / tmpS1;
            t = (Math.Abs(tmpT0) < float.Epsilon) ? 0.0f : tmpT0 / tmpT1;

            // (segment0.P0 + ldir0 * s) - (segment1.P0 + ldir1 * t)
            Vector3 closest = diff + ldir0 * s - ldir1 * t;

            return closest.LengthSquared;
        }

        #endregion

        #region Methods (Line <-> Ray)

        public static float DistanceSquared(Line3 line, Ray3 ray)
        {
            float s, t;

            return DistanceSquared(line, ray, out s, out t);
        }

        /// <summary>
        /// The line parameter s is unbounded, and the ray parameter t must be non-negative. In the
        /// near-parallel case, s is fixed at 0 and t = qt2 projects the line's origin onto the ray.
        /// </summary>
        public static float DistanceSquared(Line3 line, Ray3 ray, out float s, out float t)
        {
            Vector3 diff = line.Origin - ray.Origin;

            float qt0 = line.Direction.Dot(ray.Direction);
            float qt1 = line.Direction.Dot(diff);
            float qt2 = ray.Direction.Dot(diff);

            double det = 1.0f - qt0 * qt0;

            float tmpS0, tmpS1;
            float tmpT0, tmpT1;

            if (det < float.Epsilon)
            {
                tmpS0 = 0.0f;
                tmpT0 = qt2;
                tmpT1 = 1.0f;
                tmpS1 = 1.0f;
            }
            else
            {
                tmpS0 = qt0 * qt2 - qt1;
                tmpT0 = qt2 - qt0 * qt1;
                tmpS1 = tmpT1 = (float)det;
            }

            if (tmpT0 < 0.0f)
            {
                // When the foot lies behind the ray origin, t is clamped to 0, and s = −qt1
                // projects the ray origin onto the line.
                tmpT0 = 0.0f;
                tmpS0 = -qt1;
                tmpS1 = 1.0f;
            }

            s = tmpS0 / tmpS1;
            t = tmpT0 / tmpT1;

            // (line.Origin + line.Direction * s) - (ray.Origin + ray.Direction * t)
            Vector3 closestDiff = line.Origin + line.Direction * s - (ray.Origin + ray.Direction * t);

            return closestDiff.LengthSquared;
        }

        #endregion

        #region Methods (Line <-> Segment)

        public static float DistanceSquared(Line3 line, Segment3 segment)
        {
            float s, t;

            return DistanceSquared(line, segment, out s, out t);
        }

        /// <summary>
        /// The line parameter s is free, and the segment parameter t runs 0..1 over the
        /// unnormalized edge ldir, so det = |ldir|² − (D0·ldir)². In the parallel branch, s = 0 and
        /// t = dir3/dir1 projects the line's origin onto the segment.
        /// </summary>
        public static float DistanceSquared(Line3 line, Segment3 segment, out float s, out float t)
        {
            // line.Direction = D0.
            // ldir = D1.
            Vector3 ldir = segment.Point1 - segment.Point0;

            Vector3 diff = line.Origin - segment.Point0;

            float dir0 = line.Direction.Dot(ldir);
            float dir1 = ldir.LengthSquared;

            float dir2 = line.Direction.Dot(diff);
            float dir3 = ldir.Dot(diff);

            double det = dir1 - dir0 * dir0;

            float tmpS0, tmpS1;
            float tmpT0, tmpT1;

            if (det < 1.401298464324817E-45)
            {
                // Line and segment are parallel.

                tmpS0 = 0.0f;
                tmpT0 = dir3;
                tmpS1 = 1.0f;
                tmpT1 = dir1;
            }
            else
            {
                // Line and segment are not parallel.

                tmpS0 = dir0 * dir3 - dir1 * dir2;
                tmpT0 = dir3 - dir0 * dir2;
                tmpS1 = tmpT1 = (float)det;
            }

            // Clamp t to the segment. If t changed because of
            // the clamp, s needs to be re-computed.
            if (tmpT0 < 0.0f)
            {
                tmpT0 = 0.0f;
                // When t is clamped to Point0, s = −dir2 projects Point0 onto the line. Example: a
                // line through (0,0,0) along (1,0,0) and segment (2,1,0)-(3,1,0) are parallel,
                // giving t = −2 → 0, s = 2 and a result of 1.
                tmpS0 = -dir2;
                tmpS1 = 1.0f;
            }
            else if (tmpT0 > tmpT1)
            {
                tmpT0 = tmpT1;
                // When t is clamped to Point1, s = dir0 − dir2 = D0·(Point1 − Origin) projects
                // Point1 onto the line.
                tmpS0 = -dir2 + dir0;
                tmpS1 = 1.0f;
            }

            s = tmpS0 / tmpS1;
            t = tmpT0 / tmpT1;

            // (line.Origin + s*D0) - (segment.Point0 + t*D1)
            Vector3 closest = line.Origin + line.Direction * s - (segment.Point0 + ldir * t);

            return closest.LengthSquared;
        }

        #endregion

        #region Methods (Ray <-> Ray)

        public static float DistanceSquared(Ray3 ray0, Ray3 ray1)
        {
            float s, t;

            return DistanceSquared(ray0, ray1, out s, out t);
        }

        /// <summary>
        /// Both parameters must be non-negative. A negative s pins ray0 to its origin, and t
        /// becomes dir2, that origin's projection onto ray1. A negative t then pins ray1 to its
        /// origin, and s becomes −dir1 when that projection onto ray0 is non-negative, or 0
        /// otherwise.
        /// </summary>
        public static float DistanceSquared(Ray3 ray0, Ray3 ray1, out float s, out float t)
        {
            Vector3 diff = ray0.Origin - ray1.Origin;

            var dir0 = ray0.Direction.Dot(ray1.Direction);
            var dir1 = ray0.Direction.Dot(diff);
            var dir2 = ray1.Direction.Dot(diff);

            var det = 1d - dir0 * dir0;

            float tmpS0, tmpS1;
            float tmpT0, tmpT1;

            if (det < float.Epsilon)
            {
                tmpS0 = 0.0f;
                tmpS1 = 1.0f;
                tmpT0 = dir2;
                tmpT1 = 1.0f;
            }
            else
            {
                tmpS0 = dir0 * dir2 - dir1;
                tmpT0 = dir2 - dir0 * dir1;
                tmpS1 = tmpT1 = (float)det;
            }

            if (tmpS0 < 0.0f)
            {
                tmpS0 = 0.0f;
                tmpT0 = dir2;
                tmpT1 = 1.0f;
            }

            if (tmpT0 < 0.0f)
            {
                tmpT0 = 0.0f;

                if (-dir1 < 0.0f)
                {
                    tmpS0 = 0.0f;
                }
                else
                {
                    tmpS0 = -dir1;
                    tmpS1 = 1.0f;
                }
            }

            s = tmpS0 / tmpS1;
            t = tmpT0 / tmpT1;

            Vector3 result = ray0.Origin + ray0.Direction * s - (ray1.Origin + ray1.Direction * t);

            return result.LengthSquared;
        }

        #endregion 

        #region Methods (Ray <-> Segment)

        public static float DistanceSquared(Ray3 ray, Segment3 segment)
        {
            float s, t;

            return DistanceSquared(ray, segment, out s, out t);
        }

        /// <summary>
        /// Combines the ray rule for s (non-negative) with the segment rule for t (0..1 over ldir).
        /// When t is clamped to Point0 or Point1, s becomes that endpoint's projection onto the
        /// ray, floored at 0.
        /// </summary>
        public static float DistanceSquared(Ray3 ray, Segment3 segment, out float s, out float t)
        {
            Vector3 ldir = segment.Point1 - segment.Point0;

            Vector3 diff = ray.Origin - segment.Point0;

            float dir0 = ray.Direction.Dot(ldir);

            float dir1 = ldir.LengthSquared;

            float dir2 = ray.Direction.Dot(diff);
            float dir3 = ldir.Dot(diff);

            double det = dir1 - dir0 * dir0;

            float tmpS0, tmpS1;
            float tmpT0, tmpT1;

            if (det < float.Epsilon)
            {
                tmpS0 = 0.0f;
                tmpT0 = dir3;
                tmpS1 = 1.0f;
                tmpT1 = dir1;
            }
            else
            {
                tmpS0 = dir0 * dir3 - dir1 * dir2;
                tmpT0 = dir3 - dir0 * dir2;
                tmpS1 = tmpT1 = (float)det;
            }

            if (tmpS0 < 0.0f)
            {
                tmpS0 = 0.0f;
                // With a negative s the ray origin is nearest on the ray, and t = dir3/dir1
                // projects it onto the segment.
                tmpT0 = dir3;
                tmpT1 = dir1;
            }

            if (tmpT0 < 0.0f)
            {
                tmpT0 = 0.0f;

                if (-dir2 < 0.0f)
                {
                    tmpS0 = 0.0f;
                }
                else
                {
                    tmpS0 = -dir2;
                    tmpS1 = 1.0f;
                }
            }
            else if (tmpT0 > tmpT1)
            {
                tmpT0 = tmpT1;

                if (-dir2 + dir0 < 0.0f)
                {
                    tmpS0 = 0.0f;
                }
                else
                {
                    tmpS0 = -dir2 + dir0;
                    tmpS1 = 1.0f;
                }
            }

            s = tmpS0 / tmpS1;
            t = tmpT0 / tmpT1;

            // (ray.Origin + s * rayDir) - (segment.Point0 + t * ldir)
            Vector3 diffRayT0 = ray.Origin + ray.Direction * s - (segment.Point0 + ldir * t);

            return diffRayT0.LengthSquared;
        }

        #endregion
    }
}
