/*
 * A mutable two-component float vector for the graph editor, where X is the horizontal axis (a
 * key's frame) and Y the vertical axis (its value). Every write to X or Y raises a
 * property-changed notification, and the setters, snapping and normalization all go through those
 * properties. The arithmetic operators and the static Normalize return new vectors, while Set,
 * SetZero, Round, FitToGrid and the instance normalizers change this vector in place. Equality is
 * exact per component, with an overload that takes a tolerance, and ToPoint rounds to whole
 * numbers for drawing.
 */
using System;
using BraraTia.ToolDevelopmentKit.Animation.Curve;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    internal sealed class GraphVector2 : ComponentModel.ObservableObject, ICloneable, ISettable, IEquatable<GraphVector2>, IVector
    {
        //=========================================================================
        // グラフエディタで使用される2次元ベクトル構造体です。
        //=========================================================================
        #region || ##CONST : 定数

        private const int FloatRoundDigit = 3;

        #endregion //|| ##CONST : 定数

        #region || #PRIVATE : 非公開：変数

        #region Common

        /// <summary>
        /// These backing fields are written only through the X and Y setters, so no change escapes
        /// notification; they start at 0.
        /// </summary>
        private float x;
        private float y;

        #endregion //Common

        #endregion //|| #PRIVATE : 非公開：変数

        #region || &STATIC : 静的メソッド

        #endregion //|| &STATIC : 静的メソッド

        #region || .PROTECTED : 継承可：メソッド

        #region CommonProtected

        #endregion //CommonProtected

        #region PhysicsProtected

        #endregion //PhysicsProtected

        #endregion //|| .PROTECTED : 継承可：メソッド

        #region || +PUBLIC : 公開：メソッド/プロパティ

        #region Common

        #region Constructor/Destractor

        /// <summary>
        /// 初期値が[0,0]の GraphVector2 クラスを生成する。
        /// </summary>
        public GraphVector2()
        {
        }

        /// <summary>
        /// 引数で指定された GraphVector2 の値を持つ GraphVector2 クラスを生成する。
        /// </summary>
        /// <param name="source">複製元の GraphVector2</param>
        public GraphVector2(GraphVector2 source)
        {
            // Copies the values through Set, which checks source with Ensure.Argument.NotNull
            // before reading it.
            this.Set(source);
        }

        /// <summary>
        /// 引数で指定された Vector2 の値を持つ GraphVector2 クラスを生成する。
        /// </summary>
        /// <param name="source">複製元の Vector2</param>
        public GraphVector2(Vector2 source)
        {
            this.Set(source);
        }

        /// <summary>
        /// 引数で指定された Point の値を持つ GraphVector2 クラスを生成する。
        /// </summary>
        /// <param name="source">複製元の Point</param>
        public GraphVector2(System.Windows.Point source)
        {
            this.Set(source);
        }

        /// <summary>
        /// 引数で指定された x,y の値を持つ GraphVector2 クラスを生成する。
        /// </summary>
        /// <param name="x">設定する x の値</param>
        /// <param name="y">設定する y の値</param>
        public GraphVector2(float x, float y)
        {
            this.Set(x, y);
        }

        /// <summary>
        /// 要素の数が2で、引数で指定された配列の値を持つGraphVector2クラスを生成する。
        /// </summary>
        /// <param name="source">複製元の float 配列</param>
        public GraphVector2(float[] source)
        {
            // The array must hold exactly two elements, as Set(float[]) checks.
            this.Set(source);
        }

        /// <summary>
        /// 引数で指定された IFloatKey の値を持つ GraphVector2 クラスを生成する。
        /// </summary>
        /// <param name="source">複製元の IFloatKey</param>
        public GraphVector2(IFloatKey source)
        {
            // The key's Frame becomes X and its Value becomes Y.
            this.Set(source);
        }

        #endregion //Constructor/Destractor

        #region Property

        /// <summary>
        /// ベクトルの次元を取得する。
        /// </summary>
        public int Dimension
        {
            get
            {
                return 2;
            }
        }

        /// <summary>
        /// x の値
        /// </summary>
        public float X
        {
            get
            {
                return this.x;
            }

            set
            {
                this.x = value;
                // The notification is raised on every assignment, even when the value does not
                // change.
                this.OnPropertyChanged("X");
            }
        }

        /// <summary>
        /// y の値
        /// </summary>
        public float Y
        {
            get
            {
                return this.y;
            }

            set
            {
                this.y = value;
                this.OnPropertyChanged("Y");
            }
        }

        /// <summary>
        /// ベクトルの長さを取得する。(原点と座標で形成される直線)
        /// </summary>
        public float Length
        {
            get
            {
                // For (3, 4) the squared length is 25 and the length is 5.
                return (float)Math.Sqrt(this.LengthSquared);
            }
        }

        /// <summary>
        /// ベクトルの長さの二乗を取得する。
        /// </summary>
        public float LengthSquared
        {
            get
            {
                return this.X * this.X + this.Y * this.Y;
            }
        }

        #endregion //Property

        #region Indexer

        /// <summary>
        /// ベクトルの要素へのアクセサを行う。
        /// </summary>
        public float this[int i]
        {
            get
            {
                // Index 0 maps to X and index 1 to Y, and any other index throws
                // ArgumentOutOfRangeException. Writes go through the properties, so they notify.
                switch (i)
                {
                case 0: return this.X;      //x
                case 1: return this.Y;      //y
                default:
                    throw new System.ArgumentOutOfRangeException();
                }
            }

            set
            {
                switch (i)
                {
                case 0: this.X = value; return;     //x
                case 1: this.Y = value; return;     //y
                default:
                    throw new System.ArgumentOutOfRangeException();
                }
            }
        }

        #endregion //Indexer

        #region Operator

        // 加算
        public static GraphVector2 operator +(GraphVector2 lhs, GraphVector2 rhs)
        {
            Ensure.Argument.NotNull(lhs);
            Ensure.Argument.NotNull(rhs);
            // Operators work per component and return a new vector, leaving both operands
            // unchanged.
            return new GraphVector2(lhs.X + rhs.X, lhs.Y + rhs.Y);
        }

        // 乗算(GraphVector2と他のベクトルの乗算)
        public static GraphVector2 operator *(GraphVector2 lhs, GraphVector2 rhs)
        {
            Ensure.Argument.NotNull(lhs);
            Ensure.Argument.NotNull(rhs);
            // This is a per-component product, not a dot product: (2, 3) * (4, 5) is (8, 15). Use
            // Dot for the scalar product.
            return new GraphVector2(lhs.X * rhs.X, lhs.Y * rhs.Y);
        }

        // 除算(GraphVector2と他のベクトルの除算)
        public static GraphVector2 operator /(GraphVector2 lhs, GraphVector2 rhs)
        {
            Ensure.Argument.NotNull(lhs);
            Ensure.Argument.NotNull(rhs);
            return new GraphVector2(lhs.X / rhs.X, lhs.Y / rhs.Y);
        }

        // 減算
        public static GraphVector2 operator -(GraphVector2 lhs, GraphVector2 rhs)
        {
            Ensure.Argument.NotNull(lhs);
            Ensure.Argument.NotNull(rhs);
            return new GraphVector2(lhs.X - rhs.X, lhs.Y - rhs.Y);
        }

        // 乗算
        public static GraphVector2 operator *(GraphVector2 vec, float scalar)
        {
            Ensure.Argument.NotNull(vec);
            return new GraphVector2(vec.X * scalar, vec.Y * scalar);
        }

        // 除算
        public static GraphVector2 operator /(GraphVector2 vec, float scalar)
        {
            Ensure.Argument.NotNull(vec);
            // Ensure.Operation.DividerNotZero checks the divider before any division.
            Ensure.Operation.DividerNotZero(scalar);
            return new GraphVector2(vec.X / scalar, vec.Y / scalar);
        }

        #endregion //Operator

        #region Method

        /// <summary>
        /// ベクトルの情報を文字列化する。
        /// </summary>
        public override string ToString()
        {
            // For X = 1.5 and Y = 2 this gives "[1.5 2]"; string.Format formats the numbers in the
            // current culture.
            return string.Format("[{0} {1}]", this.X, this.Y);
        }

        #region 内積 Dot

        /// <summary>
        /// 内積を返す。
        /// </summary>
        public static float Dot(GraphVector2 lhs, GraphVector2 rhs)
        {
            Ensure.Argument.NotNull(lhs);
            Ensure.Argument.NotNull(rhs);
            return lhs.X * rhs.X + lhs.Y * rhs.Y;
        }

        // 内積
        public float Dot(GraphVector2 vec)
        {
            return GraphVector2.Dot(this, vec);
        }

        #endregion //内積 Dot

        #region 正規化 Normalize

        /// <summary>
        /// 正規化したベクトルを返す。(長さが 0 の場合は System.DivideByZeroException 例外が発生します)
        /// </summary>
        public static GraphVector2 Normalize(GraphVector2 vec)
        {
            // Works on a copy, so vec stays unchanged. A zero-length vec makes the copy's
            // Normalize throw DivideByZeroException.
            GraphVector2 result = new GraphVector2(vec);
            result.Normalize();
            return result;
        }

        /// <summary>
        /// 正規化したベクトルを返す。
        /// ベクトルの長さが 0 の場合には除算エラーにならないように、絶対に長さが 0 にならないベクトルに置き換えて正規化して返します。
        /// 戻り値 : ベクトルの長さが 0 なら false、それ以外なら true
        /// </summary>
        public static bool SafeNormalize(GraphVector2 vec, GraphVector2 substitute)
        {
            Ensure.Argument.NotNull(vec);
            Ensure.Argument.NotNull(substitute);

            // The squared length is computed once and reused for both the zero test and the
            // scaling.
            float lengthSqr = vec.LengthSquared;

            if (vec.IsZero(lengthSqr))
            {
                // vec is changed in place. A zero vector takes the substitute's values as they
                // are, without normalizing them, and the method returns false.
                vec.Set(substitute);
                return false;
            }

            vec.Normalize(lengthSqr);
            return true;
        }

        /// <summary>
        /// ベクトルを正規化する。(長さが 0 の場合は System.DivideByZeroException 例外が発生します)
        /// </summary>
        public void Normalize()
        {
            float lengthSqr = this.LengthSquared;

            if (this.IsZero(lengthSqr))
            {
                // A vector counts as zero when its squared length is at most 1E-14, so very short
                // vectors also throw here.
                throw new System.DivideByZeroException();
            }

            this.Normalize(lengthSqr);
        }

        /// <summary>
        /// ベクトルを正規化する。長さが 0 の場合は substitute の値に置き換える。
        /// 戻り値 : ベクトルの長さが 0 なら false、それ以外なら true
        /// </summary>
        public bool SafeNormalize(GraphVector2 substitute)
        {
            // Delegates to the static form, with this vector as the one that is changed.
            return GraphVector2.SafeNormalize(this, substitute);
        }

        #endregion //正規化 Normalize

        #region ベクトル情報取得 Get

        /// <summary>
        /// ベクトルから float[] に変換して返す。
        /// </summary>
        public float[] ToArray()
        {
            // Components are in the order X then Y, matching the indexer.
            return new float[] { this.X, this.Y };
        }

        #endregion //ベクトル情報取得 Get

        #region Setter

        // ISettable メンバ (キャストあり)
        public void Set(Object source)
        {
            // Anything that is not an IVector fails the argument check; the cast result then goes
            // to Set(IVector).
            Ensure.Argument.True(source is IVector);
            this.Set(source as IVector);
        }

        // IVector メンバ
        public void Set(IVector source)
        {
            Ensure.Argument.NotNull(source);
            // Only another two-dimensional vector is accepted, and its components are read by
            // index 0 and 1.
            Ensure.Argument.True(this.Dimension == source.Dimension);
            this.Set(source[0], source[1]);
        }

        // GraphVector2 メンバ
        public void Set(GraphVector2 source)
        {
            Ensure.Argument.NotNull(source);
            this.Set(source.X, source.Y);
        }

        /// <summary>
        /// ベクトル情報を上書きする。
        /// </summary>
        public void Set(Vector2 source)
        {
            Ensure.Argument.NotNull(source);
            this.Set(source.X, source.Y);
        }

        /// <summary>
        /// ベクトル情報を上書きする。
        /// </summary>
        public void Set(IFloatKey source)
        {
            Ensure.Argument.NotNull(source);
            this.Set(source.Frame, source.Value);
        }

        /// <summary>
        /// ベクトル情報を上書きする。
        /// </summary>
        public void Set(float x, float y)
        {
            // X is assigned before Y, so a handler of the X notification still sees the old Y.
            this.X = x;
            this.Y = y;
        }

        /// <summary>
        /// ベクトル情報を上書きする。
        /// </summary>
        public void Set(float[] source)
        {
            Ensure.Argument.NotNull(source);
            // 要素数の異なった配列を受け取ることができない様にサイズを指定している。
            Ensure.Argument.True(this.Dimension == source.Length);
            this.Set(source[0], source[1]);
        }

        /// <summary>
        /// ベクトル情報を上書きする。
        /// </summary>
        public void Set(System.Windows.Point source)
        {
            // The Point's double coordinates are narrowed to float, which can lose precision for
            // large values or fine fractions.
            this.Set((float)source.X, (float)source.Y);
        }

        #endregion //Setter

        /// <summary>
        /// ベクトルの各要素を0で初期化する。
        /// </summary>
        public void SetZero()
        {
            this.X = 0;
            this.Y = 0;
        }

        /// <summary>
        /// ベクトルの各要素の小数点を四捨五入して返す。
        /// </summary>
        public GraphVector2 Round()
        {
            // Rounds both components to whole numbers in place and returns this same instance.
            // Math.Round's default rounds halves to the even neighbour, so 2.5 becomes 2 and 3.5
            // becomes 4.
            this.X = (float)Math.Round(this.X);
            this.Y = (float)Math.Round(this.Y);

            return this;
        }

        /// <summary>
        /// 実（参照）ではなく、クローンを作成する。
        /// </summary>
        public Object Clone()
        {
            // The copy has its own fields, so changing it does not affect this vector.
            return new GraphVector2(this);
        }

        /// <summary>
        /// ゼロベクトルかどうかを判定する。
        /// </summary>
        public bool IsZero()
        {
            return IsZero(LengthSquared);
        }

        /// <summary>
        ///  ベクトルが等しいかどうか判定する。
        /// </summary>
        public override bool Equals(Object other)
        {
            // Any object that is not a GraphVector2, null included, compares unequal.
            return this.Equals(other as GraphVector2);
        }

        /// <summary>
        ///  ベクトルが等しいかどうか判定する。
        /// </summary>
        public bool Equals(GraphVector2 other)
        {
            if (object.ReferenceEquals(this, other))
            {
                return true;
            }
            if ((object)other == null)
            {
                return false;
            }

            // Components are compared exactly, so values that differ only by float rounding are
            // unequal; use the tolerance overload for those.
            return (this.X == other.X) && (this.Y == other.Y);
        }

        /// <summary>
        ///  ベクトルがおおよそ等しいかどうか判定する。
        /// </summary>
        public bool Equals(GraphVector2 other, float tolerance)
        {
            if (object.ReferenceEquals(this, other))
            {
                return true;
            }
            if ((object)other == null)
            {
                return false;
            }

            // Both components must lie within the tolerance, as judged by
            // FloatUtility.NearlyEqual.
            return FloatUtility.NearlyEqual(this.X, other.X, tolerance) &&
                   FloatUtility.NearlyEqual(this.Y, other.Y, tolerance);
        }

        /// <summary>
        ///  ハッシュコードを返します。
        /// </summary>
        public override int GetHashCode()
        {
            float hash = this.X;
            // The hash is the XOR of the two component hashes, which is consistent with exact
            // Equals. Because the vector is mutable, changing X or Y changes the hash, and (a, b)
            // and (b, a) get the same hash.
            return hash.GetHashCode() ^ this.Y.GetHashCode();
        }

        #region 座標に関するメソッド Position

        /// <summary>
        /// ポイント座標を返す。
        /// </summary>
        public System.Windows.Point ToPoint()
        {
            // Each component is rounded to the nearest whole number, with halves going to the even
            // neighbour, so (10.6, 2.5) becomes the point (11, 2).
            return new System.Windows.Point((int)Math.Round(this.X), (int)Math.Round(this.Y));
        }

        /// <summary>
        /// 指定したマスにスナップするための関数。
        /// </summary>
        public void FitToGrid(GraphVector2 snapSize)
        {
            if (snapSize == null)
            {
                // A null snap size leaves the vector unchanged.
                return;
            }
            this.X = FitToGrid(this.X, snapSize.X);
            this.Y = FitToGrid(this.Y, snapSize.Y);
        }

        /// <summary>
        /// 与えられた value を与えられたマスにスナップした値を返す。
        /// </summary>
        private float FitToGrid(float value, float gridSize)
        {
            // A zero or negative grid size leaves that component as it is, so each axis is snapped
            // or skipped on its own.
            if (gridSize <= 0)
            {
                // 異常値が入っている
                return value;
            }

            // Snaps to the nearest multiple of gridSize, then rounds to FloatRoundDigit decimals
            // to drop float noise. With grid 0.5, 7.3 divides to 14.6, rounds to 15 and becomes
            // 7.5; with grid 0.1, 0.26 becomes 0.3.
            value /= gridSize;
            value = (int)Math.Round(value);
            value *= gridSize;

            value = (float)Math.Round(value, FloatRoundDigit);

            return value;
        }

        /// <summary>
        /// 与えられた digits で値を丸める。
        /// </summary>
        private void Round(int digits)
        {
            // Rounds each component in place to the given number of decimal places.
            this.X = (float)Math.Round(this.X, digits);
            this.Y = (float)Math.Round(this.Y, digits);
        }

        /// <summary>
        /// 与えられた lengthSquared がゼロと等しいかチェックする。
        /// </summary>
        private bool IsZero(float lengthSquared)
        {
            float lengthTolerance = 1E-14f;
            // The threshold applies to the squared length, so any vector shorter than about 1E-7
            // counts as zero.
            return lengthSquared <= lengthTolerance;
        }

        /// <summary>
        /// 与えられた lengthSquared で正規化する。
        /// </summary>
        private void Normalize(float lengthSquared)
        {
            // A squared length of exactly 1 is treated as already normalized, and the vector is
            // left untouched.
            if (lengthSquared == 1) { return; }

            // Scales by the reciprocal of the length: for (3, 4) the factor is 0.2, which gives
            // (0.6, 0.8). Set copies the scaled result back, which raises both notifications.
            float invDist = 1f / (float)Math.Sqrt(lengthSquared);
            this.Set(this * invDist);
        }

        #endregion //座標に関するメソッド Position

        #endregion //Method

        #endregion //Common
        #endregion //|| +PUBLIC : 公開：メソッド/プロパティ
    } // class GraphVector2
} // namespace BraraTia.ToolDevelopmentKit.Windows
