/*
 * Holds a 2×3 float matrix used as a 2D affine transform: the left 2×2 block is the linear part,
 * column 2 is the translation, and a bottom row of 0 0 1 is implied. Layout, constructors and
 * delegation of element-wise work to shared helpers mirror Matrix22. The matrix product, the
 * vector product and the inverse are written out here so that the translation column is carried
 * through them. The determinant and the linear part of the inverse come from Matrix22Function,
 * which reads only the 2×2 block. The scale, rotation and translation matrices are built by the 2D
 * helper classes. Scale, Rotate and Translate put the new transform on the left of the current one
 * and store the result in place.
 */
namespace BraraTia.ToolDevelopmentKit
{
    public sealed class Matrix23 : BraraTia.ToolDevelopmentKit.ComponentModel.ObservableObject, BraraTia.ToolDevelopmentKit.IMatrix, System.IEquatable<BraraTia.ToolDevelopmentKit.Matrix23>
    {
        private const int RowSize = 2;
        private const int ColumnSize = 3;
        /// <summary>
        /// Indexed [row, column], with rows 0..1 and columns 0..2. Column 2 holds the translation.
        /// </summary>
        private readonly float[,] values = new float[2, 3];
        public static BraraTia.ToolDevelopmentKit.Matrix23 Zero
        {
            get
            {
                // Clears all six cells, including the translation column.
                BraraTia.ToolDevelopmentKit.Matrix23 result = new BraraTia.ToolDevelopmentKit.Matrix23();
                result.SetZero();
                return result;
            }
        }
        public static BraraTia.ToolDevelopmentKit.Matrix23 Identity
        {
            get
            {
                // The constructor sets only the diagonal, so this is the 2×2 identity with zero
                // translation.
                return new BraraTia.ToolDevelopmentKit.Matrix23();
            }
        }
        public int ColumnCount
        {
            get
            {
                return 3;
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
                // Reads only the 2×2 linear block, so the translation column never affects the
                // determinant.
                return BraraTia.ToolDevelopmentKit.Matrix22Function<BraraTia.ToolDevelopmentKit.Matrix23>.GetDeterminant(this);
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
        public float M02
        {
            get
            {
                return this.values[0, 2];
            }
            set
            {
                this.values[0, 2] = value;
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
        public float M12
        {
            get
            {
                return this.values[1, 2];
            }
            set
            {
                this.values[1, 2] = value;
            }
        }
        public BraraTia.ToolDevelopmentKit.IVector[] Rows
        {
            get
            {
                // Rows are full Vector3 copies, with Z being the translation component of that
                // row.
                BraraTia.ToolDevelopmentKit.IVector[] result = new BraraTia.ToolDevelopmentKit.IVector[]
				{
					new BraraTia.ToolDevelopmentKit.Vector3(this[0, 0], this[0, 1], this[0, 2]),
					new BraraTia.ToolDevelopmentKit.Vector3(this[1, 0], this[1, 1], this[1, 2])
				};
                return result;
            }
        }
        public BraraTia.ToolDevelopmentKit.IVector[] Columns
        {
            get
            {
                // Returns three detached 2-component columns; the last one is the translation
                // (M02, M12).
                BraraTia.ToolDevelopmentKit.IVector[] result = new BraraTia.ToolDevelopmentKit.IVector[]
				{
					new BraraTia.ToolDevelopmentKit.Vector2(this[0, 0], this[1, 0]),
					new BraraTia.ToolDevelopmentKit.Vector2(this[0, 1], this[1, 1]),
					new BraraTia.ToolDevelopmentKit.Vector2(this[0, 2], this[1, 2])
				};
                return result;
            }
        }
        public float this[int row, int column]
        {
            get
            {
                return this.values[row, column];
            }
            set
            {
                this.values[row, column] = value;
            }
        }
        public Matrix23()
        {
            // A zero-filled array plus the diagonal gives [[1,0,0],[0,1,0]].
            this.values[0, 0] = 1f;
            this.values[1, 1] = 1f;
        }
        public Matrix23(float m00, float m01, float m02, float m10, float m11, float m12)
        {
            this.values[0, 0] = 1f;
            this.values[1, 1] = 1f;
            this.Set(m00, m01, m02, m10, m11, m12);
        }
        public Matrix23(BraraTia.ToolDevelopmentKit.Matrix23 source)
        {
            this.values[0, 0] = 1f;
            this.values[1, 1] = 1f;
            this.Set(source);
        }
        public Matrix23(BraraTia.ToolDevelopmentKit.Matrix33 source)
        {
            // The conversion constructors seed the identity and then call the matching Set
            // overload, which hands the actual copy to the shared helper.
            this.values[0, 0] = 1f;
            this.values[1, 1] = 1f;
            this.Set(source);
        }
        public Matrix23(BraraTia.ToolDevelopmentKit.Matrix34 source)
        {
            this.values[0, 0] = 1f;
            this.values[1, 1] = 1f;
            this.Set(source);
        }
        public Matrix23(BraraTia.ToolDevelopmentKit.Matrix44 source)
        {
            this.values[0, 0] = 1f;
            this.values[1, 1] = 1f;
            this.Set(source);
        }
        public Matrix23(BraraTia.ToolDevelopmentKit.Vector3 row0, BraraTia.ToolDevelopmentKit.Vector3 row1)
        {
            this.values[0, 0] = 1f;
            this.values[1, 1] = 1f;
            this.Set(row0, row1);
        }
        public static BraraTia.ToolDevelopmentKit.Matrix23 operator +(BraraTia.ToolDevelopmentKit.Matrix23 lhs, BraraTia.ToolDevelopmentKit.Matrix23 rhs)
        {
            return (BraraTia.ToolDevelopmentKit.Matrix23)((object)BraraTia.ToolDevelopmentKit.MatrixFunction<BraraTia.ToolDevelopmentKit.Matrix23>.Add(lhs, rhs));
        }
        public static BraraTia.ToolDevelopmentKit.Matrix23 operator -(BraraTia.ToolDevelopmentKit.Matrix23 lhs, BraraTia.ToolDevelopmentKit.Matrix23 rhs)
        {
            return (BraraTia.ToolDevelopmentKit.Matrix23)((object)BraraTia.ToolDevelopmentKit.MatrixFunction<BraraTia.ToolDevelopmentKit.Matrix23>.Subtract(lhs, rhs));
        }
        public static BraraTia.ToolDevelopmentKit.Matrix23 operator *(BraraTia.ToolDevelopmentKit.Matrix23 mtx, float scalar)
        {
            return (BraraTia.ToolDevelopmentKit.Matrix23)((object)BraraTia.ToolDevelopmentKit.MatrixFunction<BraraTia.ToolDevelopmentKit.Matrix23>.Multiply(mtx, scalar));
        }
        public static BraraTia.ToolDevelopmentKit.Matrix23 operator /(BraraTia.ToolDevelopmentKit.Matrix23 mtx, float scalar)
        {
            return (BraraTia.ToolDevelopmentKit.Matrix23)((object)BraraTia.ToolDevelopmentKit.MatrixFunction<BraraTia.ToolDevelopmentKit.Matrix23>.Divide(mtx, scalar));
        }
        public static BraraTia.ToolDevelopmentKit.Matrix23 operator *(BraraTia.ToolDevelopmentKit.Matrix23 lhs, BraraTia.ToolDevelopmentKit.Matrix23 rhs)
        {
            Ensure.Argument.NotNull(lhs);
            Ensure.Argument.NotNull(rhs);
            // Multiplies two affine transforms as if both had a third row of 0 0 1. The linear
            // blocks multiply, and lhs's translation is added to lhs applied to rhs's translation.
            // For T = translate(1,0) and S = scale(2), T*S gives [[2,0,1],[0,2,0]].
            return new BraraTia.ToolDevelopmentKit.Matrix23(lhs[0, 0] * rhs[0, 0] + lhs[0, 1] * rhs[1, 0], lhs[0, 0] * rhs[0, 1] + lhs[0, 1] * rhs[1, 1], lhs[0, 0] * rhs[0, 2] + lhs[0, 1] * rhs[1, 2] + lhs[0, 2], lhs[1, 0] * rhs[0, 0] + lhs[1, 1] * rhs[1, 0], lhs[1, 0] * rhs[0, 1] + lhs[1, 1] * rhs[1, 1], lhs[1, 0] * rhs[0, 2] + lhs[1, 1] * rhs[1, 2] + lhs[1, 2]);
        }
        public static BraraTia.ToolDevelopmentKit.Vector2 operator *(BraraTia.ToolDevelopmentKit.Matrix23 mtx, BraraTia.ToolDevelopmentKit.Vector2 vec)
        {
            Ensure.Argument.NotNull(mtx);
            Ensure.Argument.NotNull(vec);
            // Treats vec as a point, so the translation column is always added. Under
            // [[2,0,1],[0,2,0]], (1,1) becomes (3,2).
            return new BraraTia.ToolDevelopmentKit.Vector2(mtx[0, 0] * vec.X + mtx[0, 1] * vec.Y + mtx[0, 2], mtx[1, 0] * vec.X + mtx[1, 1] * vec.Y + mtx[1, 2]);
        }
        public static void Invert(BraraTia.ToolDevelopmentKit.Matrix23 mat)
        {
            // GetInverse returns null when the linear block is singular, which is why the result
            // is checked before mat is overwritten.
            BraraTia.ToolDevelopmentKit.Matrix23 matrix = BraraTia.ToolDevelopmentKit.Matrix23.GetInverse(mat);
            Ensure.Operation.ObjectNotNull(matrix);
            mat.Set(matrix);
        }
        public static bool SafeInvert(BraraTia.ToolDevelopmentKit.Matrix23 mtx, BraraTia.ToolDevelopmentKit.Matrix23 substitute)
        {
            // When the linear block is singular, mtx becomes a copy of substitute (unless both are
            // the same object) and false is returned. Otherwise mtx becomes its inverse,
            // translation included, and true is returned.
            Ensure.Argument.NotNull(substitute);
            BraraTia.ToolDevelopmentKit.Matrix23 matrix = BraraTia.ToolDevelopmentKit.Matrix23.GetInverse(mtx);
            if(matrix == null)
            {
                if(!object.ReferenceEquals(mtx, substitute))
                {
                    mtx.Set(substitute);
                }
                return false;
            }
            mtx.Set(matrix);
            return true;
        }
        public static BraraTia.ToolDevelopmentKit.Matrix23 Transpose(BraraTia.ToolDevelopmentKit.Matrix23 mtx)
        {
            // Copies first so the argument is unchanged. The transposition is left to the general
            // helper rather than the square-matrix one used by Matrix22.
            BraraTia.ToolDevelopmentKit.Matrix23 matrix = new BraraTia.ToolDevelopmentKit.Matrix23(mtx);
            BraraTia.ToolDevelopmentKit.MatrixFunction<BraraTia.ToolDevelopmentKit.Matrix23>.Transpose(matrix);
            return matrix;
        }
        public object Clone()
        {
            return new BraraTia.ToolDevelopmentKit.Matrix23(this);
        }
        public void Set(object source)
        {
            // An argument that is not a Matrix23 reaches Set(Matrix23) as null through the
            // as-cast.
            this.Set((source as BraraTia.ToolDevelopmentKit.Matrix23));
        }
        public void Set(BraraTia.ToolDevelopmentKit.Matrix23 source)
        {
            BraraTia.ToolDevelopmentKit.MatrixFunction<BraraTia.ToolDevelopmentKit.Matrix23>.Set(source, this);
        }
        public void Set(BraraTia.ToolDevelopmentKit.Matrix33 source)
        {
            BraraTia.ToolDevelopmentKit.MatrixFunction<BraraTia.ToolDevelopmentKit.Matrix23>.Set<BraraTia.ToolDevelopmentKit.Matrix33>(source, this);
        }
        public void Set(BraraTia.ToolDevelopmentKit.Matrix34 source)
        {
            BraraTia.ToolDevelopmentKit.MatrixFunction<BraraTia.ToolDevelopmentKit.Matrix23>.Set<BraraTia.ToolDevelopmentKit.Matrix34>(source, this);
        }
        public void Set(BraraTia.ToolDevelopmentKit.Matrix44 source)
        {
            BraraTia.ToolDevelopmentKit.MatrixFunction<BraraTia.ToolDevelopmentKit.Matrix23>.Set<BraraTia.ToolDevelopmentKit.Matrix44>(source, this);
        }
        public void Set(float m00, float m01, float m02, float m10, float m11, float m12)
        {
            this[0, 0] = m00;
            this[0, 1] = m01;
            this[0, 2] = m02;
            this[1, 0] = m10;
            this[1, 1] = m11;
            this[1, 2] = m12;
        }
        public void Set(BraraTia.ToolDevelopmentKit.Vector3 row0, BraraTia.ToolDevelopmentKit.Vector3 row1)
        {
            // row0 and row1 each provide one full row, with Z landing in the translation column.
            this.M00 = row0.X;
            this.M01 = row0.Y;
            this.M02 = row0.Z;
            this.M10 = row1.X;
            this.M11 = row1.Y;
            this.M12 = row1.Z;
        }
        public void SetZero()
        {
            BraraTia.ToolDevelopmentKit.MatrixFunction<BraraTia.ToolDevelopmentKit.Matrix23>.SetZero(this);
        }
        public void SetIdentity()
        {
            BraraTia.ToolDevelopmentKit.MatrixFunction<BraraTia.ToolDevelopmentKit.Matrix23>.SetIdentity(this);
        }
        public void Invert()
        {
            BraraTia.ToolDevelopmentKit.Matrix23.Invert(this);
        }
        public bool SafeInvert(BraraTia.ToolDevelopmentKit.Matrix23 substitute)
        {
            return BraraTia.ToolDevelopmentKit.Matrix23.SafeInvert(this, substitute);
        }
        public void Transpose()
        {
            BraraTia.ToolDevelopmentKit.MatrixFunction<BraraTia.ToolDevelopmentKit.Matrix23>.Transpose(this);
        }
        public void SetScale(BraraTia.ToolDevelopmentKit.Vector2 scale)
        {
            this.SetScale(scale.X, scale.Y);
        }
        public void SetScale(float x, float y)
        {
            // The helper resets to identity before writing the diagonal, so any earlier rotation
            // and translation are discarded.
            BraraTia.ToolDevelopmentKit.Matrix2DScaleRotateFunction<BraraTia.ToolDevelopmentKit.Matrix23>.SetScale(this, x, y);
        }
        public void Scale(BraraTia.ToolDevelopmentKit.Vector2 scale)
        {
            Ensure.Argument.NotNull(scale);
            BraraTia.ToolDevelopmentKit.Matrix23 matrix = new BraraTia.ToolDevelopmentKit.Matrix23();
            // The scale matrix has no translation and is the left operand, so it also scales the
            // current translation: a translation of (1,0) under scale 2 becomes (2,0).
            matrix.SetScale(scale);
            this.Set(matrix * this);
        }
        public void Scale(float x, float y)
        {
            BraraTia.ToolDevelopmentKit.Matrix23 matrix = new BraraTia.ToolDevelopmentKit.Matrix23();
            matrix.SetScale(x, y);
            this.Set(matrix * this);
        }
        public void SetRotate(float radian)
        {
            BraraTia.ToolDevelopmentKit.Matrix2DScaleRotateFunction<BraraTia.ToolDevelopmentKit.Matrix23>.SetRotate(this, radian);
        }
        public void Rotate(float radian)
        {
            BraraTia.ToolDevelopmentKit.Matrix23 matrix = new BraraTia.ToolDevelopmentKit.Matrix23();
            // As with Scale, the rotation is the left operand, so the existing translation is
            // rotated too.
            matrix.SetRotate(radian);
            this.Set(matrix * this);
        }
        public void SetTranslate(BraraTia.ToolDevelopmentKit.Vector2 translate)
        {
            Ensure.Argument.NotNull(translate);
            this.SetTranslate(translate.X, translate.Y);
        }
        public void SetTranslate(float x, float y)
        {
            // The helper replaces the whole matrix with a pure translation, dropping any earlier
            // scale or rotation.
            BraraTia.ToolDevelopmentKit.Matrix2DTranslateFunction<BraraTia.ToolDevelopmentKit.Matrix23>.SetTranslate(this, x, y);
        }
        public void Translate(BraraTia.ToolDevelopmentKit.Vector2 translate)
        {
            BraraTia.ToolDevelopmentKit.Matrix23 matrix = new BraraTia.ToolDevelopmentKit.Matrix23();
            // With the translation on the left, the offset is added to the existing translation
            // and the linear block is left as it is. Translating [[2,0,1],[0,2,0]] by (0,3) gives
            // translation (1,3).
            matrix.SetTranslate(translate);
            this.Set(matrix * this);
        }
        public void Translate(float x, float y)
        {
            BraraTia.ToolDevelopmentKit.Matrix23 matrix = new BraraTia.ToolDevelopmentKit.Matrix23();
            matrix.SetTranslate(x, y);
            this.Set(matrix * this);
        }
        public float[] ToArray()
        {
            // Flattens the cells row by row, with each row's translation last.
            return new float[]
			{
				this.values[0, 0], 
				this.values[0, 1], 
				this.values[0, 2], 
				this.values[1, 0], 
				this.values[1, 1], 
				this.values[1, 2]
			};
        }
        public override bool Equals(object other)
        {
            return this.Equals((other as BraraTia.ToolDevelopmentKit.Matrix23));
        }
        public bool Equals(BraraTia.ToolDevelopmentKit.Matrix23 other)
        {
            return BraraTia.ToolDevelopmentKit.MatrixFunction<BraraTia.ToolDevelopmentKit.Matrix23>.Equals(this, other);
        }
        public bool Equals(BraraTia.ToolDevelopmentKit.Matrix23 other, float tolerance)
        {
            return BraraTia.ToolDevelopmentKit.MatrixFunction<BraraTia.ToolDevelopmentKit.Matrix23>.Equals(this, other, tolerance);
        }
        public override int GetHashCode()
        {
            return BraraTia.ToolDevelopmentKit.MatrixFunction<BraraTia.ToolDevelopmentKit.Matrix23>.GetHashCode(this);
        }
        public override string ToString()
        {
            return BraraTia.ToolDevelopmentKit.MatrixFunction<BraraTia.ToolDevelopmentKit.Matrix23>.ToString(this);
        }
        private static BraraTia.ToolDevelopmentKit.Matrix23 GetInverse(BraraTia.ToolDevelopmentKit.Matrix23 source)
        {
            // Matrix22Function inverts the linear block into a new instance whose translation
            // column starts at zero.
            BraraTia.ToolDevelopmentKit.Matrix23 matrix = BraraTia.ToolDevelopmentKit.Matrix22Function<BraraTia.ToolDevelopmentKit.Matrix23>.Invert(source);
            if(matrix == null)
            {
                return null;
            }
            // The inverse translation is -(A⁻¹·t). For a pure translation by (3,4), A⁻¹ is the
            // identity and the result is (-3,-4). For scale 2 with translation (1,0), the result
            // is (-0.5, 0).
            matrix[0, 2] = matrix[0, 0] * -source[0, 2] + matrix[0, 1] * -source[1, 2];
            matrix[1, 2] = matrix[1, 0] * -source[0, 2] + matrix[1, 1] * -source[1, 2];
            return matrix;
        }
    }
}
