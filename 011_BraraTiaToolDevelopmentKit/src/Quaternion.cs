/*
 * Holds a quaternion with X, Y and Z as the vector part and W as the scalar part, and raises a
 * property-changed notification for each component written. The arithmetic operators, Lerp, Slerp,
 * Squad and the static Conjugate, Exp and LogN build new instances, while Set, SetRotate, Rotate,
 * Conjugate, Exp, LogN and Normalize overwrite this object through the component setters.
 * Rotations are built from an axis and angle, composed with the Hamilton product and applied to a
 * vector as q v q*. Near-zero lengths and near-parallel inputs are handled in Normalize and Slerp.
 */
using System;
using BraraTia.ToolDevelopmentKit.ComponentModel;

namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// 四元数を表すクラスです。
    /// </summary>
    public sealed class Quaternion : ObservableObject, ICloneable, IEquatable<Quaternion>, ISettable
    {
        /// <summary>
        /// Components start at 0, so the parameterless constructor gives (0,0,0,0), which is not
        /// the identity rotation (0,0,0,1).
        /// </summary>
        private float x;
        private float y;
        private float z;
        private float w;

        /// <summary>
        /// 新規インスタンスを生成します。
        /// </summary>
        public Quaternion()
        {
        }

        /// <summary>
        /// 指定した情報で新規インスタンスを生成します。
        /// </summary>
        /// <param name="x">X方向のベクトルの値</param>
        /// <param name="y">Y方向のベクトルの値</param>
        /// <param name="z">Z方向のベクトルの値</param>
        /// <param name="w">スカラーの値</param>
        public Quaternion(float x, float y, float z, float w)
        {
            // Set routes through the property setters, so construction raises four notifications
            // before any handler can be attached.
            this.Set(x, y, z, w);
        }

        /// <summary>
        /// 指定した情報で新規インスタンスを生成します。
        /// </summary>
        /// <param name="axis">回転軸</param>
        /// <param name="radian">回転角度（ラジアン）</param>
        public Quaternion(Vector3 axis, float radian)
        {
            // Builds a rotation quaternion; SetRotate normalizes an axis that is not of unit
            // length first.
            this.SetRotate(axis, radian);
        }

        /// <summary>
        /// コピーインスタンスを生成します。
        /// </summary>
        /// <param name="source">コピー元</param>
        public Quaternion(Quaternion source)
        {
            // Only the four float values are copied, so the new instance shares no state with
            // source; a null source is rejected inside Set.
            this.Set(source);
        }

        /// <summary>
        /// X方向のベクトルの値を取得または設定します。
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
                // The notification is raised on every write, even when the value is unchanged, so
                // each Set call raises one notification per component.
                this.OnPropertyChanged("X");
            }
        }

        /// <summary>
        /// Y方向のベクトルの値を取得または設定します。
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
        /// Z方向のベクトルの値を取得または設定します。
        /// </summary>
        public float Z
        {
            get
            {
                return this.z;
            }

            set
            {
                this.z = value;
                this.OnPropertyChanged("Z");
            }
        }

        /// <summary>
        /// スカラーの値を取得または設定します。
        /// </summary>
        public float W
        {
            get
            {
                return this.w;
            }

            set
            {
                this.w = value;
                this.OnPropertyChanged("W");
            }
        }

        /// <summary>
        /// 長さを取得します。
        /// </summary>
        public float Length
        {
            // Euclidean norm over all four components; a unit rotation quaternion has length 1.
            get { return (float)Math.Sqrt(this.LengthSquared); }
        }

        /// <summary>
        /// 長さの二乗を取得します。
        /// </summary>
        public float LengthSquared
        {
            get { return (this.X * this.X) + (this.Y * this.Y) + (this.Z * this.Z) + (this.W * this.W); }
        }

        /// <summary>
        /// 指定した四元数の加算を行った結果を取得します。
        /// </summary>
        /// <param name="lhs">左辺</param>
        /// <param name="rhs">右辺</param>
        /// <returns>加算を行った結果</returns>
        public static Quaternion operator +(Quaternion lhs, Quaternion rhs)
        {
            Ensure.Argument.NotNull(lhs);
            Ensure.Argument.NotNull(rhs);
            // Component-wise; the result is a new instance and neither operand changes.
            return new Quaternion(lhs.X + rhs.X, lhs.Y + rhs.Y, lhs.Z + rhs.Z, lhs.W + rhs.W);
        }

        /// <summary>
        /// 指定した四元数の減算を行った結果を取得します。
        /// </summary>
        /// <param name="lhs">左辺</param>
        /// <param name="rhs">右辺</param>
        /// <returns>減算を行った結果</returns>
        public static Quaternion operator -(Quaternion lhs, Quaternion rhs)
        {
            Ensure.Argument.NotNull(lhs);
            Ensure.Argument.NotNull(rhs);
            return new Quaternion(lhs.X - rhs.X, lhs.Y - rhs.Y, lhs.Z - rhs.Z, lhs.W - rhs.W);
        }

        /// <summary>
        /// 指定した四元数に与えられたスカラーを乗算した結果を取得します。
        /// </summary>
        /// <param name="quat">乗算する四元数</param>
        /// <param name="scalar">乗算するスカラー</param>
        /// <returns>乗算を行った結果</returns>
        public static Quaternion operator *(Quaternion quat, float scalar)
        {
            Ensure.Argument.NotNull(quat);
            return new Quaternion(quat.X * scalar, quat.Y * scalar, quat.Z * scalar, quat.W * scalar);
        }

        /// <summary>
        /// 指定した四元数に与えられたスカラーを除算した結果を取得します。
        /// </summary>
        /// <param name="quat">除算する四元数</param>
        /// <param name="scalar">除算するスカラー</param>
        /// <returns>除算を行った結果</returns>
        public static Quaternion operator /(Quaternion quat, float scalar)
        {
            Ensure.Argument.NotNull(quat);
            // The divisor check runs before any component is divided.
            Ensure.Operation.DividerNotZero(scalar);
            return new Quaternion(quat.X / scalar, quat.Y / scalar, quat.Z / scalar, quat.W / scalar);
        }

        /// <summary>
        /// ベクトルを指定された四元数で回転変換を行った結果を取得します。
        /// </summary>
        /// <param name="quat">回転四元数</param>
        /// <param name="vec">回転化の元のベクトル</param>
        /// <returns>回転変換を行った結果</returns>
        public static Vector3 operator *(Quaternion quat, Vector3 vec)
        {
            Ensure.Argument.NotNull(quat);
            Ensure.Argument.NotNull(vec);
            // Delegates to Transform, which computes q v q* and returns a new vector.
            return quat.Transform(vec);
        }

        /// <summary>
        /// 指定した四元数の乗算を行った結果を取得します。
        /// </summary>
        /// <param name="lhs">左辺</param>
        /// <param name="rhs">右辺</param>
        /// <returns>乗算を行った結果</returns>
        public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
        {
            Ensure.Argument.NotNull(lhs);
            Ensure.Argument.NotNull(rhs);
            // Hamilton product: the vector part is lhs.W*rhs.v + rhs.W*lhs.v + lhs.v×rhs.v and the
            // scalar part is lhs.W*rhs.W - lhs.v·rhs.v. It is not commutative; as rotations,
            // lhs*rhs applies rhs first and then lhs, which Rotate relies on. Example:
            // (0,0,1,0)*(0,0,1,0) gives (0,0,0,-1).
            return new Quaternion(
                (lhs.W * rhs.X) + (lhs.X * rhs.W) + (lhs.Y * rhs.Z) - (lhs.Z * rhs.Y),
                (lhs.W * rhs.Y) + (lhs.Y * rhs.W) + (lhs.Z * rhs.X) - (lhs.X * rhs.Z),
                (lhs.W * rhs.Z) + (lhs.Z * rhs.W) + (lhs.X * rhs.Y) - (lhs.Y * rhs.X),
                (lhs.W * rhs.W) - (lhs.X * rhs.X) - (lhs.Y * rhs.Y) - (lhs.Z * rhs.Z));
        }

        /// <summary>
        /// 指定した四元数を線形補間を行った結果を取得あます。
        /// </summary>
        /// <param name="lhs">入力値0</param>
        /// <param name="rhs">入力値1</param>
        /// <param name="t">補間のための定数</param>
        /// <returns>線形補間した結果</returns>
        public static Quaternion Lerp(Quaternion lhs, Quaternion rhs, float t)
        {
            Ensure.Argument.NotNull(lhs);
            Ensure.Argument.NotNull(rhs);

            // Components are blended directly, with no normalization or sign correction, so t=0.5
            // on (0,0,0,1) and (0,0,1,0) gives (0,0,0.5,0.5), whose length is about 0.707.
            return (lhs * (1f - t)) + (rhs * t);
        }

        /// <summary>
        /// 指定した四元数を球面線形補間を行った結果を取得します。
        /// </summary>
        /// <param name="lhs">入力値0</param>
        /// <param name="rhs">入力値1</param>
        /// <param name="t">補間のための定数</param>
        /// <returns>球面線形補間した結果</returns>
        public static Quaternion Slerp(Quaternion lhs, Quaternion rhs, float t)
        {
            Ensure.Argument.NotNull(lhs);
            Ensure.Argument.NotNull(rhs);

            float dot = lhs.Dot(rhs);
            float inv = 1f;
            float scale;
            // A negative dot puts rhs on the opposite hemisphere; q and -q give the same rotation,
            // so the rhs weight is negated to interpolate along the shorter arc.
            if (dot < 0f)
            {
                dot = -dot;
                inv = -inv;
            }

            // For nearly parallel inputs, sin of the angle is close to 0 and dividing by it would
            // blow up, so the plain linear weights 1-t and t are used instead.
            if (FloatUtility.NearlyEqual(dot, 1f))
            {
                scale = 1f - t;
                inv *= t;
            }
            else
            {
                // Slerp weights are sin((1-t)θ)/sinθ and sin(tθ)/sinθ with θ = acos(dot). Example:
                // dot=0 gives θ=π/2 and sinθ=1, and at t=0.5 both weights are sin(π/4), about
                // 0.707.
                float ang = (float)Math.Acos(dot);
                float sin = (float)Math.Sin(ang);
                float invSin = 1f / sin;
                scale = (float)Math.Sin((1f - t) * ang) * invSin;
                inv *= (float)Math.Sin(t * ang) * invSin;
            }

            // The result is not renormalized; with unit inputs the slerp weights keep unit length
            // up to rounding, while the linear fallback only approximates it.
            return (lhs * scale) + (rhs * inv);
        }

        /// <summary>
        /// 指定した四元数を球面ラグランジュ補間を行った結果を取得します。
        /// </summary>
        /// <param name="lhs">補間に使用する始点</param>
        /// <param name="lhsController">補間に使用する始点側の誘導角</param>
        /// <param name="rhsController">補間に使用する終点側の誘導角</param>
        /// <param name="rhs">補間に使用する終点</param>
        /// <param name="t">補間のための定数</param>
        /// <returns>球面ラグランジュ補間を行った結果</returns>
        public static Quaternion Squad(Quaternion lhs, Quaternion lhsController, Quaternion rhsController, Quaternion rhs, float t)
        {
            Ensure.Argument.NotNull(lhs);
            Ensure.Argument.NotNull(lhsController);
            Ensure.Argument.NotNull(rhsController);
            Ensure.Argument.NotNull(rhs);

            Quaternion first;
            Quaternion second;
            // The outer weight 2t(1-t) is 0 at t=0 and t=1 and peaks at 0.5 when t=0.5, so at both
            // ends the result reduces to Slerp(lhs, rhs, t) and the controllers only bend the path
            // in between.
            float inv = 2f * t * (1f - t);
            first = Slerp(lhs, rhs, t);
            second = Slerp(lhsController, rhsController, t);
            return Slerp(first, second, inv);
        }

        /// <summary>
        /// 指定した四元数を共益する四元数を取得します。
        /// </summary>
        /// <param name="quat">共益する四元数</param>
        /// <returns>共益する四元数</returns>
        public static Quaternion Conjugate(Quaternion quat)
        {
            // Works on a copy so quat is left unchanged; Exp and LogN use the same
            // copy-then-mutate pattern.
            Quaternion temp = new Quaternion(quat);
            temp.Conjugate();
            return temp;
        }

        /// <summary>
        /// 四元数に対し指数関数を行った結果を取得します。
        /// </summary>
        /// <param name="quat">指数関数を行う四元数</param>
        /// <returns>指数関数を行った結果</returns>
        public static Quaternion Exp(Quaternion quat)
        {
            // The instance Exp still requires the copied W to be exactly 0.
            Quaternion temp = new Quaternion(quat);
            temp.Exp();
            return temp;
        }

        /// <summary>
        /// 四元数に対し対数関数を行った結果を取得します。
        /// </summary>
        /// <param name="quat">対数関数を行う四元数</param>
        /// <returns>対数関数を行った結果</returns>
        public static Quaternion LogN(Quaternion quat)
        {
            Quaternion temp = new Quaternion(quat);
            temp.LogN();
            return temp;
        }

        /// <summary>
        /// 四元数の内積を取得します。
        /// </summary>
        /// <param name="lhs">左辺の四元数</param>
        /// <param name="rhs">右辺の四元数</param>
        /// <returns>内積</returns>
        public static float Dot(Quaternion lhs, Quaternion rhs)
        {
            Ensure.Argument.NotNull(lhs);
            Ensure.Argument.NotNull(rhs);
            // Four-dimensional dot product; for unit quaternions it is the cosine of the angle
            // between them, which Slerp passes to Acos.
            return (lhs.X * rhs.X) + (lhs.Y * rhs.Y) + (lhs.Z * rhs.Z) + (lhs.W * rhs.W);
        }

        /// <summary>
        /// 現在のインスタンスの複製を生成します。
        /// </summary>
        /// <returns>複製</returns>
        public object Clone()
        {
            return new Quaternion(this);
        }

        /// <summary>
        /// 情報を設定します。
        /// </summary>
        /// <param name="source">設定情報</param>
        public void Set(object source)
        {
            // A source that is not a Quaternion becomes null through the as cast and is then
            // rejected by the null check in Set(Quaternion).
            this.Set(source as Quaternion);
        }

        /// <summary>
        /// 情報を設定します。
        /// </summary>
        /// <param name="source">設定情報</param>
        public void Set(Quaternion source)
        {
            Ensure.Argument.NotNull(source);
            this.X = source.X;
            this.Y = source.Y;
            this.Z = source.Z;
            this.W = source.W;
        }

        /// <summary>
        /// 情報を設定します。
        /// </summary>
        /// <param name="x">X方向のベクトルの値</param>
        /// <param name="y">Y方向のベクトルの値</param>
        /// <param name="z">Z方向のベクトルの値</param>
        /// <param name="w">スカラーの値</param>
        public void Set(float x, float y, float z, float w)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
            this.W = w;
        }

        /// <summary>
        /// 現在の四元数の値を指定された角度、回転軸で構成された四元数に設定します。
        /// </summary>
        /// <param name="axis">回転軸</param>
        /// <param name="radian">回転角度（ラジアン）</param>
        public void SetRotate(Vector3 axis, float radian)
        {
            Ensure.Argument.NotNull(axis);
            // The axis is normalized unless its squared length is exactly 1, because the
            // sine-scaled vector part only forms a unit rotation when the axis has unit length.
            if (axis.LengthSquared != 1f)
            {
                axis.Normalize();
            }

            // The half angle is used: a rotation by radian is stored as (axis*sin(radian/2),
            // cos(radian/2)). Example: axis (0,0,1) with radian π gives (0,0,1,≈0), and radian 0
            // gives the identity (0,0,0,1).
            float sin = (float)Math.Sin(radian * 0.5f);
            float cos = (float)Math.Cos(radian * 0.5f);
            this.Set(axis.X * sin, axis.Y * sin, axis.Z * sin, cos);
        }

        /// <summary>
        /// 現在の四元数を、指定された角度、回転軸から求めた回転四元数で回転させます。
        /// </summary>
        /// <param name="axis">回転軸</param>
        /// <param name="radian">回転角度（ラジアン）</param>
        public void Rotate(Vector3 axis, float radian)
        {
            Ensure.Argument.NotNull(axis);
            Quaternion q = new Quaternion();
            q.SetRotate(axis, radian);
            // Pre-multiplies, so the new axis-angle rotation is applied after the rotation this
            // quaternion already holds.
            this.Set(q * this);
        }

        /// <summary>
        /// 現在の四元数を指定された四元数で回転変換を行います。
        /// </summary>
        /// <param name="quat">回転四元数</param>
        public void Rotate(Quaternion quat)
        {
            Ensure.Argument.NotNull(quat);
            // Uses the same pre-multiplication order as the axis-angle overload, so quat is
            // applied after the current rotation.
            this.Set(quat * this);
        }

        /// <summary>
        /// 現在の四元数を共益した値に設定します。
        /// </summary>
        public void Conjugate()
        {
            // Only the vector part is negated; for a unit quaternion this gives the inverse
            // rotation.
            this.Set(-this.X, -this.Y, -this.Z, this.W);
        }

        /// <summary>
        /// 現在の四元数を指数関数を行った結果に設定します。
        /// </summary>
        public void Exp()
        {
            // Only pure quaternions with W exactly 0 are accepted, so the result is exp of a
            // vector: (v/|v|*sin|v|, cos|v|).
            Ensure.Operation.True(this.W == 0.0f);
            float theta = (float)Math.Sqrt((this.X * this.X) + (this.Y * this.Y) + (this.Z * this.Z));
            float scale = 1f;
            while (true)
            {
                // When the vector length is at or below 1e-7, the ratio sinθ/θ is replaced by its
                // limit 1 to avoid dividing by a near-zero θ. Example: (π/2,0,0,0) gives θ=π/2 and
                // scale=2/π, so the result is (1,0,0,≈0).
                if (theta > 1e-7f)
                {
                    scale = (float)(Math.Sin(theta) / theta);
                }

                break;
            }

            this.Set(this * scale);
            // W is set after the multiply; setting it before would let the scale change cos θ.
            this.W = (float)Math.Cos(theta);
        }

        /// <summary>
        /// 現在の四元数を対数関数を行った結果に設定します。
        /// </summary>
        public void LogN()
        {
            float theta = (float)Math.Sqrt((this.X * this.X) + (this.Y * this.Y) + (this.Z * this.Z));
            // Atan2 of the vector length and W gives the rotation angle in [0, π], and it stays
            // valid when W is 0 or negative.
            float phi = (float)Math.Atan2(theta, this.W);
            while (true)
            {
                // The vector is rescaled from length theta to length phi. When theta is 0 the
                // vector is already zero, so multiplying by the untouched theta still gives zero.
                // Example: (0,0,sin a,cos a) gives theta=sin a and phi=a, and the result is
                // (0,0,a,0).
                if (theta > 0.0f)
                {
                    theta = phi / theta;
                }

                break;
            }

            this.Set(this * theta);
            // W is forced to 0, so the quaternion's magnitude does not appear in the result.
            this.W = 0.0f;
        }

        /// <summary>
        /// 現在の四元数を正規化して大きさ1の四元数を得ます。
        /// </summary>
        public void Normalize()
        {
            // The squared length is passed as it is; the helper takes the square root itself.
            float length = this.LengthSquared;
            // Zero length is rejected through Ensure.Operation; the substitute overload falls back
            // to a given value instead of failing.
            Ensure.Operation.DividerNotZero(length);
            this.Normalize(length);
        }

        /// <summary>
        /// 現在の四元数を正規化します。
        /// 成功した場合は true、成功しなかった場合は false を返します。
        /// 正規化に成功しなかった場合は、引数で指定した値を使います。
        /// </summary>
        /// <param name="substitute">正きおできなかった場合の代入値</param>
        /// <returns>成功した場合は true、成功しなかった場合は false</returns>
        public bool Normalize(Quaternion substitute)
        {
            Ensure.Argument.NotNull(substitute);
            float length = this.LengthSquared;

            // 除算にはならないが、NaN判定の為の比較
            if (FloatUtility.NearlyEqual(length, 0f))
            {
                // The substitute's values are copied, not its reference, so later changes to
                // substitute do not reach this quaternion.
                this.Set(substitute);
                return false;
            }

            this.Normalize(length);
            return true;
        }

        /// <summary>
        /// ベクトルを現在の四元数で回転変換を行った結果を取得します。
        /// </summary>
        /// <param name="vec">回転変換を行う対象のベクトル</param>
        /// <returns>回転変換を行った結果のベクトル</returns>
        public Vector3 Transform(Vector3 vec)
        {
            Ensure.Argument.NotNull(vec);
            // The vector becomes a pure quaternion with W=0, and q v q* is evaluated left to
            // right. The conjugate equals the inverse only at unit length, so a non-unit
            // quaternion also scales the vector by its squared length. Example: (0,0,1,0), a half
            // turn about Z, maps (1,0,0) to (-1,0,0).
            Quaternion temp = new Quaternion(vec.X, vec.Y, vec.Z, 0.0f);
            Quaternion vTemp = this;
            Quaternion conjugateTemp = Conjugate(this);
            Quaternion retQuat = vTemp * temp * conjugateTemp;
            return new Vector3(retQuat.X, retQuat.Y, retQuat.Z);
        }

        /// <summary>
        /// 現在の四元数と指定された四元数の内積を取得します。
        /// </summary>
        /// <param name="quat">内積を求める四元数</param>
        /// <returns>内積</returns>
        public float Dot(Quaternion quat)
        {
            Ensure.Argument.NotNull(quat);
            return Quaternion.Dot(this, quat);
        }

        /// <summary>
        /// この値と別のオブジェクトが等しいかどうかを判定します。
        /// </summary>
        /// <param name="other">比較対象のオブジェクト</param>
        /// <returns>等しい場合は true、それ以外は false</returns>
        public override bool Equals(object other)
        {
            return this.Equals(other as Quaternion);
        }

        /// <summary>
        /// この値と別の値が等しいかどうかを判定します。
        /// </summary>
        /// <param name="other">比較対象の値</param>
        /// <returns>等しい場合は true、それ以外は false</returns>
        public bool Equals(Quaternion other)
        {
            if (object.ReferenceEquals(other, this))
            {
                return true;
            }

            if (other == null)
            {
                return false;
            }

            // Components are compared exactly, so values that differ only by rounding are unequal,
            // and q and -q are unequal even though they give the same rotation; the tolerance
            // overload covers rounding.
            if (this.X != other.X)
            {
                return false;
            }

            if (this.Y != other.Y)
            {
                return false;
            }

            if (this.Z != other.Z)
            {
                return false;
            }

            return this.W == other.W;
        }

        /// <summary>
        /// この値と別の値が等しいかどうかを誤差を指定して判定します。
        /// </summary>
        /// <param name="other">比較対象の値</param>
        /// <param name="tolerance">誤差</param>
        /// <returns>等しい場合は true、それ以外は false</returns>
        public bool Equals(Quaternion other, float tolerance)
        {
            if (object.ReferenceEquals(other, this))
            {
                return true;
            }

            if (other == null)
            {
                return false;
            }

            // Each of the four components is checked with FloatUtility.NearlyEqual against the
            // same tolerance, and all four must pass.
            if (!FloatUtility.NearlyEqual(this.X, other.X, tolerance))
            {
                return false;
            }

            if (!FloatUtility.NearlyEqual(this.Y, other.Y, tolerance))
            {
                return false;
            }

            if (!FloatUtility.NearlyEqual(this.Z, other.Z, tolerance))
            {
                return false;
            }

            return FloatUtility.NearlyEqual(this.W, other.W, tolerance);
        }

        /// <summary>
        /// このオブジェクトのハッシュ値に対応する整数値を返します。
        /// </summary>
        /// <returns>ハッシュ値</returns>
        public override int GetHashCode()
        {
            // The hash follows the mutable components, so changing a quaternion that is stored as
            // a hash key changes its hash.
            return this.X.GetHashCode() ^ this.Y.GetHashCode() ^ this.Z.GetHashCode() ^ this.W.GetHashCode();
        }

        /// <summary>
        /// このインスタンスの現在の値を表す文字列を返します。
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            return string.Format("[{0} {1} {2} {3}]", this.X, this.Y, this.Z, this.W);
        }

        private void Normalize(float length)
        {
            // Returns early only when the squared length is exactly 1, which avoids a rescale and
            // its notifications; otherwise every component is multiplied by 1/sqrt(length).
            // Example: (0,0,0,2) has squared length 4 and inv=0.5, giving (0,0,0,1).
            if (length == 1f)
            {
                return;
            }

            float inv = 1f / (float)Math.Sqrt(length);
            this.Set(this * inv);
        }
    }
}
