/*
 * Stores a 3×4 affine transform as a row-major float array, and the parameterless constructor
 * makes it the identity with zero translation. Element access, the point transform, affine
 * composition and the inverse translation are computed here. Arithmetic, equality, hashing, text
 * and the scale, rotate and translate setters go to shared generic helpers parameterised on
 * Matrix34. The determinant and inversion reuse the 3×3 helper on the linear block. The private
 * GetInverse fills in the translation after that helper returns, and Invert overwrites this matrix
 * only when an inverse comes back.
 */
namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// 3×4 affine transform: the left 3×3 block is linear and column 3 holds the translation; the
    /// implicit fourth row is (0, 0, 0, 1), as in Matrix23.
    /// </summary>
    public sealed class Matrix34 : ComponentModel.ObservableObject, IMatrix, System.IEquatable<Matrix34>
    {
        /// <summary>
        /// Three rows of four: columns 0 to 2 form the linear block and column 3 holds the
        /// translation (M03, M13, M23).
        /// </summary>
        private readonly float[,] values = new float[3, 4];
        /// <summary>
        /// Builds a fresh instance on each read, zeroed after construction, so callers may modify
        /// it freely.
        /// </summary>
        public static Matrix34 Zero
        {
            get
            {
                Matrix34 result = new Matrix34();
                result.SetZero();
                return result;
            }
        }
        public static Matrix34 Identity
        {
            // A new identity with zero translation on each read.
            get { return new Matrix34(); }
        }
        /// <summary>
        /// The counts cover only the stored cells; the implicit fourth row is not counted.
        /// </summary>
        public int ColumnCount
        {
            get { return 4; }
        }
        public int RowCount
        {
            get { return 3; }
        }
        /// <summary>
        /// Determinant of the linear 3×3 block.
        /// </summary>
        public float Determinant
        {
            get { return Matrix33Function<Matrix34>.GetDeterminant(this); }
        }
        /// <summary>
        /// Cell accessors write straight into the array without raising property-change
        /// notifications.
        /// </summary>
        public float M00 { get { return this.values[0, 0]; } set { this.values[0, 0] = value; } }
        public float M01 { get { return this.values[0, 1]; } set { this.values[0, 1] = value; } }
        public float M02 { get { return this.values[0, 2]; } set { this.values[0, 2] = value; } }
        public float M03 { get { return this.values[0, 3]; } set { this.values[0, 3] = value; } }
        public float M10 { get { return this.values[1, 0]; } set { this.values[1, 0] = value; } }
        public float M11 { get { return this.values[1, 1]; } set { this.values[1, 1] = value; } }
        public float M12 { get { return this.values[1, 2]; } set { this.values[1, 2] = value; } }
        public float M13 { get { return this.values[1, 3]; } set { this.values[1, 3] = value; } }
        public float M20 { get { return this.values[2, 0]; } set { this.values[2, 0] = value; } }
        public float M21 { get { return this.values[2, 1]; } set { this.values[2, 1] = value; } }
        public float M22 { get { return this.values[2, 2]; } set { this.values[2, 2] = value; } }
        public float M23 { get { return this.values[2, 3]; } set { this.values[2, 3] = value; } }
        /// <summary>
        /// Rows come back as Vector4 copies and Columns as four Vector3 copies with the translation
        /// last; writing to them leaves the matrix unchanged.
        /// </summary>
        public IVector[] Rows
        {
            get
            {
                return new IVector[]
                {
                    new Vector4(this[0, 0], this[0, 1], this[0, 2], this[0, 3]),
                    new Vector4(this[1, 0], this[1, 1], this[1, 2], this[1, 3]),
                    new Vector4(this[2, 0], this[2, 1], this[2, 2], this[2, 3])
                };
            }
        }
        public IVector[] Columns
        {
            get
            {
                return new IVector[]
                {
                    new Vector3(this[0, 0], this[1, 0], this[2, 0]),
                    new Vector3(this[0, 1], this[1, 1], this[2, 1]),
                    new Vector3(this[0, 2], this[1, 2], this[2, 2]),
                    new Vector3(this[0, 3], this[1, 3], this[2, 3])
                };
            }
        }
        /// <summary>
        /// Valid indices are rows 0..2 and columns 0..3; any other index throws
        /// IndexOutOfRangeException.
        /// </summary>
        public float this[int row, int column]
        {
            get { return this.values[row, column]; }
            set { this.values[row, column] = value; }
        }
        /// <summary>
        /// The new array is all zeros, so setting the diagonal yields the identity with zero
        /// translation.
        /// </summary>
        public Matrix34()
        {
            this.values[0, 0] = 1f;
            this.values[1, 1] = 1f;
            this.values[2, 2] = 1f;
        }
        /// <summary>
        /// Set assigns all twelve cells, so no identity defaults are needed here.
        /// </summary>
        public Matrix34(float m00, float m01, float m02, float m03, float m10, float m11, float m12, float m13, float m20, float m21, float m22, float m23)
        {
            this.Set(m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23);
        }
        /// <summary>
        /// Copies the overlapping cells of any size; cells the source lacks keep identity values.
        /// </summary>
        public Matrix34(IMatrix source)
            : this()
        {
            this.Set(source);
        }
        public static Matrix34 operator +(Matrix34 lhs, Matrix34 rhs)
        {
            return (Matrix34)MatrixFunction<Matrix34>.Add(lhs, rhs);
        }
        public static Matrix34 operator -(Matrix34 lhs, Matrix34 rhs)
        {
            return (Matrix34)MatrixFunction<Matrix34>.Subtract(lhs, rhs);
        }
        public static Matrix34 operator *(Matrix34 mtx, float scalar)
        {
            return (Matrix34)MatrixFunction<Matrix34>.Multiply(mtx, scalar);
        }
        public static Matrix34 operator /(Matrix34 mtx, float scalar)
        {
            return (Matrix34)MatrixFunction<Matrix34>.Divide(mtx, scalar);
        }
        /// <summary>
        /// Affine composition with the implicit (0, 0, 0, 1) row: rhs is applied first.
        /// </summary>
        public static Matrix34 operator *(Matrix34 lhs, Matrix34 rhs)
        {
            Ensure.Argument.NotNull(lhs);
            Ensure.Argument.NotNull(rhs);
            // Column 3 is lhs's linear block applied to rhs's translation, plus lhs's translation.
            // With lhs a uniform scale of 2 and rhs a shift of (1, 0, 0), the result scales by 2
            // with translation (2, 0, 0): shift first, then scale.
            return new Matrix34(
                lhs[0, 0] * rhs[0, 0] + lhs[0, 1] * rhs[1, 0] + lhs[0, 2] * rhs[2, 0],
                lhs[0, 0] * rhs[0, 1] + lhs[0, 1] * rhs[1, 1] + lhs[0, 2] * rhs[2, 1],
                lhs[0, 0] * rhs[0, 2] + lhs[0, 1] * rhs[1, 2] + lhs[0, 2] * rhs[2, 2],
                lhs[0, 0] * rhs[0, 3] + lhs[0, 1] * rhs[1, 3] + lhs[0, 2] * rhs[2, 3] + lhs[0, 3],
                lhs[1, 0] * rhs[0, 0] + lhs[1, 1] * rhs[1, 0] + lhs[1, 2] * rhs[2, 0],
                lhs[1, 0] * rhs[0, 1] + lhs[1, 1] * rhs[1, 1] + lhs[1, 2] * rhs[2, 1],
                lhs[1, 0] * rhs[0, 2] + lhs[1, 1] * rhs[1, 2] + lhs[1, 2] * rhs[2, 2],
                lhs[1, 0] * rhs[0, 3] + lhs[1, 1] * rhs[1, 3] + lhs[1, 2] * rhs[2, 3] + lhs[1, 3],
                lhs[2, 0] * rhs[0, 0] + lhs[2, 1] * rhs[1, 0] + lhs[2, 2] * rhs[2, 0],
                lhs[2, 0] * rhs[0, 1] + lhs[2, 1] * rhs[1, 1] + lhs[2, 2] * rhs[2, 1],
                lhs[2, 0] * rhs[0, 2] + lhs[2, 1] * rhs[1, 2] + lhs[2, 2] * rhs[2, 2],
                lhs[2, 0] * rhs[0, 3] + lhs[2, 1] * rhs[1, 3] + lhs[2, 2] * rhs[2, 3] + lhs[2, 3]);
        }
        /// <summary>
        /// The vector is treated as a point (w = 1), so translation applies.
        /// </summary>
        public static Vector3 operator *(Matrix34 mtx, Vector3 vec)
        {
            Ensure.Argument.NotNull(mtx);
            Ensure.Argument.NotNull(vec);
            // With an identity linear block and translation (5, 0, 0), the point (1, 2, 3) maps to
            // (6, 2, 3).
            return new Vector3(
                mtx[0, 0] * vec.X + mtx[0, 1] * vec.Y + mtx[0, 2] * vec.Z + mtx[0, 3],
                mtx[1, 0] * vec.X + mtx[1, 1] * vec.Y + mtx[1, 2] * vec.Z + mtx[1, 3],
                mtx[2, 0] * vec.X + mtx[2, 1] * vec.Y + mtx[2, 2] * vec.Z + mtx[2, 3]);
        }
        /// <summary>
        /// Throws InvalidOperationException when the matrix is singular.
        /// </summary>
        public void Invert()
        {
            // The inverse is built in a separate matrix and copied only after the null check, so a
            // singular matrix leaves this one unchanged.
            Matrix34 matrix = Matrix34.GetInverse(this);
            Ensure.Operation.ObjectNotNull(matrix);
            this.Set(matrix);
        }
        public void Transpose()
        {
            MatrixFunction<Matrix34>.Transpose(this);
        }
        public object Clone()
        {
            // The copy constructor gives the clone its own array.
            return new Matrix34(this);
        }
        public void Set(object source)
        {
            // Any other type arrives at Set(Matrix34) as null.
            this.Set(source as Matrix34);
        }
        /// <summary>
        /// A Matrix34 argument binds here rather than to Set(IMatrix).
        /// </summary>
        public void Set(Matrix34 source)
        {
            MatrixFunction<Matrix34>.Set(source, this);
        }
        public void Set(IMatrix source)
        {
            // Through this overload, a Matrix33 source copies into the overlapping linear block.
            MatrixFunction<Matrix34>.Set<IMatrix>(source, this);
        }
        /// <summary>
        /// Arguments run row by row, and each row ends with its translation component.
        /// </summary>
        public void Set(float m00, float m01, float m02, float m03, float m10, float m11, float m12, float m13, float m20, float m21, float m22, float m23)
        {
            this[0, 0] = m00;
            this[0, 1] = m01;
            this[0, 2] = m02;
            this[0, 3] = m03;
            this[1, 0] = m10;
            this[1, 1] = m11;
            this[1, 2] = m12;
            this[1, 3] = m13;
            this[2, 0] = m20;
            this[2, 1] = m21;
            this[2, 2] = m22;
            this[2, 3] = m23;
        }
        public void SetZero()
        {
            MatrixFunction<Matrix34>.SetZero(this);
        }
        public void SetIdentity()
        {
            MatrixFunction<Matrix34>.SetIdentity(this);
        }
        /// <summary>
        /// The scale and rotation setters share the 3D scale-rotate helper with Matrix33.
        /// </summary>
        public void SetScale(float x, float y, float z)
        {
            Matrix3DScaleRotateFunction<Matrix34>.SetScale(this, x, y, z);
        }
        public void SetRotateX(float radian)
        {
            Matrix3DScaleRotateFunction<Matrix34>.SetRotateX(this, radian);
        }
        public void SetRotateY(float radian)
        {
            Matrix3DScaleRotateFunction<Matrix34>.SetRotateY(this, radian);
        }
        public void SetRotateZ(float radian)
        {
            Matrix3DScaleRotateFunction<Matrix34>.SetRotateZ(this, radian);
        }
        public void SetRotateAxis(Vector3 axis, float radian)
        {
            Matrix3DScaleRotateFunction<Matrix34>.SetRotateAxis(this, axis, radian);
        }
        public void SetRotate(Quaternion quat)
        {
            Matrix3DScaleRotateFunction<Matrix34>.SetRotate(this, quat);
        }
        public void SetRotateEuler(Vector3 rotate)
        {
            Matrix3DScaleRotateFunction<Matrix34>.SetRotateEuler(this, rotate);
        }
        /// <summary>
        /// The angles are written into the given vector, since nothing is returned.
        /// </summary>
        public void GetRotateEuler(Vector3 rotate)
        {
            Matrix3DScaleRotateFunction<Matrix34>.GetRotateEuler(this, rotate);
        }
        public void SetTranslate(float x, float y, float z)
        {
            Matrix3DTranslateFunction<Matrix34>.SetTranslate(this, x, y, z);
        }
        /// <summary>
        /// Row-major flattening.
        /// </summary>
        public float[] ToArray()
        {
            // The index is row * 4 + column, so the translation sits at 3, 7 and 11.
            return new float[] { this.values[0, 0], this.values[0, 1], this.values[0, 2], this.values[0, 3], this.values[1, 0], this.values[1, 1], this.values[1, 2], this.values[1, 3], this.values[2, 0], this.values[2, 1], this.values[2, 2], this.values[2, 3] };
        }
        /// <summary>
        /// A non-Matrix34 argument reaches Equals(Matrix34) as null.
        /// </summary>
        public override bool Equals(object other)
        {
            return this.Equals(other as Matrix34);
        }
        public bool Equals(Matrix34 other)
        {
            return MatrixFunction<Matrix34>.Equals(this, other);
        }
        public bool Equals(Matrix34 other, float tolerance)
        {
            return MatrixFunction<Matrix34>.Equals(this, other, tolerance);
        }
        public override int GetHashCode()
        {
            return MatrixFunction<Matrix34>.GetHashCode(this);
        }
        public override string ToString()
        {
            return MatrixFunction<Matrix34>.ToString(this);
        }
        private static Matrix34 GetInverse(Matrix34 source)
        {
            // The 3×3 helper inverts the linear block and gives null when it is singular; whatever
            // it leaves in column 3 is overwritten below.
            Matrix34 matrix = Matrix33Function<Matrix34>.Invert(source);
            if(matrix == null)
            {
                return null;
            }
            // The new translation is -A⁻¹·t, so the inverse undoes the original shift.
            matrix[0, 3] = matrix[0, 0] * -source[0, 3] + matrix[0, 1] * -source[1, 3] + matrix[0, 2] * -source[2, 3];
            // Each row reads only columns 0..2 of the inverse and the source translation, so
            // writing column 3 row by row does not disturb the later rows. For example, a uniform
            // scale of 2 with shift (4, 0, 0) inverts to a scale of 0.5 with shift (-2, 0, 0).
            matrix[1, 3] = matrix[1, 0] * -source[0, 3] + matrix[1, 1] * -source[1, 3] + matrix[1, 2] * -source[2, 3];
            matrix[2, 3] = matrix[2, 0] * -source[0, 3] + matrix[2, 1] * -source[1, 3] + matrix[2, 2] * -source[2, 3];
            return matrix;
        }
    }
}
