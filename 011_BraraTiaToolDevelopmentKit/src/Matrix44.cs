/*
 * A mutable 4×4 float matrix held in a row-major float[4,4]. The cell properties, the indexer and
 * the sixteen-argument Set all read and write that one array. Arithmetic, copying, equality,
 * hashing, text and the scale, rotate and translate setters pass this instance to the generic
 * helpers MatrixFunction, MatrixSquareFunction, Matrix3DScaleRotateFunction and
 * Matrix3DTranslateFunction. A new instance starts as identity, so Zero builds one and then clears
 * it. Matrix-vector products treat the vector as a column: each result component is one row dotted
 * with it.
 */
namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// 4×4 matrix, used for projections.
    /// </summary>
    public sealed class Matrix44 : ComponentModel.ObservableObject, IMatrix, System.IEquatable<Matrix44>
    {
        /// <summary>
        /// Indexed [row, column]. The runtime zero-fills it, so only the diagonal needs setting to
        /// make identity.
        /// </summary>
        private readonly float[,] values = new float[4, 4];
        public static Matrix44 Zero
        {
            get
            {
                // Starts as identity from the default constructor, and SetZero then clears it.
                // Each read builds a new instance, so callers may change the result freely.
                Matrix44 result = new Matrix44();
                result.SetZero();
                return result;
            }
        }
        public static Matrix44 Identity
        {
            // A fresh instance on every read, because the default constructor already yields
            // identity.
            get { return new Matrix44(); }
        }
        public int ColumnCount
        {
            get { return 4; }
        }
        public int RowCount
        {
            get { return 4; }
        }
        /// <summary>
        /// Mrc names row r, column c, so M12 is values[1, 2].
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
        public float M30 { get { return this.values[3, 0]; } set { this.values[3, 0] = value; } }
        public float M31 { get { return this.values[3, 1]; } set { this.values[3, 1] = value; } }
        public float M32 { get { return this.values[3, 2]; } set { this.values[3, 2] = value; } }
        public float M33 { get { return this.values[3, 3]; } set { this.values[3, 3] = value; } }
        public IVector[] Rows
        {
            get
            {
                // Each row's floats are copied into a new Vector4, so changing a returned vector
                // leaves the matrix untouched.
                return new IVector[]
                {
                    new Vector4(this[0, 0], this[0, 1], this[0, 2], this[0, 3]),
                    new Vector4(this[1, 0], this[1, 1], this[1, 2], this[1, 3]),
                    new Vector4(this[2, 0], this[2, 1], this[2, 2], this[2, 3]),
                    new Vector4(this[3, 0], this[3, 1], this[3, 2], this[3, 3])
                };
            }
        }
        public IVector[] Columns
        {
            get
            {
                // Column j holds M0j to M3j, the transposed view of Rows.
                return new IVector[]
                {
                    new Vector4(this[0, 0], this[1, 0], this[2, 0], this[3, 0]),
                    new Vector4(this[0, 1], this[1, 1], this[2, 1], this[3, 1]),
                    new Vector4(this[0, 2], this[1, 2], this[2, 2], this[3, 2]),
                    new Vector4(this[0, 3], this[1, 3], this[2, 3], this[3, 3])
                };
            }
        }
        /// <summary>
        /// The only bounds check is the array's own, so a row or column outside 0 to 3 throws
        /// IndexOutOfRangeException.
        /// </summary>
        public float this[int row, int column]
        {
            get { return this.values[row, column]; }
            set { this.values[row, column] = value; }
        }
        public Matrix44()
        {
            // Setting the diagonal to one over the zero-filled array gives identity.
            this.values[0, 0] = 1f;
            this.values[1, 1] = 1f;
            this.values[2, 2] = 1f;
            this.values[3, 3] = 1f;
        }
        public Matrix44(float m00, float m01, float m02, float m03, float m10, float m11, float m12, float m13, float m20, float m21, float m22, float m23, float m30, float m31, float m32, float m33)
        {
            // The arguments are in row-major order, so the fifth one, m10, lands in row 1, column
            // 0.
            this.Set(m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33);
        }
        /// <summary>
        /// Copies the overlapping cells of any size; cells the source lacks keep identity values.
        /// </summary>
        public Matrix44(IMatrix source)
            : this()
        {
            // this() runs first, so the identity diagonal is in place before the source's cells
            // are copied over it.
            this.Set(source);
        }
        public static Matrix44 operator +(Matrix44 lhs, Matrix44 rhs)
        {
            // The helper returns IMatrix, and the cast recovers Matrix44.
            return (Matrix44)MatrixFunction<Matrix44>.Add(lhs, rhs);
        }
        public static Matrix44 operator -(Matrix44 lhs, Matrix44 rhs)
        {
            return (Matrix44)MatrixFunction<Matrix44>.Subtract(lhs, rhs);
        }
        public static Matrix44 operator *(Matrix44 mtx, float scalar)
        {
            return (Matrix44)MatrixFunction<Matrix44>.Multiply(mtx, scalar);
        }
        public static Matrix44 operator /(Matrix44 mtx, float scalar)
        {
            return (Matrix44)MatrixFunction<Matrix44>.Divide(mtx, scalar);
        }
        /// <summary>
        /// Plain matrix product: rhs is applied first.
        /// </summary>
        public static Matrix44 operator *(Matrix44 lhs, Matrix44 rhs)
        {
            return (Matrix44)MatrixSquareFunction<Matrix44>.Multiply(lhs, rhs);
        }
        /// <summary>
        /// Transforms the vector by the matrix.
        /// </summary>
        public static Vector4 operator *(Matrix44 mtx, Vector4 vec)
        {
            Ensure.Argument.NotNull(mtx);
            Ensure.Argument.NotNull(vec);
            // Component i is row i dotted with (X, Y, Z, W). For example, identity with M03 = 5
            // maps (1, 2, 3, 1) to (6, 2, 3, 1). When W = 0, the fourth column adds nothing.
            return new Vector4(
                mtx[0, 0] * vec.X + mtx[0, 1] * vec.Y + mtx[0, 2] * vec.Z + mtx[0, 3] * vec.W,
                mtx[1, 0] * vec.X + mtx[1, 1] * vec.Y + mtx[1, 2] * vec.Z + mtx[1, 3] * vec.W,
                mtx[2, 0] * vec.X + mtx[2, 1] * vec.Y + mtx[2, 2] * vec.Z + mtx[2, 3] * vec.W,
                mtx[3, 0] * vec.X + mtx[3, 1] * vec.Y + mtx[3, 2] * vec.Z + mtx[3, 3] * vec.W);
        }
        public void Transpose()
        {
            // Transposes this instance in place through the helper.
            MatrixFunction<Matrix44>.Transpose(this);
        }
        public object Clone()
        {
            // The copy constructor gives the clone its own array, so later changes to either
            // matrix do not reach the other.
            return new Matrix44(this);
        }
        public void Set(object source)
        {
            // An object that is not a Matrix44 becomes null here before it reaches the helper.
            this.Set(source as Matrix44);
        }
        public void Set(Matrix44 source)
        {
            MatrixFunction<Matrix44>.Set(source, this);
        }
        public void Set(IMatrix source)
        {
            // Accepts any IMatrix, not only Matrix44. The copy constructor resolves to this
            // overload because its argument is typed IMatrix.
            MatrixFunction<Matrix44>.Set<IMatrix>(source, this);
        }
        public void Set(float m00, float m01, float m02, float m03, float m10, float m11, float m12, float m13, float m20, float m21, float m22, float m23, float m30, float m31, float m32, float m33)
        {
            // Fills row 0 first, then rows 1 to 3, matching the parameter order.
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
            this[3, 0] = m30;
            this[3, 1] = m31;
            this[3, 2] = m32;
            this[3, 3] = m33;
        }
        public void SetZero()
        {
            MatrixFunction<Matrix44>.SetZero(this);
        }
        public void SetIdentity()
        {
            MatrixFunction<Matrix44>.SetIdentity(this);
        }
        public void SetScale(float x, float y, float z)
        {
            // The helper writes into this matrix and decides which cells change.
            Matrix3DScaleRotateFunction<Matrix44>.SetScale(this, x, y, z);
        }
        public void SetRotateX(float radian)
        {
            Matrix3DScaleRotateFunction<Matrix44>.SetRotateX(this, radian);
        }
        public void SetRotateY(float radian)
        {
            Matrix3DScaleRotateFunction<Matrix44>.SetRotateY(this, radian);
        }
        public void SetRotateZ(float radian)
        {
            Matrix3DScaleRotateFunction<Matrix44>.SetRotateZ(this, radian);
        }
        public void SetRotateAxis(Vector3 axis, float radian)
        {
            Matrix3DScaleRotateFunction<Matrix44>.SetRotateAxis(this, axis, radian);
        }
        public void SetRotate(Quaternion quat)
        {
            Matrix3DScaleRotateFunction<Matrix44>.SetRotate(this, quat);
        }
        public void SetRotateEuler(Vector3 rotate)
        {
            Matrix3DScaleRotateFunction<Matrix44>.SetRotateEuler(this, rotate);
        }
        /// <summary>
        /// Hands the caller's Vector3 to the helper together with this matrix, and returns nothing
        /// itself.
        /// </summary>
        public void GetRotateEuler(Vector3 rotate)
        {
            Matrix3DScaleRotateFunction<Matrix44>.GetRotateEuler(this, rotate);
        }
        public void SetTranslate(float x, float y, float z)
        {
            Matrix3DTranslateFunction<Matrix44>.SetTranslate(this, x, y, z);
        }
        /// <summary>
        /// Row-major flattening.
        /// </summary>
        public float[] ToArray()
        {
            // Cell [r, c] goes to index r * 4 + c, so M23 is element 11.
            return new float[] { this.values[0, 0], this.values[0, 1], this.values[0, 2], this.values[0, 3], this.values[1, 0], this.values[1, 1], this.values[1, 2], this.values[1, 3], this.values[2, 0], this.values[2, 1], this.values[2, 2], this.values[2, 3], this.values[3, 0], this.values[3, 1], this.values[3, 2], this.values[3, 3] };
        }
        public override bool Equals(object other)
        {
            // Any argument that is not a Matrix44, null included, is passed on as null.
            return this.Equals(other as Matrix44);
        }
        public bool Equals(Matrix44 other)
        {
            return MatrixFunction<Matrix44>.Equals(this, other);
        }
        public bool Equals(Matrix44 other, float tolerance)
        {
            // The same comparison, with the tolerance passed through to the helper.
            return MatrixFunction<Matrix44>.Equals(this, other, tolerance);
        }
        public override int GetHashCode()
        {
            return MatrixFunction<Matrix44>.GetHashCode(this);
        }
        public override string ToString()
        {
            return MatrixFunction<Matrix44>.ToString(this);
        }
    }
}
