/*
 * Holds a 2×2 float matrix in a backing array indexed [row, column] and exposes it through named
 * cells, an indexer, detached row and column vectors and arithmetic operators. Element-wise
 * arithmetic, copying, comparison, hashing and formatting are handed to shared generic helpers
 * parameterised on Matrix22. The determinant and inverse come from Matrix22Function, and the scale
 * and rotation matrices come from Matrix2DScaleRotateFunction. Every constructor first puts 1 on
 * the diagonal, so an instance starts as the identity before any source values are applied. Set,
 * Invert, SafeInvert, instance Transpose, Scale and Rotate change this instance in place, while
 * the operators and the static Transpose return new instances.
 */
namespace BraraTia.ToolDevelopmentKit
{
    public sealed class Matrix22 : BraraTia.ToolDevelopmentKit.ComponentModel.ObservableObject, BraraTia.ToolDevelopmentKit.IMatrix, System.IEquatable<BraraTia.ToolDevelopmentKit.Matrix22>
    {
        private const int RowSize = 2;
        private const int ColumnSize = 2;
        /// <summary>
        /// readonly fixes only the array reference. The setters, Set and the in-place operations
        /// overwrite the cells directly, so every holder of the same Matrix22 reference sees the
        /// change.
        /// </summary>
        private readonly float[,] values = new float[2, 2];
        public static BraraTia.ToolDevelopmentKit.Matrix22 Zero
        {
            get
            {
                // Starts from a fresh identity and clears it, so each read returns a new all-zero
                // matrix that the caller may change without affecting later reads.
                BraraTia.ToolDevelopmentKit.Matrix22 result = new BraraTia.ToolDevelopmentKit.Matrix22();
                result.SetZero();
                return result;
            }
        }
        public static BraraTia.ToolDevelopmentKit.Matrix22 Identity
        {
            get
            {
                // The parameterless constructor already writes 1 on the diagonal, so this needs no
                // extra call and hands out a new instance on every read.
                return new BraraTia.ToolDevelopmentKit.Matrix22();
            }
        }
        public int ColumnCount
        {
            get
            {
                return 2;
            }
        }
        public int RowCount
        {
            get
            {
                return 2;
            }
        }
        public float Determinant
        {
            get
            {
                // Computed on each read as M00*M11 - M01*M10. For [[2,1],[4,3]] this is 2*3 - 1*4
                // = 2. A result of exactly 0 is the case in which Invert finds no inverse.
                return BraraTia.ToolDevelopmentKit.Matrix22Function<BraraTia.ToolDevelopmentKit.Matrix22>.GetDeterminant(this);
            }
        }
        public float M00
        {
            get
            {
                return this.values[0, 0];
            }
            set
            {
                this.values[0, 0] = value;
            }
        }
        public float M01
        {
            get
            {
                return this.values[0, 1];
            }
            set
            {
                this.values[0, 1] = value;
            }
        }
        public float M10
        {
            get
            {
                return this.values[1, 0];
            }
            set
            {
                this.values[1, 0] = value;
            }
        }
        public float M11
        {
            get
            {
                return this.values[1, 1];
            }
            set
            {
                this.values[1, 1] = value;
            }
        }
        public BraraTia.ToolDevelopmentKit.IVector[] Rows
        {
            get
            {
                // Each read builds new Vector2 copies of the two rows, so editing a returned
                // vector does not write back into the matrix.
                BraraTia.ToolDevelopmentKit.IVector[] result = new BraraTia.ToolDevelopmentKit.IVector[]
				{
					new BraraTia.ToolDevelopmentKit.Vector2(this[0, 0], this[0, 1]),
					new BraraTia.ToolDevelopmentKit.Vector2(this[1, 0], this[1, 1])
				};
                return result;
            }
        }
        public BraraTia.ToolDevelopmentKit.IVector[] Columns
        {
            get
            {
                // Columns are gathered across the rows: the first is (M00, M10) and the second is
                // (M01, M11). Like Rows, they are detached copies.
                BraraTia.ToolDevelopmentKit.IVector[] result = new BraraTia.ToolDevelopmentKit.IVector[]
				{
					new BraraTia.ToolDevelopmentKit.Vector2(this[0, 0], this[1, 0]),
					new BraraTia.ToolDevelopmentKit.Vector2(this[0, 1], this[1, 1])
				};
                return result;
            }
        }
        public float this[int row, int column]
        {
            get
            {
                // The indices go straight to the array, so anything outside 0..1 raises the
                // array's own IndexOutOfRangeException.
                return this.values[row, column];
            }
            set
            {
                this.values[row, column] = value;
            }
        }
        public Matrix22()
        {
            // A new float array is all zeros, so writing only the diagonal gives [[1,0],[0,1]].
            this.values[0, 0] = 1f;
            this.values[1, 1] = 1f;
        }
        public Matrix22(float m00, float m01, float m10, float m11)
        {
            // The identity seed comes before Set here as well, although Set then overwrites all
            // four cells.
            this.values[0, 0] = 1f;
            this.values[1, 1] = 1f;
            this.Set(m00, m01, m10, m11);
        }
        public Matrix22(BraraTia.ToolDevelopmentKit.Matrix22 source)
        {
            // This constructor and the conversion constructors below seed the identity first and
            // then call the matching Set overload, which hands the copy to the shared helper.
            this.values[0, 0] = 1f;
            this.values[1, 1] = 1f;
            this.Set(source);
        }
        public Matrix22(BraraTia.ToolDevelopmentKit.Matrix23 source)
        {
            this.values[0, 0] = 1f;
            this.values[1, 1] = 1f;
            this.Set(source);
        }
        public Matrix22(BraraTia.ToolDevelopmentKit.Matrix33 source)
        {
            this.values[0, 0] = 1f;
            this.values[1, 1] = 1f;
            this.Set(source);
        }
        public Matrix22(BraraTia.ToolDevelopmentKit.Matrix34 source)
        {
            this.values[0, 0] = 1f;
            this.values[1, 1] = 1f;
            this.Set(source);
        }
        public Matrix22(BraraTia.ToolDevelopmentKit.Matrix44 source)
        {
            this.values[0, 0] = 1f;
            this.values[1, 1] = 1f;
            this.Set(source);
        }
        public Matrix22(BraraTia.ToolDevelopmentKit.Vector2 row0, BraraTia.ToolDevelopmentKit.Vector2 row1)
        {
            this.values[0, 0] = 1f;
            this.values[1, 1] = 1f;
            this.Set(row0, row1);
        }
        public static BraraTia.ToolDevelopmentKit.Matrix22 operator +(BraraTia.ToolDevelopmentKit.Matrix22 lhs, BraraTia.ToolDevelopmentKit.Matrix22 rhs)
        {
            // The element-wise operators delegate to the shared generic helper and cast its result
            // back to Matrix22. The scalar operators below follow the same pattern.
            return (BraraTia.ToolDevelopmentKit.Matrix22)((object)BraraTia.ToolDevelopmentKit.MatrixFunction<BraraTia.ToolDevelopmentKit.Matrix22>.Add(lhs, rhs));
        }
        public static BraraTia.ToolDevelopmentKit.Matrix22 operator -(BraraTia.ToolDevelopmentKit.Matrix22 lhs, BraraTia.ToolDevelopmentKit.Matrix22 rhs)
        {
            return (BraraTia.ToolDevelopmentKit.Matrix22)((object)BraraTia.ToolDevelopmentKit.MatrixFunction<BraraTia.ToolDevelopmentKit.Matrix22>.Subtract(lhs, rhs));
        }
        public static BraraTia.ToolDevelopmentKit.Matrix22 operator *(BraraTia.ToolDevelopmentKit.Matrix22 mtx, float scalar)
        {
            return (BraraTia.ToolDevelopmentKit.Matrix22)((object)BraraTia.ToolDevelopmentKit.MatrixFunction<BraraTia.ToolDevelopmentKit.Matrix22>.Multiply(mtx, scalar));
        }
        public static BraraTia.ToolDevelopmentKit.Matrix22 operator /(BraraTia.ToolDevelopmentKit.Matrix22 mtx, float scalar)
        {
            return (BraraTia.ToolDevelopmentKit.Matrix22)((object)BraraTia.ToolDevelopmentKit.MatrixFunction<BraraTia.ToolDevelopmentKit.Matrix22>.Divide(mtx, scalar));
        }
        public static BraraTia.ToolDevelopmentKit.Matrix22 operator *(BraraTia.ToolDevelopmentKit.Matrix22 lhs, BraraTia.ToolDevelopmentKit.Matrix22 rhs)
        {
            // The matrix-by-matrix product uses the square-matrix helper, not the general helper
            // used by the element-wise operators.
            return (BraraTia.ToolDevelopmentKit.Matrix22)((object)BraraTia.ToolDevelopmentKit.MatrixSquareFunction<BraraTia.ToolDevelopmentKit.Matrix22>.Multiply(lhs, rhs));
        }
        public static BraraTia.ToolDevelopmentKit.Vector2 operator *(BraraTia.ToolDevelopmentKit.Matrix22 mtx, BraraTia.ToolDevelopmentKit.Vector2 vec)
        {
            Ensure.Argument.NotNull(mtx);
            Ensure.Argument.NotNull(vec);
            // Treats vec as a column vector: each output component is a matrix row dotted with
            // vec. For [[2,1],[4,3]] and (1,2) the result is (2+2, 4+6) = (4, 10).
            return new BraraTia.ToolDevelopmentKit.Vector2(mtx[0, 0] * vec.X + mtx[0, 1] * vec.Y, mtx[1, 0] * vec.X + mtx[1, 1] * vec.Y);
        }
        public static void Invert(BraraTia.ToolDevelopmentKit.Matrix22 mat)
        {
            // GetInverse yields null when the determinant is exactly 0, which is why the result is
            // checked before mat is overwritten in place.
            BraraTia.ToolDevelopmentKit.Matrix22 matrix = BraraTia.ToolDevelopmentKit.Matrix22.GetInverse(mat);
            Ensure.Operation.ObjectNotNull(matrix);
            mat.Set(matrix);
        }
        public static bool SafeInvert(BraraTia.ToolDevelopmentKit.Matrix22 mtx, BraraTia.ToolDevelopmentKit.Matrix22 substitute)
        {
            // A singular matrix is not treated as an error here. For example, [[1,2],[2,4]] has
            // determinant 1*4 - 2*2 = 0, so mtx receives substitute's values and false is
            // returned. Otherwise mtx becomes its own inverse and true is returned.
            Ensure.Argument.NotNull(substitute);
            BraraTia.ToolDevelopmentKit.Matrix22 matrix = BraraTia.ToolDevelopmentKit.Matrix22.GetInverse(mtx);
            if(matrix == null)
            {
                // When the caller passes mtx itself as substitute, the copy is skipped and the
                // matrix keeps its current values.
                if(!object.ReferenceEquals(mtx, substitute))
                {
                    mtx.Set(substitute);
                }
                return false;
            }
            mtx.Set(matrix);
            return true;
        }
        public static BraraTia.ToolDevelopmentKit.Matrix22 Transpose(BraraTia.ToolDevelopmentKit.Matrix22 mtx)
        {
            // Works on a copy, so the argument stays untouched; the instance Transpose below
            // changes this in place instead.
            BraraTia.ToolDevelopmentKit.Matrix22 matrix = new BraraTia.ToolDevelopmentKit.Matrix22(mtx);
            BraraTia.ToolDevelopmentKit.MatrixSquareFunction<BraraTia.ToolDevelopmentKit.Matrix22>.Transpose(matrix);
            return matrix;
        }
        public object Clone()
        {
            // The copy constructor gives the clone its own backing array, so the clone and the
            // original can be changed independently.
            return new BraraTia.ToolDevelopmentKit.Matrix22(this);
        }
        public void SetZero()
        {
            BraraTia.ToolDevelopmentKit.MatrixFunction<BraraTia.ToolDevelopmentKit.Matrix22>.SetZero(this);
        }
        public void SetIdentity()
        {
            BraraTia.ToolDevelopmentKit.MatrixFunction<BraraTia.ToolDevelopmentKit.Matrix22>.SetIdentity(this);
        }
        public void Set(object source)
        {
            // An argument that is not a Matrix22 reaches Set(Matrix22) as null through the
            // as-cast.
            this.Set((source as BraraTia.ToolDevelopmentKit.Matrix22));
        }
        public void Set(BraraTia.ToolDevelopmentKit.Matrix22 source)
        {
            BraraTia.ToolDevelopmentKit.MatrixFunction<BraraTia.ToolDevelopmentKit.Matrix22>.Set(source, this);
        }
        public void Set(BraraTia.ToolDevelopmentKit.Matrix23 source)
        {
            BraraTia.ToolDevelopmentKit.MatrixFunction<BraraTia.ToolDevelopmentKit.Matrix22>.Set<BraraTia.ToolDevelopmentKit.Matrix23>(source, this);
        }
        public void Set(BraraTia.ToolDevelopmentKit.Matrix33 source)
        {
            BraraTia.ToolDevelopmentKit.MatrixFunction<BraraTia.ToolDevelopmentKit.Matrix22>.Set<BraraTia.ToolDevelopmentKit.Matrix33>(source, this);
        }
        public void Set(BraraTia.ToolDevelopmentKit.Matrix34 source)
        {
            BraraTia.ToolDevelopmentKit.MatrixFunction<BraraTia.ToolDevelopmentKit.Matrix22>.Set<BraraTia.ToolDevelopmentKit.Matrix34>(source, this);
        }
        public void Set(BraraTia.ToolDevelopmentKit.Matrix44 source)
        {
            BraraTia.ToolDevelopmentKit.MatrixFunction<BraraTia.ToolDevelopmentKit.Matrix22>.Set<BraraTia.ToolDevelopmentKit.Matrix44>(source, this);
        }
        public void Set(float m00, float m01, float m10, float m11)
        {
            this[0, 0] = m00;
            this[0, 1] = m01;
            this[1, 0] = m10;
            this[1, 1] = m11;
        }
        public void Set(BraraTia.ToolDevelopmentKit.Vector2 row0, BraraTia.ToolDevelopmentKit.Vector2 row1)
        {
            // Each Vector2 supplies one row: row0 fills M00 and M01, and row1 fills M10 and M11.
            this.M00 = row0.X;
            this.M01 = row0.Y;
            this.M10 = row1.X;
            this.M11 = row1.Y;
        }
        public void Invert()
        {
            BraraTia.ToolDevelopmentKit.Matrix22.Invert(this);
        }
        public bool SafeInvert(BraraTia.ToolDevelopmentKit.Matrix22 substitute)
        {
            return BraraTia.ToolDevelopmentKit.Matrix22.SafeInvert(this, substitute);
        }
        public void Transpose()
        {
            BraraTia.ToolDevelopmentKit.MatrixSquareFunction<BraraTia.ToolDevelopmentKit.Matrix22>.Transpose(this);
        }
        public void SetScale(BraraTia.ToolDevelopmentKit.Vector2 scale)
        {
            // Checks vec for null before reading its components; the float overload then builds
            // the scale matrix through the shared 2D helper.
            Ensure.Argument.NotNull(scale);
            this.SetScale(scale.X, scale.Y);
        }
        public void SetScale(float x, float y)
        {
            BraraTia.ToolDevelopmentKit.Matrix2DScaleRotateFunction<BraraTia.ToolDevelopmentKit.Matrix22>.SetScale(this, x, y);
        }
        public void Scale(BraraTia.ToolDevelopmentKit.Vector2 scale)
        {
            Ensure.Argument.NotNull(scale);
            // Builds a separate pure scale matrix and puts it on the left of the product, with the
            // current contents on the right. Operand order matters for matrix products, so
            // swapping them would compose the two transforms the other way round.
            BraraTia.ToolDevelopmentKit.Matrix22 matrix = new BraraTia.ToolDevelopmentKit.Matrix22();
            matrix.SetScale(scale);
            // The product is a new instance, and Set copies its cells back into this matrix.
            this.Set(matrix * this);
        }
        public void Scale(float x, float y)
        {
            BraraTia.ToolDevelopmentKit.Matrix22 matrix = new BraraTia.ToolDevelopmentKit.Matrix22();
            matrix.SetScale(x, y);
            this.Set(matrix * this);
        }
        public void SetRotate(float radian)
        {
            BraraTia.ToolDevelopmentKit.Matrix2DScaleRotateFunction<BraraTia.ToolDevelopmentKit.Matrix22>.SetRotate(this, radian);
        }
        public void Rotate(float radian)
        {
            // Composes a rotation the same way Scale composes a scale. With radian π/2, SetRotate
            // gives [[0,-1],[1,0]], which maps the vector (1,0) to (0,1) under the vector product
            // above.
            BraraTia.ToolDevelopmentKit.Matrix22 matrix = new BraraTia.ToolDevelopmentKit.Matrix22();
            matrix.SetRotate(radian);
            this.Set(matrix * this);
        }
        public float[] ToArray()
        {
            // Flattens the cells row by row: M00, M01, M10, M11.
            return new float[]
			{
				this.values[0, 0], 
				this.values[0, 1], 
				this.values[1, 0], 
				this.values[1, 1]
			};
        }
        public override bool Equals(object other)
        {
            return this.Equals((other as BraraTia.ToolDevelopmentKit.Matrix22));
        }
        public bool Equals(BraraTia.ToolDevelopmentKit.Matrix22 other)
        {
            // Equals(object) reaches this overload through an as-cast, so any argument that is not
            // a Matrix22 arrives as null. The comparison itself is done by the shared helper, as
            // are the tolerance comparison, hashing and formatting below.
            return BraraTia.ToolDevelopmentKit.MatrixFunction<BraraTia.ToolDevelopmentKit.Matrix22>.Equals(this, other);
        }
        public bool Equals(BraraTia.ToolDevelopmentKit.Matrix22 other, float tolerance)
        {
            return BraraTia.ToolDevelopmentKit.MatrixFunction<BraraTia.ToolDevelopmentKit.Matrix22>.Equals(this, other, tolerance);
        }
        public override int GetHashCode()
        {
            return BraraTia.ToolDevelopmentKit.MatrixFunction<BraraTia.ToolDevelopmentKit.Matrix22>.GetHashCode(this);
        }
        public override string ToString()
        {
            return BraraTia.ToolDevelopmentKit.MatrixFunction<BraraTia.ToolDevelopmentKit.Matrix22>.ToString(this);
        }
        private static BraraTia.ToolDevelopmentKit.Matrix22 GetInverse(BraraTia.ToolDevelopmentKit.Matrix22 source)
        {
            // Matrix22Function returns default(TMatrix) for a zero determinant, and for this class
            // that default is null.
            return BraraTia.ToolDevelopmentKit.Matrix22Function<BraraTia.ToolDevelopmentKit.Matrix22>.Invert(source);
        }
    }
}
