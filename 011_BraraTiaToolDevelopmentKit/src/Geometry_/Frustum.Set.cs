using System;

namespace BraraTia.ToolDevelopmentKit.Geometry_
{
    public partial class Frustum
    {
        /// <summary>
        /// Sets the view volume from a vertical viewing angle in degrees and an aspect ratio.
        /// </summary>
        public void Set( float fovy, float aspect, float znear, float zfar, Matrix34 camera )
        {
            float top = znear * (float)Math.Tan( fovy * Math.PI / 360.0 );
            float right = top * aspect;
            this.Set( top, -top, -right, right, znear, zfar, camera );
        }

        /// <summary>
        /// Sets the view volume from the clipping edges on the near plane. The camera looks down its
        /// -Z axis, so Near and Far are stored as -znear and -zfar; plane normals point outwards.
        /// </summary>
        public void Set( float top, float bottom, float left, float right,
            float znear, float zfar, Matrix34 camera )
        {
            Ensure.Argument.NotNull( camera );

            this.Camera = new Matrix34( camera );
            this.Near = -znear;
            this.Far = -zfar;
            this.Top = new Plane( 0, znear, top, 0 );
            this.Bottom = new Plane( 0, -znear, -bottom, 0 );
            this.Left = new Plane( -znear, 0, -left, 0 );
            this.Right = new Plane( znear, 0, right, 0 );

            // The clip planes are the six camera-space planes moved to world space: for a view
            // matrix [R t], the normal becomes R^T n and the constant n.t + d.
            Plane[] local = { this.Top, this.Bottom, this.Left, this.Right,
                new Plane( 0, 0, 1, znear ), new Plane( 0, 0, -1, -zfar ) };
            this.clipPlanes.Clear();
            for (int i = 0; i < local.Length; ++i)
            {
                Vector3 n = local[i].Normal;
                this.clip[i] = new Plane(
                    camera.M00 * n.X + camera.M10 * n.Y + camera.M20 * n.Z,
                    camera.M01 * n.X + camera.M11 * n.Y + camera.M21 * n.Z,
                    camera.M02 * n.X + camera.M12 * n.Y + camera.M22 * n.Z,
                    n.X * camera.M03 + n.Y * camera.M13 + n.Z * camera.M23 + local[i].Constant );
                this.clipPlanes.Add( this.clip[i] );
            }

            // The bounding box holds the eight corners taken back to world space.
            Matrix34 view = new Matrix34( camera );
            view.Invert();
            float scale = zfar / znear;
            Vector3[] corners = new Vector3[8];
            for (int i = 0; i < 8; ++i)
            {
                float s = ( i < 4 ) ? 1.0f : scale;
                corners[i] = view * new Vector3( ( ( i & 1 ) == 0 ? left : right ) * s,
                    ( ( i & 2 ) == 0 ? bottom : top ) * s, -znear * s );
            }
            this.boundingBox.Set( corners );
        }
    }
}
