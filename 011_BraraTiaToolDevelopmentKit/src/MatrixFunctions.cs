/*
 * Builds and decomposes 3D transform matrices for any IMatrix type that has a parameterless
 * constructor, reading and writing entries by [row, column]. The 3x3 helpers invert a matrix by
 * scaling its adjugate by one over the determinant. The translate helper fills column 3. The scale
 * and rotate helpers fill the top-left 3x3 block from scale factors, an axis and angle, a
 * quaternion or X/Y/Z Euler angles. SetRotateEuler and GetRotateEuler are inverses for the same
 * X-then-Y-then-Z order. Every setter except SetRotateAxis resets the target to identity first, so
 * any entry it does not write holds its identity value.
 */
using System.Diagnostics;


namespace BraraTia.ToolDevelopmentKit
{
    internal static class Matrix33Function<TMatrix> where TMatrix : IMatrix, new()
    {
        /// <summary>
        /// Returns a new matrix whose 3x3 block is the inverse of mtx's block; mtx itself is only
        /// read.
        /// </summary>
        public static TMatrix Invert(TMatrix mtx)
        {
            Matrix33Function<TMatrix>.AssertMatrix(mtx);
            TMatrix ret = default(TMatrix);
            float det = Matrix33Function<TMatrix>.GetDeterminant(mtx);

            // A singular matrix skips the block and returns default(TMatrix), which is null when
            // TMatrix is a class, so callers must check the result.
            if (det != 0)
            {
                // det now holds the reciprocal, so each cofactor needs only one multiply. Example:
                // for diag(2, 4, 5) det is 40, and ret[0,0] = (4*5 - 0*0) / 40 = 0.5.
                det = 1.0f / det;
                // Entries outside the 3x3 block keep whatever the parameterless constructor gives
                // them.
                ret = new TMatrix();

                // Each entry is the signed cofactor of the transposed position, which together
                // form the adjugate.
                ret[0, 0] = (mtx[1, 1] * mtx[2, 2] - mtx[2, 1] * mtx[1, 2]) * det;
                ret[0, 1] = -(mtx[0, 1] * mtx[2, 2] - mtx[2, 1] * mtx[0, 2]) * det;
                ret[0, 2] = (mtx[0, 1] * mtx[1, 2] - mtx[1, 1] * mtx[0, 2]) * det;
                ret[1, 0] = -(mtx[1, 0] * mtx[2, 2] - mtx[2, 0] * mtx[1, 2]) * det;
                ret[1, 1] = (mtx[0, 0] * mtx[2, 2] - mtx[2, 0] * mtx[0, 2]) * det;
                ret[1, 2] = -(mtx[0, 0] * mtx[1, 2] - mtx[1, 0] * mtx[0, 2]) * det;
                ret[2, 0] = (mtx[1, 0] * mtx[2, 1] - mtx[2, 0] * mtx[1, 1]) * det;
                ret[2, 1] = -(mtx[0, 0] * mtx[2, 1] - mtx[2, 0] * mtx[0, 1]) * det;
                ret[2, 2] = (mtx[0, 0] * mtx[1, 1] - mtx[1, 0] * mtx[0, 1]) * det;
            }

            return ret;
        }

        /// <summary>
        /// Expands the top-left 3x3 block by the rule of Sarrus: three forward diagonal products
        /// minus three backward ones. Invert uses this value to detect a singular matrix.
        /// </summary>
        public static float GetDeterminant(TMatrix mtx)
        {
            Matrix33Function<TMatrix>.AssertMatrix(mtx);

            return mtx[0, 0] * mtx[1, 1] * mtx[2, 2] + mtx[0, 1] * mtx[1, 2] * mtx[2, 0] + mtx[0, 2]
                * mtx[1, 0] * mtx[2, 1] - mtx[2, 0] * mtx[1, 1] * mtx[0, 2] - mtx[1, 0] * mtx[0, 1]
                * mtx[2, 2] - mtx[0, 0] * mtx[2, 1] * mtx[1, 2];
        }

        /// <summary>
        /// The Conditional attribute drops every call to this method from builds that do not define
        /// the DEBUG symbol.
        /// </summary>
        [Conditional("DEBUG")]
        private static void AssertMatrix(TMatrix mtx)
        {
            //This method has intensionally empty body.
        }
    }

    internal static class Matrix3DTranslateFunction<TMatrix> where TMatrix : IMatrix, new()
    {
        /// <summary>
        /// Overwrites mtx in place with a pure translation; the matrix needs at least four columns
        /// because column 3 is written.
        /// </summary>
        public static void SetTranslate(TMatrix mtx, float x, float y, float z)
        {
            Matrix3DTranslateFunction<TMatrix>.AssertMatrix(mtx);

            Ensure.Argument.NotNull(mtx);

            // Resetting to identity first discards any earlier rotation or scale.
            mtx.SetIdentity();

            mtx[0, 3] = x;
            mtx[1, 3] = y;
            mtx[2, 3] = z;
        }

        [Conditional("DEBUG")]
        private static void AssertMatrix(TMatrix mtx)
        {
            //This method has intensionally empty body.
        }
    }

    internal static class Matrix3DScaleRotateFunction<TMatrix> where TMatrix : IMatrix, new()
    {
        /// <summary>
        /// Scale factors go on the diagonal of an identity matrix; a negative value mirrors that
        /// axis.
        /// </summary>
        public static void SetScale(TMatrix mtx, float x, float y, float z)
        {
            Matrix3DScaleRotateFunction<TMatrix>.AssertMatrix(mtx);

            Ensure.Argument.NotNull(mtx);

            mtx.SetIdentity();

            mtx[0, 0] = x;
            mtx[1, 1] = y;
            mtx[2, 2] = z;
        }

        /// <summary>
        /// Builds the rotation of radian around axis by Rodrigues' formula. Unlike the other
        /// setters it does not reset to identity, so column 3 and any fourth row keep their
        /// previous values.
        /// </summary>
        public static void SetRotateAxis(TMatrix mtx, Vector3 axis, float radian)
        {
            Matrix3DScaleRotateFunction<TMatrix>.AssertMatrix(mtx);
            Ensure.Argument.NotNull(mtx);
            Ensure.Argument.NotNull(axis);

            float sinR = (float)System.Math.Sin(radian);
            float cosR = (float)System.Math.Cos(radian);
            float oneCos = 1.0f - cosR;

            // The formula below assumes a unit axis, so normalizing first lets an axis of any
            // nonzero length give a pure rotation.
            axis.Normalize();
            float ax = axis.X;
            float ay = axis.Y;
            float az = axis.Z;

            float axx = ax * ax;
            float ayy = ay * ay;
            float azz = az * az;

            // The oneCos terms are symmetric and the sinR terms antisymmetric; with radian 0 the
            // block reduces to identity.
            mtx[0, 0] = oneCos * axx + cosR;        //xx
            mtx[0, 1] = oneCos * ax * ay - sinR * az;   //xy
            mtx[0, 2] = oneCos * ax * az + sinR * ay;   //xz
            mtx[1, 0] = oneCos * ax * ay + sinR * az;   //yx
            mtx[1, 1] = oneCos * ayy + cosR;            //yy
            mtx[1, 2] = oneCos * ay * az - sinR * ax;   //yz
            mtx[2, 0] = oneCos * ax * az - sinR * ay;   //zx
            mtx[2, 1] = oneCos * ay * az + sinR * ax;   //zy
            mtx[2, 2] = oneCos * azz + cosR;            //zz
        }

        /// <summary>
        /// Right-handed rotation about X: for radian = pi/2, [1,2] = -1 and [2,1] = 1, so the Y
        /// axis maps onto Z.
        /// </summary>
        public static void SetRotateX(TMatrix mtx, float radian)
        {
            Matrix3DScaleRotateFunction<TMatrix>.AssertMatrix(mtx);
            Ensure.Argument.NotNull(mtx);

            float sinR = (float)System.Math.Sin(radian);
            float cosR = (float)System.Math.Cos(radian);

            mtx.SetIdentity();

            mtx[1, 1] = cosR;
            mtx[1, 2] = -sinR;
            mtx[2, 1] = sinR;
            mtx[2, 2] = cosR;
        }

        /// <summary>
        /// The sign pattern is mirrored from X and Z: [0,2] takes +sin, so pi/2 maps the Z axis
        /// onto X.
        /// </summary>
        public static void SetRotateY(TMatrix mtx, float radian)
        {
            Matrix3DScaleRotateFunction<TMatrix>.AssertMatrix(mtx);
            Ensure.Argument.NotNull(mtx);

            float sinR = (float)System.Math.Sin(radian);
            float cosR = (float)System.Math.Cos(radian);

            mtx.SetIdentity();

            mtx[0, 0] = cosR;
            mtx[0, 2] = sinR;
            mtx[2, 0] = -sinR;
            mtx[2, 2] = cosR;
        }

        public static void SetRotateZ(TMatrix mtx, float radian)
        {
            Matrix3DScaleRotateFunction<TMatrix>.AssertMatrix(mtx);
            Ensure.Argument.NotNull(mtx);

            float sinR = (float)System.Math.Sin(radian);
            float cosR = (float)System.Math.Cos(radian);

            mtx.SetIdentity();

            mtx[0, 0] = cosR;
            mtx[0, 1] = -sinR;
            mtx[1, 0] = sinR;
            mtx[1, 1] = cosR;
        }

        /// <summary>
        /// s is 2 over the squared length, so a non-unit quaternion still gives a pure rotation;
        /// for a unit quaternion s = 2.
        /// </summary>
        public static void SetRotate(TMatrix mtx, Quaternion quat)
        {
            Matrix3DScaleRotateFunction<TMatrix>.AssertMatrix(mtx);
            Ensure.Argument.NotNull(mtx);

            float s = 2.0f / (quat.X * quat.X + quat.Y * quat.Y + quat.Z * quat.Z + quat.W * quat.W);

            float xs = quat.X * s;
            float ys = quat.Y * s;
            float zs = quat.Z * s;
            float wx = quat.W * xs;
            float wy = quat.W * ys;
            float wz = quat.W * zs;
            float xx = quat.X * xs;
            float xy = quat.X * ys;
            float xz = quat.X * zs;
            float yy = quat.Y * ys;
            float yz = quat.Y * zs;
            float zz = quat.Z * zs;

            mtx.SetIdentity();

            mtx[0, 0] = 1.0f - (yy + zz);
            mtx[0, 1] = xy - wz;
            mtx[0, 2] = xz + wy;
            mtx[1, 0] = xy + wz;
            mtx[1, 1] = 1.0f - (xx + zz);
            mtx[1, 2] = yz - wx;
            mtx[2, 0] = xz - wy;
            mtx[2, 1] = yz + wx;
            mtx[2, 2] = 1.0f - (xx + yy);
        }

        /// <summary>
        /// Produces Rz * Ry * Rx, so X is applied first, then Y, then Z. The trigonometry runs in
        /// double, and each entry is cast to float once.
        /// </summary>
        public static void SetRotateEuler(TMatrix mtx, Vector3 rotate)
        {
            Matrix3DScaleRotateFunction<TMatrix>.AssertMatrix(mtx);
            Ensure.Argument.NotNull(mtx);

            mtx.SetIdentity();

            double sx = System.Math.Sin(rotate.X);
            double cx = System.Math.Cos(rotate.X);
            double sy = System.Math.Sin(rotate.Y);
            double cy = System.Math.Cos(rotate.Y);
            double sz = System.Math.Sin(rotate.Z);
            double cz = System.Math.Cos(rotate.Z);

            // [2,0] = -sin(Y) is the entry that GetRotateEuler reads back to recover Y.
            mtx[2, 0] = (float)-sy;
            mtx[0, 0] = (float)(cz * cy);
            mtx[1, 0] = (float)(sz * cy);
            mtx[2, 1] = (float)(cy * sx);
            mtx[2, 2] = (float)(cy * cx);

            // a and b are reused for two pairs of cross terms so that each product is computed
            // once.
            double a = cx * sz;
            double b = sx * cz;
            mtx[0, 1] = (float)(b * sy - a);
            mtx[1, 2] = (float)(a * sy - b);

            a = sx * sz;
            b = cx * cz;
            mtx[0, 2] = (float)(b * sy + a);
            mtx[1, 1] = (float)(a * sy + b);
        }

        /// <summary>
        /// Writes the X, Y, Z angles of mtx's 3x3 block into rotate, in the order SetRotateEuler
        /// uses. Y comes out in [-pi/2, pi/2] because its cosine is taken as non-negative.
        /// </summary>
        public static void GetRotateEuler(TMatrix mtx, Vector3 rotate)
        {
            Matrix3DScaleRotateFunction<TMatrix>.AssertMatrix(mtx);
            Ensure.Argument.NotNull(mtx);

            double epsilon = 0.00001; // Constant value to avoid divided by zero

            // mtx20 is sin(Y) and mtx20sq is cos(Y) squared.
            double mtx20 = -mtx[2, 0];
            double mtx20sq = 1.0 - mtx20 * mtx20;
            // Rounding can push |sin(Y)| slightly above 1, which would make Sqrt return NaN.
            if (mtx20sq < 0)
            {
                // Avoid sqrt() error
                mtx20sq = 0.0;
            }

            double cos_y21 = System.Math.Sqrt(mtx20sq);
            // Near Y = ±90 degrees, X and Z are coupled and cannot be separated. Z is fixed at 0
            // and X takes the combined angle: X - Z when Y is +90 degrees and X + Z when Y is -90.
            if (cos_y21 <= epsilon)
            {
                // This is exceptional processing carried out that lock of degree of freedom occurs and
                // divided by zero happens in this processing.
                rotate.X = (float)System.Math.Atan2(-mtx[1, 2], mtx[1, 1]);
                rotate.Y = (mtx20 > 0) ? (float)System.Math.PI * 0.5f : (float)System.Math.PI * -0.5f;
                rotate.Z = 0;

                return;
            }

            // atan2 of cos(Y)*sin(X) and cos(Y)*cos(X) gives X directly, because cos(Y) is
            // positive on this path.
            rotate.X = (float)System.Math.Atan2(mtx[2, 1], mtx[2, 2]);

            rotate.Y = (float)System.Math.Atan2(mtx20, cos_y21);

            rotate.Z = (float)System.Math.Atan2(mtx[1, 0], mtx[0, 0]);

            return;
        }

        [Conditional("DEBUG")]
        private static void AssertMatrix(TMatrix mtx)
        {
            //This method has intensionally empty body.
        }
    }
}
