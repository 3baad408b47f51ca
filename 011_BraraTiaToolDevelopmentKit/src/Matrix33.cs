/*
 * Stores a 3×3 matrix as a row-major float array, and the parameterless constructor makes it the
 * identity. Element access and the vector product are computed here. Arithmetic, the square
 * product, equality, hashing, text, and the scale and rotation setters go to shared generic
 * helpers parameterised on Matrix33. Inversion runs through the private GetInverse and the 3×3
 * helper, and this matrix is overwritten only after a non-null inverse comes back. The cell
 * setters write the array directly, without change notifications, even though the class derives
 * from ObservableObject.
 */
namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// 3×3 matrix: rotation and scale in 3D, laid out like Matrix22.
    /// </summary>
    public sealed class Matrix33 : ComponentModel.ObservableObject, IMatrix, System.IEquatable<Matrix33>
    {
        /// <summary>
        /// The first index is the row, matching the indexer and the Mrc properties, so M12 is row
        /// 1, column 2.
        /// </summary>
        private readonly float[,] values = new float[3, 3];
        /// <summary>
        /// Builds a fresh instance on each read, so callers may modify the result without affecting
        /// later reads.
        /// </summary>
        public static Matrix33 Zero
        {
            get
            {
                Matrix33 result = new Matrix33();
                result.SetZero();
                return result;
            }
        }
        public static Matrix33 Identity
        {
            // The parameterless constructor already sets the identity, so each read returns a new
            // identity matrix.
            get { return new Matrix33(); }
        }
        public int ColumnCount
        {
            get { return 3; }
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
            get { return Matrix33Function<Matrix33>.GetDeterminant(this); }
        }
        /// <summary>
        /// Cell accessors write straight into the array and raise no property-change notification.
        /// </summary>
        public float M00 { get { return this.values[0, 0]; } set { this.values[0, 0] = value; } }
        public float M01 { get { return this.values[0, 1]; } set { this.values[0, 1] = value; } }
        public float M02 { get { return this.values[0, 2]; } set { this.values[0, 2] = value; } }
        public float M10 { get { return this.values[1, 0]; } set { this.values[1, 0] = value; } }
        public float M11 { get { return this.values[1, 1]; } set { this.values[1, 1] = value; } }
        public float M12 { get { return this.values[1, 2]; } set { this.values[1, 2] = value; } }
        public float M20 { get { return this.values[2, 0]; } set { this.values[2, 0] = value; } }
        public float M21 { get { return this.values[2, 1]; } set { this.values[2, 1] = value; } }
        public float M22 { get { return this.values[2, 2]; } set { this.values[2, 2] = value; } }
        /// <summary>
        /// Rows and Columns return new Vector3 copies; writing to them leaves the matrix unchanged.
        /// </summary>
        public IVector[] Rows
        {
            get
            {
                return new IVector[]
                {
                    new Vector3(this[0, 0], this[0, 1], this[0, 2]),
                    new Vector3(this[1, 0], this[1, 1], this[1, 2]),
                    new Vector3(this[2, 0], this[2, 1], this[2, 2])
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
                    new Vector3(this[0, 2], this[1, 2], this[2, 2])
                };
            }
        }
        /// <summary>
        /// Indices outside 0..2 throw IndexOutOfRangeException from the underlying array.
        /// </summary>
        public float this[int row, int column]
        {
            get { return this.values[row, column]; }
            set { this.values[row, column] = value; }
        }
        /// <summary>
        /// A new float array is all zeros, so setting only the diagonal is enough to give the
        /// identity.
        /// </summary>
        public Matrix33()
        {
            this.values[0, 0] = 1f;
            this.values[1, 1] = 1f;
            this.values[2, 2] = 1f;
        }
        /// <summary>
        /// Does not chain to the identity constructor, because Set assigns all nine cells.
        /// </summary>
        public Matrix33(float m00, float m01, float m02, float m10, float m11, float m12, float m20, float m21, float m22)
        {
            this.Set(m00, m01, m02, m10, m11, m12, m20, m21, m22);
        }
        /// <summary>
        /// Copies the overlapping cells of any size; cells the source lacks keep identity values.
        /// </summary>
        public Matrix33(IMatrix source)
            : this()
        {
            this.Set(source);
        }
        public static Matrix33 operator +(Matrix33 lhs, Matrix33 rhs)
        {
            return (Matrix33)MatrixFunction<Matrix33>.Add(lhs, rhs);
        }
        public static Matrix33 operator -(Matrix33 lhs, Matrix33 rhs)
        {
            return (Matrix33)MatrixFunction<Matrix33>.Subtract(lhs, rhs);
        }
        public static Matrix33 operator *(Matrix33 mtx, float scalar)
        {
            return (Matrix33)MatrixFunction<Matrix33>.Multiply(mtx, scalar);
        }
        public static Matrix33 operator /(Matrix33 mtx, float scalar)
        {
            return (Matrix33)MatrixFunction<Matrix33>.Divide(mtx, scalar);
        }
        /// <summary>
        /// Plain matrix product: rhs is applied first.
        /// </summary>
        public static Matrix33 operator *(Matrix33 lhs, Matrix33 rhs)
        {
            return (Matrix33)MatrixSquareFunction<Matrix33>.Multiply(lhs, rhs);
        }
        /// <summary>
        /// Transforms the vector by the matrix.
        /// </summary>
        public static Vector3 operator *(Matrix33 mtx, Vector3 vec)
        {
            Ensure.Argument.NotNull(mtx);
            Ensure.Argument.NotNull(vec);
            // Column-vector convention: each result component is one matrix row dotted with the
            // vector, so the diagonal matrix (2, 3, 4) maps (1, 1, 1) to (2, 3, 4).
            return new Vector3(
                mtx[0, 0] * vec.X + mtx[0, 1] * vec.Y + mtx[0, 2] * vec.Z,
                mtx[1, 0] * vec.X + mtx[1, 1] * vec.Y + mtx[1, 2] * vec.Z,
                mtx[2, 0] * vec.X + mtx[2, 1] * vec.Y + mtx[2, 2] * vec.Z);
        }
        /// <summary>
        /// Throws InvalidOperationException when the matrix is singular.
        /// </summary>
        public void Invert()
        {
            // The inverse is computed into a separate matrix and copied in only after the null
            // check, so a singular matrix leaves this one unchanged.
            Matrix33 matrix = Matrix33.GetInverse(this);
            Ensure.Operation.ObjectNotNull(matrix);
            this.Set(matrix);
        }
        public void Transpose()
        {
            MatrixFunction<Matrix33>.Transpose(this);
        }
        public object Clone()
        {
            // The copy constructor gives the clone its own array.
            return new Matrix33(this);
        }
        public void Set(object source)
        {
            // Any other type arrives at Set(Matrix33) as null.
            this.Set(source as Matrix33);
        }
        /// <summary>
        /// A Matrix33 argument binds to this overload rather than to Set(IMatrix), which accepts a
        /// matrix of any size.
        /// </summary>
        public void Set(Matrix33 source)
        {
            MatrixFunction<Matrix33>.Set(source, this);
        }
        public void Set(IMatrix source)
        {
            MatrixFunction<Matrix33>.Set<IMatrix>(source, this);
        }
        /// <summary>
        /// Arguments are in row-major order, matching ToArray.
        /// </summary>
        public void Set(float m00, float m01, float m02, float m10, float m11, float m12, float m20, float m21, float m22)
        {
            this[0, 0] = m00;
            this[0, 1] = m01;
            this[0, 2] = m02;
            this[1, 0] = m10;
            this[1, 1] = m11;
            this[1, 2] = m12;
            this[2, 0] = m20;
            this[2, 1] = m21;
            this[2, 2] = m22;
        }
        public void SetZero()
        {
            MatrixFunction<Matrix33>.SetZero(this);
        }
        public void SetIdentity()
        {
            MatrixFunction<Matrix33>.SetIdentity(this);
        }
        public void SetScale(float x, float y, float z)
        {
            // The scale and rotation setters delegate to the shared 3D scale-rotate helper, which
            // Matrix34 uses too.
            Matrix3DScaleRotateFunction<Matrix33>.SetScale(this, x, y, z);
        }
        public void SetRotateX(float radian)
        {
            Matrix3DScaleRotateFunction<Matrix33>.SetRotateX(this, radian);
        }
        public void SetRotateY(float radian)
        {
            Matrix3DScaleRotateFunction<Matrix33>.SetRotateY(this, radian);
        }
        public void SetRotateZ(float radian)
        {
            Matrix3DScaleRotateFunction<Matrix33>.SetRotateZ(this, radian);
        }
        public void SetRotateAxis(Vector3 axis, float radian)
        {
            Matrix3DScaleRotateFunction<Matrix33>.SetRotateAxis(this, axis, radian);
        }
        public void SetRotate(Quaternion quat)
        {
            Matrix3DScaleRotateFunction<Matrix33>.SetRotate(this, quat);
        }
        public void SetRotateEuler(Vector3 rotate)
        {
            Matrix3DScaleRotateFunction<Matrix33>.SetRotateEuler(this, rotate);
        }
        /// <summary>
        /// The angles are written into the given vector, since nothing is returned.
        /// </summary>
        public void GetRotateEuler(Vector3 rotate)
        {
            Matrix3DScaleRotateFunction<Matrix33>.GetRotateEuler(this, rotate);
        }
        /// <summary>
        /// Row-major flattening.
        /// </summary>
        public float[] ToArray()
        {
            // The index is row * 3 + column, so M12 sits at 5 and M20 at 6.
            return new float[] { this.values[0, 0], this.values[0, 1], this.values[0, 2], this.values[1, 0], this.values[1, 1], this.values[1, 2], this.values[2, 0], this.values[2, 1], this.values[2, 2] };
        }
        /// <summary>
        /// A non-Matrix33 argument reaches Equals(Matrix33) as null.
        /// </summary>
        public override bool Equals(object other)
        {
            return this.Equals(other as Matrix33);
        }
        public bool Equals(Matrix33 other)
        {
            return MatrixFunction<Matrix33>.Equals(this, other);
        }
        public bool Equals(Matrix33 other, float tolerance)
        {
            return MatrixFunction<Matrix33>.Equals(this, other, tolerance);
        }
        public override int GetHashCode()
        {
            return MatrixFunction<Matrix33>.GetHashCode(this);
        }
        public override string ToString()
        {
            return MatrixFunction<Matrix33>.ToString(this);
        }
        private static Matrix33 GetInverse(Matrix33 source)
        {
            // The 3×3 helper yields null for a singular matrix, and that null passes straight to
            // Invert.
            Matrix33 matrix = Matrix33Function<Matrix33>.Invert(source);
            if(matrix == null)
            {
                return null;
            }
            return matrix;
        }
    }
}
