using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Geometry_
{
    /// <summary>
    /// A class representing the view volume of a three-dimensional graphics camera.
    /// </summary>
    public partial class Frustum
    {
        // ＜メンバ＞

        /// <summary>
        /// A list for clip data.
        /// </summary>
        private List<Plane> clipPlanes = new List<Plane>( );

        /// <summary>
        /// The bounding box of the view volume.
        /// </summary>
        private AABB boundingBox = new AABB( );

        /// <summary>
        /// The clip data of the view volume.
        /// </summary>
        private Plane[] clip = new Plane[6];


        /// <summary>
        /// Constructor.
        /// </summary>
        public Frustum( )
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <remarks>The range of <c>fovy</c> is (0, 180) and the range of <c>aspect</c> is (0, Inf)</remarks>
        /// <param name="fovy">The Y-axis viewing angle (in degree).</param>
        /// <param name="aspect">The aspect ratio of the view volume.</param>
        /// <param name="znear">The near clipping plane.</param>
        /// <param name="zfar">The far clipping plane.</param>
        /// <param name="camera">Points of view used in calculating the clipping data.</param>
        public Frustum( float fovy, float aspect,
            float znear, float zfar, Matrix34 camera )
        {
            this.Set( fovy, aspect, znear, zfar, camera );
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="top">The up clipping plane.</param>
        /// <param name="bottom">The bottom clipping plane.</param>
        /// <param name="left">The left clipping plane.</param>
        /// <param name="right">The right clipping plane.</param>
        /// <param name="znear">The near clipping plane.</param>
        /// <param name="zfar">The far clipping plane.</param>
        /// <param name="camera">The points of view used to calculate the clipping data.</param>
        public Frustum( float top, float bottom, float left, float right,
            float znear, float zfar, Matrix34 camera )
        {
            this.Set( top, bottom, left, right, znear, zfar, camera );
        }


        // ＜プロパティ＞

        /// <summary>
        /// Gets the list of clipping data.
        /// </summary>
        public List<Plane> ClipPlanes
        {
            get { return clipPlanes; }
        }

        // ＜メンバ＞

        /// <summary>
        /// Gets the current point of view.
        /// </summary>
        private Matrix34 Camera { get; set; }

        /// <summary>
        /// Gets the upper clipping plane.
        /// </summary>
        private Plane Top { get; set; }

        /// <summary>
        /// Gets or sets the bottom clipping plane.
        /// </summary>
        private Plane Bottom { get; set; }

        /// <summary>
        /// Gets or sets the left clipping plane.
        /// </summary>
        private Plane Left { get; set; }

        /// <summary>
        /// Gets or sets the right clipping plane.
        /// </summary>
        private Plane Right { get; set; }

        /// <summary>
        /// Gets or sets the near clipping plane.
        /// </summary>
        private float Near { get; set; }

        /// <summary>
        /// Gets or sets the far clipping plane.
        /// </summary>
        private float Far { get; set; }

        // ＜メソッド＞

        /// <summary>
        /// Determines whether the specified sphere intersects this view volume.
        /// </summary>
        /// <param name="sphere">The sphere.</param>
        /// <returns><c>false</c> - The sphere and the view volume do not intersect. / Otherwise, <c>true</c>.</returns>
        public bool Intersection( Sphere sphere )
        {
            float nv;
            Vector3 cPos = new Vector3( );

            // 視錐台のZ面より奥
            cPos.Z = Camera.M20 * sphere.Center.X
                + Camera.M21 * sphere.Center.Y
                + Camera.M22 * sphere.Center.Z
                + Camera.M23;

            // Only the camera-space depth is computed first, so a sphere wholly beyond either
            // depth limit is rejected before the Y and X rows of the camera matrix are evaluated.
            if (cPos.Z - sphere.Radius > this.Near)
            {
                return false;
            }

            // 視錐台のZ面より手前
            if (cPos.Z + sphere.Radius < this.Far)
            {
                // Together with the check above, this requires Far to be below Near in camera
                // space; the sphere survives only if its depth span [z - r, z + r] overlaps [Far,
                // Near].
                return false;
            }

            // 視錐台の上面
            cPos.Y = Camera.M10 * sphere.Center.X
                + Camera.M11 * sphere.Center.Y
                + Camera.M12 * sphere.Center.Z
                + Camera.M13;

            // Only the Y and Z normal components enter here, so the test treats the top plane as
            // passing through the camera origin with no X tilt; a result above the radius puts the
            // sphere wholly outside.
            nv = cPos.Y * this.Top.Normal.Y + cPos.Z * this.Top.Normal.Z;

            if (nv > sphere.Radius)
            {
                return false;
            }

            // 視錐台の底面
            nv = cPos.Y * this.Bottom.Normal.Y + cPos.Z * this.Bottom.Normal.Z;

            if (nv > sphere.Radius)
            {
                return false;
            }

            // 視錐台の左面
            cPos.X = Camera.M00 * sphere.Center.X
                + Camera.M01 * sphere.Center.Y
                + Camera.M02 * sphere.Center.Z
                + Camera.M03;

            // Side planes use only the X and Z components, mirroring the top and bottom tests,
            // with the same rule that a distance beyond the radius rejects.
            nv = cPos.X * this.Left.Normal.X + cPos.Z * this.Left.Normal.Z;

            if (nv > sphere.Radius)
            {
                return false;
            }

            // 視錐台の右面
            nv = cPos.X * this.Right.Normal.X + cPos.Z * this.Right.Normal.Z;

            if (nv > sphere.Radius)
            {
                return false;
            }

            // Reaching here means no single plane separated the sphere, so near the frustum
            // corners this can return true for a sphere that lies outside.
            return true;
        }


        /// <summary>
        /// Determines whether the specified AABB intersects this view volume.
        /// </summary>
        /// <param name="aabb">The AABB.</param>
        /// <returns><c>false</c> - The AABB and the view volume do not intersect. / Otherwise, <c>true</c>.</returns>
        public bool Intersection( AABB aabb )
        {
            // The cheap box-versus-box check runs first, so most distant boxes never reach the
            // per-plane loop.
            if (!this.boundingBox.Intersection( aabb ))
            {
                return false;
            }

            Vector3 intersectionPoint = new Vector3( );
            // For each plane, the corner chosen is the one furthest against the normal; if even
            // that corner tests positive, the whole box is on the outside of that plane. For
            // example, with normal (1, -1, 0) it takes Min.X, Max.Y and Min.Z.
            foreach (Plane plane in clip)
            {
                intersectionPoint.X = (plane.Normal.X >= 0) ? aabb.Minimum.X : aabb.Maximum.X;
                intersectionPoint.Y = (plane.Normal.Y >= 0) ? aabb.Minimum.Y : aabb.Maximum.Y;
                intersectionPoint.Z = (plane.Normal.Z >= 0) ? aabb.Minimum.Z : aabb.Maximum.Z;

                if (plane.Test( intersectionPoint ) > 0)
                {
                    return false;
                }
            }

            // Both early rejections are conservative, so true means "not proven outside" rather
            // than "certainly overlapping".
            return true;
        }


        /// <summary>
        /// Determines whether the specified AABB intersects this view volume.
        /// </summary>
        /// <remarks>When the shape does not intersect this view volume, returns <see cref="IntersectionResult.None" />; when the view volume contains the shape, returns <see cref="IntersectionResult.Intersect1" />; otherwise, when the shape crosses a clipping plane, returns <see cref="IntersectionResult.Intersect2" />.</remarks>
        /// <param name="box">The AABB.</param>
        /// <returns>The intersection between an AABB and a view volume.</returns>
        public IntersectionResult IntersectEx( AABB box )
        {
            Ensure.Argument.NotNull( box );

            // 交差結果(戻り値)
            IntersectionResult result = IntersectionResult.None;

            // ボックスを平面と距離判定
            Vector3 a, b;

            // 結果
            bool sameDistant;

            // Result starts as None, so a box outside the bounding box returns None without
            // visiting any plane.
            if (!boundingBox.Intersection( box ))
            {
                return result;
            }         
            // The box is assumed contained until some plane shows that it straddles.
            result = IntersectionResult.Intersect1;

            a = new Vector3( );
            b = new Vector3( );

            foreach (Plane clip in this.clip)
            {
                // a is the corner furthest against the plane normal, b the corner furthest along
                // it; the same sign rule used in Intersection(AABB) picks them.
                a.X = clip.Normal.X >= 0.0f ? box.Minimum.X : box.Maximum.X;
                a.Y = clip.Normal.Y >= 0.0f ? box.Minimum.Y : box.Maximum.Y;
                a.Z = clip.Normal.Z >= 0.0f ? box.Minimum.Z : box.Maximum.Z;

                b.X = clip.Normal.X >= 0.0f ? box.Maximum.X : box.Minimum.X;
                b.Y = clip.Normal.Y >= 0.0f ? box.Maximum.Y : box.Minimum.Y;
                b.Z = clip.Normal.Z >= 0.0f ? box.Maximum.Z : box.Minimum.Z;

                // どちらかが鑑賞者よりの場合(法線ベクトル側に対象物が移動しようとしてる場合)
                if (clip.Test( a ) > 0.0f)
                {
                    // If even corner a is on the positive side, the whole box is outside this
                    // plane, and the result is None whatever earlier planes found.
                    return IntersectionResult.None;
                }

                // 同じ鑑賞者よりの場合
                sameDistant = clip.Test( b ) > 0.0f;

                // 対象物が平面をまたいでいる場合
                if (sameDistant)
                {
                    // Once set, Intersect2 stays for the remaining planes; only a later full
                    // rejection can still change the result, to None.
                    result = IntersectionResult.Intersect2;
                }
            }

            return result;
        }
    }
}
