using System;

namespace BraraTia.ToolDevelopmentKit.Geometry_
{
    /// <summary>
    /// 3D 平面を表現したクラスです。
    /// </summary>
    public class Plane : IEquatable<Plane>
    {
        private Vector3 _normal;    // 法線
        /// <summary>
        /// With a unit normal, this is the signed distance term d in n·p + d = 0, not an unsigned
        /// distance.
        /// </summary>
        private float _constant;    // 座標原点からの距離

        #region 初期化

        /// <summary>
        /// <see cref="Plane"/> クラスの新しいインスタンスを初期化します。
        /// 初期化された <see cref="Plane"/> クラスのオブジェクトは、
        /// <see cref="Normal"/> が (0, 0, 0)、
        /// <see cref="Constant"/> が 0 に設定されます。
        /// </summary>
        public Plane()
        {
        }

        /// <summary>
        /// <see cref="Plane"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="source">コピー元の <see cref="Plane"/> クラスの値</param>
        public Plane(Plane source)
        {
            this.Set(source);
        }

        /// <summary>
        /// <see cref="Plane"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="normal">法線</param>
        /// <param name="constant">座標原点からの距離</param>
        /// <param name="isNormalized">法線が正規化されているかのフラグ</param>
        public Plane(Vector3 normal, float constant, bool isNormalized)
        {
            this.Set(normal, constant, isNormalized);
        }

        /// <summary>
        /// <see cref="Plane"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="normal">法線</param>
        /// <param name="constant">座標原点からの距離</param>
        public Plane(Vector3 normal, float constant)
        {
            this.Set(normal, constant);
        }

        /// <summary>
        /// <see cref="Plane"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="source">長さ 4 の <see cref="float"/> 配列</param>
        /// <exception cref="Exception">配列の長さが 4 以外の場合</exception>
        public Plane(float[] source)
        {
            this.Set(source[0], source[1], source[2], source[3]);
        }

        /// <summary>
        /// <see cref="Plane"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="source">長さ 4 の <see cref="float"/> 配列</param>
        /// <param name="isNormalized">法線が正規化されているかのフラグ</param>
        /// <exception cref="Exception">配列の長さが 4 以外の場合</exception>
        public Plane(float[] source, bool isNormalized)
        {
            this.Set(source, isNormalized);
        }

        /// <summary>
        /// <see cref="Plane"/> クラスの新しいインスタンスを初期化します。
        /// 引数は法線 (<paramref name="nx"/>, <paramref name="ny"/>, <paramref name="nz"/>) と座標原点からの距離 <paramref name="constant"/> です。
        /// </summary>
        /// <param name="nx">法線の x 成分</param>
        /// <param name="ny">法線の y 成分</param>
        /// <param name="nz">法線の z 成分</param>
        /// <param name="constant">座標原点からの距離</param>
        public Plane(float nx, float ny, float nz, float constant)
        {
            this.Set(nx, ny, nz, constant);
        }

        /// <summary>
        /// <see cref="Plane"/> クラスの新しいインスタンスを初期化します。
        /// 引数は法線 (<paramref name="nx"/>, <paramref name="ny"/>, <paramref name="nz"/>) と座標原点からの距離 <paramref name="constant"/> です。
        /// </summary>
        /// <param name="nx">法線の x 成分</param>
        /// <param name="ny">法線の y 成分</param>
        /// <param name="nz">法線の z 成分</param>
        /// <param name="constant">座標原点からの距離</param>
        /// <param name="isNormalized">法線が正規化されているかのフラグ</param>
        public Plane(float nx, float ny, float nz, float constant, bool isNormalized)
        {
            this.Set(nx, ny, nz, constant, isNormalized);
        }

        /// <summary>
        /// <see cref="Plane"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="p0">3 次元空間内の頂点</param>
        /// <param name="p1">3 次元空間内の頂点</param>
        /// <param name="p2">3 次元空間内の頂点</param>
        public Plane(Vector3 p0, Vector3 p1, Vector3 p2)
        {
            this.Set(p0, p1, p2);
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 平面の法線を取得します。
        /// 法線は正規化されます。
        /// </summary>
        public Vector3 Normal
        {
            get { return _normal; }
            private set { _normal = value; }
        }

        /// <summary>
        /// 原点から平面までの距離を取得します。
        /// 平面の方向性に依存する値で、平面の法線が正規化された値による方程式のときに平面は原点より離れた点になります。
        /// </summary>
        public float Constant
        {
            get { return _constant; }
            private set { _constant = value; }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 指定した点が平面の法線方向に対してどちら側に存在するかを求めます。
        /// </summary>
        /// <returns>
        /// 値が 0 以下の場合、指定した点は平面の法線方向に対して背面側に存在します。
        /// 値が 0 以上の場合、指定した点は平面の法線方向に対して前面側に存在します。
        /// </returns>
        public float Test(Vector3 p)
        {
            // This is the signed distance when the normal is unit length. Positive means the side
            // the normal points to, and zero means on the plane.
            return Constant + this.Normal.Dot(p);
        }

        /// <summary>
        /// 法線 (<paramref name="normal"/>) と座標原点からの距離 (<paramref name="constant"/>) を設定します。
        /// <paramref name="isNormalized"/> が <c>false</c> の場合、法線は正規化されます。
        /// 正規化に伴って <paramref name="constant"/> も再計算されます。
        /// </summary>
        /// <param name="normal">法線</param>
        /// <param name="constant">座標原点からの距離</param>
        /// <param name="isNormalized">法線が正規化されているかのフラグ</param>
        public void Set(Vector3 normal, float constant, bool isNormalized)
        {
            // 値のチェック
            Ensure.Argument.NotNull(normal);

            this.Normal = normal;
            this.Constant = constant;

            // Dividing constant by the length keeps the same plane. Example: normal (0,0,2) with
            // constant 4 becomes (0,0,1) with 2.
            if (!isNormalized)
                this._Normalize();
        }

        /// <inheritdoc cref="Set(Vector3,float,bool)"/>
        /// <para><paramref name="isNormalized"/> が <c>false</c> の場合と同様です。</para>
        public void Set(Vector3 normal, float constant)
        {
            this.Set(normal, constant, false);
        }

        /// <inheritdoc cref="Set(Vector3,float,bool)"/>
        /// <para>
        /// 法線は引数 <paramref name="nx"/>, <paramref name="ny"/>, <paramref name="nz"/> から構築されます。
        /// </para>
        public void Set(float nx, float ny, float nz, float constant, bool isNormalized)
        {
            this.Set(new Vector3(nx, ny, nz), constant, isNormalized);
        }

        /// <inheritdoc cref="Set(Vector3,float,bool)"/>
        /// <para><paramref name="isNormalized"/> が <c>false</c> の場合と同様です。</para>
        /// <para>
        /// 法線は引数 <paramref name="nx"/>, <paramref name="ny"/>, <paramref name="nz"/> から構築されます。
        /// </para>
        public void Set(float nx, float ny, float nz, float constant)
        {
            this.Set(nx, ny, nz, constant, false);
        }

        /// <summary>
        /// 法線と座標原点からの距離を正規化した状態でコピーします。
        /// </summary>
        /// <param name="source">コピー元</param>
        public void Set(Plane source)
        {
            // 値のチェック
            Ensure.Argument.NotNull(source);

            // The source is already normalized by its own Set, so it is copied without dividing
            // again.
            this.Set(source.Normal, source.Constant, true);
        }

        /// <summary>
        /// 配列 <paramref name="source"/> から、
        /// <paramref name="isNormalized"/> にしたがって法線と座標原点からの距離を設定します。
        /// </summary>
        /// <param name="source">長さ 4 の <see cref="float"/> 配列</param>
        /// <param name="isNormalized">法線が正規化されているかのフラグ</param>
        public void Set(float[] source, bool isNormalized)
        {
            // 値のチェック
            Ensure.Argument.NotNull(source);
            Ensure.Argument.True(source.Length == 4);

            this.Set(source[0], source[1], source[2], source[3], isNormalized);
        }

        /// <summary>
        /// 配列 <paramref name="source"/> から、
        /// 常に正規化した状態で法線と座標原点からの距離を設定します。
        /// </summary>
        /// <param name="source">長さ 4 の <see cref="float"/> 配列</param>
        public void Set(float[] source)
        {
            this.Set(source, false);
        }

        /// <summary>
        /// 指定した頂点から平面を設定します。
        /// </summary>
        /// <param name="p0">3 次元空間内の頂点</param>
        /// <param name="p1">3 次元空間内の頂点</param>
        /// <param name="p2">3 次元空間内の頂点</param>
        public void Set(Vector3 p0, Vector3 p1, Vector3 p2)
        {
            // 値のチェック
            Ensure.Argument.NotNull(p0);
            Ensure.Argument.NotNull(p1);
            Ensure.Argument.NotNull(p2);

            // The normal is Cross(p2-p0, p1-p0), so the winding order of the points fixes which
            // side is the front.
            Vector3 e1 = p2 - p0;
            Vector3 e2 = p1 - p0;
            Vector3 normal = Vector3.Cross(e1, e2);
            normal.Normalize();

            // The constant is chosen so that Test(p0) is 0.
            this.Set(normal, -normal.Dot(p0), true);
        }

        /// <summary>
        /// 指定した球が平面と交差するかどうかを判定します。
        /// </summary>
        /// <param name="sphere">バウンディング球</param>
        public bool Intersection(Sphere sphere)
        {
            // 値のチェック
            Ensure.Argument.NotNull(sphere);

            // This is a true distance only when the normal is unit length; all Set paths with
            // isNormalized false ensure that.
            var f = Normal.Dot(sphere.Center) + this.Constant;
            // Touching counts as intersecting, because the test uses <=.
            return Math.Abs(f) <= sphere.Radius;
        }

        /// <summary>
        /// 指定した AABB が平面と交差するかどうかを判定します。
        /// </summary>
        /// <param name="aabb">バウンディング境界ボックス</param>
        public bool Intersection(AABB aabb)
        {
            // 値のチェック
            Ensure.Argument.NotNull(aabb);

            Vector3 center = (aabb.Minimum + aabb.Maximum) * 0.5f;
            Vector3 e = aabb.Maximum - center;
            // This is the projection radius of the box onto the normal. Example: half-extents
            // (1,2,3) with normal (0,1,0) give r = 2.
            float r = e.X * Math.Abs(Normal.X) + e.Y * Math.Abs(Normal.Y) + e.Z * Math.Abs(Normal.Z);
            float f = Normal.Dot(center) + Constant;
            return Math.Abs(f) <= r;
        }

        #endregion

        #region Object

        /// <summary>
        /// 指定したオブジェクトが <see cref="Plane"/> と等しいかどうか判定します。
        /// </summary>
        /// <returns>等しい場合は <c>true</c></returns>
        public override bool Equals(object other)
        {
            return this.Equals(other as Plane);
        }

        /// <inheritdoc cref="IEquatable{T}"/>
        /// <para>等しいかどうかは <see cref="Normal"/> と <see cref="Constant"/> の比較によって行います。</para>
        public bool Equals(Plane other)
        {
            // 値のチェック
            if (other == null)
                return false;

            // Uses the exact comparison of Vector3 and float, with no tolerance.
            if (this.Normal != other.Normal)
                return false;

            return this.Constant == other.Constant;
        }

        /// <inheritdoc cref="Object.GetHashCode()"/>
        public override int GetHashCode()
        {
            return HashCalculationUtility.TryGetHashCode(Normal) ^ Constant.GetHashCode();
        }

        #endregion

        #region 内部メソッド


        /// <summary>
        /// 法線の長さで正規化を行います。
        /// </summary>
        private void _Normalize()
        {
            // A zero-length normal divides the constant by zero.
            var normalLength = Normal.Length;
            this.Normal = Vector3.Normalize(Normal);
            this.Constant /= normalLength;
        }

        #endregion
    }
}
