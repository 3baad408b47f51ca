using System;


namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// This class provides utility functions for the 4x4 matrix class.
    /// </summary>
    public static class MatrixUtility
    {
        /// <summary>
        /// Row-major order, so the index is row * 4 + column; for example row 2, column 3 gives
        /// index 11, which is "M23".
        /// </summary>
        private static readonly string[] s_PropertyNames = new[]
        {
            "M00", "M01", "M02", "M03",
            "M10", "M11", "M12", "M13",
            "M20", "M21", "M22", "M23",
            "M30", "M31", "M32", "M33"
        };


        /// <summary>
        /// Make a view matrix by viewpoint and view.
        /// </summary>
        /// <param name="mtx">Result matrix.</param>
        /// <param name="eye">Viewpoint of the matrix to make.</param>
        /// <param name="target">View of the matrix to make.</param>
        /// <param name="up">Up vector of the matrix to make.</param>
        public static void LookAt(
            Matrix34 mtx,
            Vector3 eye,
            Vector3 target,
            Vector3 up)
        {
            Ensure.Argument.NotNull(eye);
            Ensure.Argument.NotNull(target);
            Ensure.Argument.NotNull(up);
            Ensure.Argument.NotNull(mtx);

            // The z axis points from the target back to the eye, so the camera looks down its own
            // negative z axis.
            Vector3 zaxis = new Vector3(Vector3.Normalize(eye - target));
            // If up is parallel to the view direction the cross product is zero and the normalized
            // x axis is undefined.
            Vector3 xaxis = new Vector3(Vector3.Normalize(Vector3.Cross(up, zaxis)));
            // Both inputs are unit length and perpendicular, so the cross product is already unit
            // length and needs no normalize.
            Vector3 yaxis = new Vector3(Vector3.Cross(zaxis, xaxis));

            mtx[0, 0] = xaxis.X;
            mtx[0, 1] = xaxis.Y;
            mtx[0, 2] = xaxis.Z;
            // The fourth column is minus the eye dotted with each axis, which moves the eye to the
            // origin of view space.
            mtx[0, 3] = -(eye.X * xaxis.X + eye.Y * xaxis.Y + eye.Z * xaxis.Z);

            mtx[1, 0] = yaxis.X;
            mtx[1, 1] = yaxis.Y;
            mtx[1, 2] = yaxis.Z;
            mtx[1, 3] = -(eye.X * yaxis.X + eye.Y * yaxis.Y + eye.Z * yaxis.Z);

            mtx[2, 0] = zaxis.X;
            mtx[2, 1] = zaxis.Y;
            mtx[2, 2] = zaxis.Z;
            mtx[2, 3] = -(eye.X * zaxis.X + eye.Y * zaxis.Y + eye.Z * zaxis.Z);
        }

        /// <summary>
        /// Make a twist view matrix by viewpoint and view.
        /// </summary>
        /// <param name="mtx">Result matrix.</param>
        /// <param name="eye">Viewpoint of the matrix to make.</param>
        /// <param name="target">View of the matrix to make.</param>
        /// <param name="twist">Twist radian of the view.</param>
        public static void Aim(
            Matrix34 mtx,
            Vector3 eye,
            Vector3 target,
            float twist)
        {
            Ensure.Argument.NotNull(eye);
            Ensure.Argument.NotNull(target);
            Ensure.Argument.NotNull(mtx);

            // Despite its name, upvec holds the direction from the target to the eye and becomes
            // the view z axis.
            Vector3 upvec = new Vector3(eye - target);

            // When the view is straight up or down the right vector below would be zero, so a
            // fixed basis is written instead and twist is ignored.
            if (upvec.X == 0.0f && upvec.Z == 0.0f)
            {
                mtx[0, 0] = 1;
                mtx[0, 1] = 0;
                mtx[0, 2] = 0;
                mtx[0, 3] = -eye.X;
                mtx[1, 0] = 0;
                mtx[1, 1] = 0;
                mtx[2, 0] = 0;
                mtx[2, 2] = 0;

                // The sign of Y decides whether the eye is above or below the target, and this
                // flips the y and z rows.
                if (upvec.Y > 0)
                {
                    mtx[1, 2] = -1;
                    mtx[1, 3] = eye.Z;
                    mtx[2, 1] = 1;
                    mtx[2, 3] = -eye.Y;
                }
                else
                {
                    mtx[1, 2] = 1;
                    mtx[1, 3] = -eye.Z;
                    mtx[2, 1] = -1;
                    mtx[2, 3] = eye.Y;
                }
                return;
            }

            // The right vector lies in the XZ plane and is perpendicular to the view direction, so
            // the horizon stays level before the twist.
            Vector3 right = new Vector3(upvec.Z, 0, -upvec.X);

            upvec = Vector3.Normalize(upvec);
            right = Vector3.Normalize(right);
            Vector3 front = Vector3.Cross(upvec, right);

            float s = (float)Math.Sin(twist);
            float c = (float)Math.Cos(twist);

            Vector3 xaxis = new Vector3();
            Vector3 yaxis = new Vector3();

            // The x and y axes are right and front rotated by the twist angle; a twist of 0 gives
            // x = right and y = front.
            xaxis.X = s * front.X + c * right.X;
            xaxis.Y = s * front.Y;
            xaxis.Z = s * front.Z + c * right.Z;
            yaxis.X = c * front.X - s * right.X;
            yaxis.Y = c * front.Y;
            yaxis.Z = c * front.Z - s * right.Z;

            mtx[0, 0] = xaxis.X;
            mtx[0, 1] = xaxis.Y;
            mtx[0, 2] = xaxis.Z;
            mtx[0, 3] = -Vector3.Dot(eye, xaxis);

            mtx[1, 0] = yaxis.X;
            mtx[1, 1] = yaxis.Y;
            mtx[1, 2] = yaxis.Z;
            mtx[1, 3] = -Vector3.Dot(eye, yaxis);

            mtx[2, 0] = upvec.X;
            mtx[2, 1] = upvec.Y;
            mtx[2, 2] = upvec.Z;
            mtx[2, 3] = -Vector3.Dot(eye, upvec);
        }

        /// <summary>
        /// Make a view matrix with an axis specified by viewpoint and radian.
        /// </summary>
        /// <param name="mtx">Result matrix.</param>
        /// <param name="eye">Viewpoint of the matrix to make.</param>
        /// <param name="rotate">The axis specified by a radian.</param>
        public static void Rotate(
            Matrix34 mtx,
            Vector3 eye,
            Vector3 rotate)
        {
            Ensure.Argument.NotNull(eye);
            Ensure.Argument.NotNull(rotate);
            Ensure.Argument.NotNull(mtx);

            float sinx, siny, sinz;
            float cosx, cosy, cosz;
            sinx = (float)Math.Sin(rotate.X);
            siny = (float)Math.Sin(rotate.Y);
            sinz = (float)Math.Sin(rotate.Z);
            cosx = (float)Math.Cos(rotate.X);
            cosy = (float)Math.Cos(rotate.Y);
            cosz = (float)Math.Cos(rotate.Z);

            Vector3 xaxis = new Vector3();
            Vector3 yaxis = new Vector3();
            Vector3 zaxis = new Vector3();
            // The axis rows are built from the sines and cosines of all three angles, so the
            // result depends on the order the rotations are combined.
            xaxis.X = sinx * siny * sinz + cosy * cosz;
            xaxis.Y = cosx * sinz;
            xaxis.Z = sinx * cosy * sinz - siny * cosz;
            yaxis.X = sinx * siny * cosz - cosy * sinz;
            yaxis.Y = cosx * cosz;
            yaxis.Z = sinx * cosy * cosz + siny * sinz;
            zaxis.X = cosx * siny;
            zaxis.Y = -sinx;
            zaxis.Z = cosx * cosy;

            mtx[0, 0] = xaxis.X;
            mtx[0, 1] = xaxis.Y;
            mtx[0, 2] = xaxis.Z;
            mtx[0, 3] = -Vector3.Dot(eye, xaxis);

            mtx[1, 0] = yaxis.X;
            mtx[1, 1] = yaxis.Y;
            mtx[1, 2] = yaxis.Z;
            mtx[1, 3] = -Vector3.Dot(eye, yaxis);

            mtx[2, 0] = zaxis.X;
            mtx[2, 1] = zaxis.Y;
            mtx[2, 2] = zaxis.Z;
            mtx[2, 3] = -Vector3.Dot(eye, zaxis);
        }

        /// <summary>
        /// Make a projection matrix of a frustum.
        /// </summary>
        /// <param name="mtx">Result matrix.</param>
        /// <param name="left">Left.</param>
        /// <param name="right">Right.</param>
        /// <param name="bottom">Bottom.</param>
        /// <param name="top">Top.</param>
        /// <param name="near">Distance of the near clipping plane.</param>
        /// <param name="far">Distance of the far clipping plane.</param>
        public static void Frustum(
            Matrix44 mtx,
            float left,
            float right,
            float bottom,
            float top,
            float near,
            float far)
        {
            // Each equal pair would make a reciprocal below divide by zero.
            Ensure.Argument.True(top != bottom);
            Ensure.Argument.True(left != right);
            Ensure.Argument.True(near != far);   // near == far is faulty.
            Ensure.Argument.NotNull(mtx);

            float idx = 1.0f / (right - left);
            float idy = 1.0f / (top - bottom);
            float idz = 1.0f / (far - near);

            // The x and y scales use the near distance, so the frustum edges are given at the near
            // plane.
            mtx[0, 0] = 2 * near * idx;
            mtx[1, 1] = 2 * near * idy;

            mtx[0, 2] = (right + left) * idx;
            mtx[1, 2] = (top + bottom) * idy;

            // The depth row maps z using far / (far - near) with a w of -z; for example near = 1
            // and far = 11 gives 1.1 and 1.1 here.
            mtx[2, 2] = far * idz;
            mtx[2, 3] = far * near * idz;
            mtx[3, 2] = -1;

            mtx[0, 1] = 0;
            mtx[0, 3] = 0;
            mtx[1, 0] = 0;
            mtx[1, 3] = 0;
            mtx[2, 0] = 0;
            mtx[2, 1] = 0;
            mtx[3, 0] = 0;
            mtx[3, 1] = 0;
            mtx[3, 3] = 0;
        }

        /// <summary>
        /// Make a projection matrix for a perspective.
        /// </summary>
        /// <param name="mtx">Result matrix.</param>
        /// <param name="fovy">Vertical angle of view (radian).</param>
        /// <param name="aspect">Aspect ratio (a screen's width divided by its height).</param>
        /// <param name="near">Distance of the near clipping plane.</param>
        /// <param name="far">Distance of the far clipping plane</param>
        public static void Perspective(
            Matrix44 mtx,
            float fovy,
            float aspect,
            float near,
            float far)
        {
            // Half of fovy must lie between 0 and pi/2 so that the tangent is positive and finite.
            Ensure.Argument.True(0 < fovy && fovy < System.Math.PI);
            Ensure.Argument.True(aspect != 0.0f);
            Ensure.Argument.True(near != far);   // near == far is faulty
            Ensure.Argument.NotNull(mtx);

            float angy = fovy * 0.5f;
            // cot is 1 / tan(fovy / 2); for example fovy = pi/2 gives cot = 1.
            float cot = (float)(1.0 / System.Math.Tan(angy));
            float idz = 1.0f / (far - near);
            // Dividing by aspect narrows x so that the vertical field of view stays fovy on wide
            // screens.
            mtx[0, 0] = cot / aspect;
            mtx[1, 1] = cot;

            mtx[2, 2] = far * idz;
            mtx[2, 3] = far * near * idz;
            mtx[3, 2] = -1;

            mtx[0, 1] = 0;
            mtx[0, 2] = 0;
            mtx[0, 3] = 0;
            mtx[1, 0] = 0;
            mtx[1, 2] = 0;
            mtx[1, 3] = 0;
            mtx[2, 0] = 0;
            mtx[2, 1] = 0;
            mtx[3, 0] = 0;
            mtx[3, 1] = 0;
            mtx[3, 3] = 0;
        }

        /// <summary>
        /// Make a projection matrix of an orthographic projection.
        /// </summary>
        /// <param name="mtx">Result matrix.</param>
        /// <param name="left">Left.</param>
        /// <param name="right">Right.</param>
        /// <param name="bottom">Bottom.</param>
        /// <param name="top">Top.</param>
        /// <param name="near">Distance of the near clipping plane.</param>
        /// <param name="far">Distance of the far clipping plane</param>
        public static void Ortho(
            Matrix44 mtx,
            float left,
            float right,
            float bottom,
            float top,
            float near,
            float far)
        {
            Ensure.Argument.True(top != bottom);
            Ensure.Argument.True(left != right);
            Ensure.Argument.True(near != far);
            Ensure.Argument.NotNull(mtx);

            float idx = 1.0f / (right - left);
            float idy = 1.0f / (top - bottom);
            float idz = 1.0f / (far - near);

            // The ranges left..right and bottom..top map to -1..1; for example left = 0 and right
            // = 4 gives a scale of 0.5 and an offset of -1.
            mtx[0, 0] = 2 * idx;
            mtx[0, 3] = -(right + left) * idx;

            mtx[1, 1] = 2 * idy;
            mtx[1, 3] = -(top + bottom) * idy;

            // Depth is scaled by 1 / (far - near) and offset by near / (far - near), with no
            // factor of 2.
            mtx[2, 2] = idz;
            mtx[2, 3] = near * idz;

            mtx[3, 3] = 1;
            mtx[0, 1] = 0;
            mtx[0, 2] = 0;
            mtx[1, 0] = 0;
            mtx[1, 2] = 0;
            mtx[2, 0] = 0;
            mtx[2, 1] = 0;
            mtx[3, 0] = 0;
            mtx[3, 1] = 0;
            mtx[3, 2] = 0;
        }

        /// <summary>
        /// Make a projection matrix of an object texture based on the matrix in the Maya format.
        /// </summary>
        /// <param name="mtx">Result matrix.</param>
        /// <param name="scaleS">Scale value for the S axis.</param>
        /// <param name="scaleT">Scale value for the T axis.</param>
        /// <param name="rotate">Rotation value [radian] around Z axis.</param>
        /// <param name="translateS">Translation value for the S axis.</param>
        /// <param name="translateT">Translation value for the T axis.</param>
        public static void TextureMatrixForMaya(
            Matrix44 mtx,
            float scaleS,
            float scaleT,
            float rotate,
            float translateS,
            float translateT)
        {
            // This form rotates about the texture center (0.5, 0.5) and then applies the
            // translation and the scale.
            float sinR = (float)System.Math.Sin(rotate);
            float cosR = (float)System.Math.Cos(rotate);

            mtx[0, 0] = scaleS * cosR;
            mtx[0, 1] = -scaleS * sinR;
            mtx[0, 2] = 0.0f;
            // With rotate = 0, scaleS = 1 and translateS = 0 the offset is 0, so the identity is
            // returned.
            mtx[0, 3] = scaleS * (sinR * 0.5f - cosR * 0.5f + 0.5f - translateS);

            mtx[1, 0] = scaleT * sinR;
            mtx[1, 1] = scaleT * cosR;
            mtx[1, 2] = 0.0f;
            mtx[1, 3] = scaleT * (-sinR * 0.5f - cosR * 0.5f + 0.5f - translateT);

            mtx[2, 0] = 0.0f;
            mtx[2, 1] = 0.0f;
            mtx[2, 2] = 1.0f;
            mtx[2, 3] = 0.0f;

            mtx[3, 0] = 0.0f;
            mtx[3, 1] = 0.0f;
            mtx[3, 2] = 0.0f;
            mtx[3, 3] = 1.0f;
        }

        /// <summary>
        /// Make a projection matrix of an object texture based on the matrix in the Softimage format.
        /// </summary>
        /// <param name="mtx">Result matrix.</param>
        /// <param name="scaleS">Scale value for the S axis.</param>
        /// <param name="scaleT">Scale value for the T axis.</param>
        /// <param name="rotate">Rotation value [radian] around Z axis.</param>
        /// <param name="translateS">Translation value for the S axis.</param>
        /// <param name="translateT">Translation value for the T axis.</param>
        public static void TextureMatrixForSoftimage(
            Matrix44 mtx,
            float scaleS,
            float scaleT,
            float rotate,
            float translateS,
            float translateT)
        {
            float sinR = (float)System.Math.Sin(rotate);
            float cosR = (float)System.Math.Cos(rotate);

            mtx[0, 0] = scaleS * cosR;
            mtx[0, 1] = scaleS * sinR;
            // The rotation here goes the other way from the Maya form, and it is centered on the
            // origin, not on the texture center.
            mtx[0, 3] = scaleS * (-cosR * translateS - sinR * translateT);

            mtx[1, 0] = -scaleT * sinR;
            mtx[1, 1] = scaleT * cosR;
            mtx[1, 3] = scaleT * (sinR * translateS - cosR * translateT);

            mtx[0, 2] = mtx[1, 2] = 0.0f;
            mtx[2, 0] = mtx[2, 1] = mtx[2, 3] = 0.0f;
            mtx[3, 0] = mtx[3, 1] = mtx[3, 2] = 0.0f;

            mtx[2, 2] = mtx[3, 3] = 1.0f;
        }

        /// <summary>
        /// Make a projection matrix of an object texture based on the matrix in the Max format.
        /// </summary>
        /// <param name="mtx">Result matrix.</param>
        /// <param name="scaleS">Scale value for the S axis.</param>
        /// <param name="scaleT">Scale value for the T axis.</param>
        /// <param name="rotate">Rotation value [radian] around Z axis.</param>
        /// <param name="translateS">Translation value for the S axis.</param>
        /// <param name="translateT">Translation value for the T axis.</param>
        public static void TextureMatrixForMax(
            Matrix44 mtx,
            float scaleS,
            float scaleT,
            float rotate,
            float translateS,
            float translateT)
        {
            float sinR = (float)System.Math.Sin(rotate);
            float cosR = (float)System.Math.Cos(rotate);

            float sSinR = scaleS * sinR;
            float sCosR = scaleS * cosR;
            float tSinR = scaleT * sinR;
            float tCosR = scaleT * cosR;

            mtx[0, 0] = sCosR;
            mtx[0, 1] = -sSinR;

            mtx[1, 0] = tSinR;
            mtx[1, 1] = tCosR;

            // The S translation is negated and both translations are shifted by -0.5, so that
            // rotation and scale pivot about (0.5, 0.5) before the +0.5 below adds the offset
            // back.
            float ts = -translateS - 0.5f;
            float tt = translateT - 0.5f;

            mtx[0, 3] = sCosR * ts - sSinR * tt + 0.5f;
            mtx[1, 3] = tSinR * ts + tCosR * tt + 0.5f;

            mtx[0, 2] = mtx[1, 2] = 0.0f;

            mtx[2, 0] = mtx[2, 1] = mtx[2, 3] = 0.0f;
            mtx[3, 0] = mtx[3, 1] = mtx[3, 2] = 0.0f;

            mtx[2, 2] = mtx[3, 3] = 1.0f;
        }

        /// <summary>
        /// Make a texture projection matrix for a frustum.
        /// </summary>
        /// <param name="mtx">Result matrix.</param>
        /// <param name="left">Left.</param>
        /// <param name="right">Right.</param>
        /// <param name="bottom">Bottom.</param>
        /// <param name="top">Top.</param>
        /// <param name="near">Distance of the near clipping plane.</param>
        /// <param name="scaleS">Scale value for the S axis.</param>
        /// <param name="scaleT">Scale value for the T axis.</param>
        /// <param name="translateS">Translation value for the S axis.</param>
        /// <param name="translateT">Translation value for the T axis.</param>
        public static void TextureProjectionFrustum(
            Matrix34 mtx,
            float left,
            float right,
            float bottom,
            float top,
            float near,
            float scaleS,
            float scaleT,
            float translateS,
            float translateT)
        {
            Ensure.Argument.True(top != bottom);
            Ensure.Argument.True(left != right);
            Ensure.Argument.NotNull(mtx);

            float idx = 1.0f / (right - left);
            float idy = 1.0f / (top - bottom);

            mtx[0, 0] = 2 * near * idx * scaleS;
            mtx[0, 1] = 0;
            // The offset sits in the z column, so S and T are scaled by the point's z; the -1 in
            // row 2 makes -z the divisor.
            mtx[0, 2] = (right + left) * idx * scaleS - translateS;
            mtx[0, 3] = 0;
            mtx[1, 0] = 0;
            mtx[1, 1] = 2 * near * idy * scaleT;
            mtx[1, 2] = (top + bottom) * idy * scaleT - translateT;
            mtx[1, 3] = 0;
            mtx[2, 0] = 0;
            mtx[2, 1] = 0;
            mtx[2, 2] = -1;
            mtx[2, 3] = 0;
        }

        /// <summary>
        /// Make a texture projection matrix for a perspective.
        /// </summary>
        /// <param name="mtx">Result matrix.</param>
        /// <param name="fovy">Vertical angle of view (radian).</param>
        /// <param name="aspect">Aspect ratio (a screen's width divided by its height).</param>
        /// <param name="scaleS">Scale value for the S axis.</param>
        /// <param name="scaleT">Scale value for the T axis.</param>
        /// <param name="translateS">Translation value for the S axis.</param>
        /// <param name="translateT">Translation value for the T axis.</param>
        public static void TextureProjectionPerspective(
            Matrix34 mtx,
            float fovy,
            float aspect,
            float scaleS,
            float scaleT,
            float translateS,
            float translateT)
        {
            Ensure.Argument.True(0 < fovy && fovy < System.Math.PI);
            Ensure.Argument.True(aspect != 0.0f);
            Ensure.Argument.NotNull(mtx);

            float angy = fovy * 0.5f;
            float cot = 1.0f / (float)System.Math.Tan(angy);
            mtx[0, 0] = cot / aspect * scaleS;
            mtx[0, 1] = 0;
            // Only the translation appears in the z column, because a symmetric perspective needs
            // no off-center term.
            mtx[0, 2] = -translateS;
            mtx[0, 3] = 0;
            mtx[1, 0] = 0;
            mtx[1, 1] = cot * scaleT;
            mtx[1, 2] = -translateT;
            mtx[1, 3] = 0;
            mtx[2, 0] = 0;
            mtx[2, 1] = 0;
            mtx[2, 2] = -1;
            mtx[2, 3] = 0;
        }

        /// <summary>
        /// Make a texture projection matrix of an orthographic projection.
        /// </summary>
        /// <param name="mtx">Result matrix.</param>
        /// <param name="left">Left.</param>
        /// <param name="right">Right.</param>
        /// <param name="bottom">Bottom.</param>
        /// <param name="top">Top.</param>
        /// <param name="scaleS">Scale value for the S axis.</param>
        /// <param name="scaleT">Scale value for the T axis.</param>
        /// <param name="translateS">Translation value for the S axis.</param>
        /// <param name="translateT">Translation value for the T axis.</param>
        public static void TextureProjectionOrtho(
            Matrix34 mtx,
            float left,
            float right,
            float bottom,
            float top,
            float scaleS,
            float scaleT,
            float translateS,
            float translateT)
        {
            Ensure.Argument.True(top != bottom);
            Ensure.Argument.True(left != right);
            Ensure.Argument.NotNull(mtx);

            float idx = 1.0f / (right - left);
            float idy = 1.0f / (top - bottom);

            mtx[0, 0] = 2.0f * idx * scaleS;
            mtx[0, 1] = 0;
            mtx[0, 2] = 0;
            mtx[0, 3] = -(right + left) * idx * scaleS + translateS;

            mtx[1, 0] = 0;
            mtx[1, 1] = 2.0f * idy * scaleT;
            mtx[1, 2] = 0;
            mtx[1, 3] = -(top + bottom) * idy * scaleT + translateT;

            mtx[2, 0] = 0;
            mtx[2, 1] = 0;
            mtx[2, 2] = 0;
            // The third row outputs a constant 1, so no divide is applied to the orthographic
            // result.
            mtx[2, 3] = 1;
        }

        /// <summary>
        /// Returns the property name that corresponds to a matrix row and column.
        /// </summary>
        /// <param name="row">An index represents a row of a matrix.</param>
        /// <param name="column">An index represents a column of a matrix.</param>
        public static string MakePropertyName(
            int row,
            int column)
        {
            // Rows and columns must each lie between 0 and 3, or the index falls outside the 16
            // names.
            int index = row * 4 + column;

            return s_PropertyNames[index];
        }
    }
}
