/*
 * Holds a scale, a rotation and a translation as three Vector3 instances that the object creates
 * once and keeps for its whole life. Every constructor, property setter and Set overload copies
 * values into those owned vectors instead of storing the caller's instances, so each getter
 * returns the same object every time and edits made through it change this transform directly.
 * Equality, hashing, cloning and the identity test all work vector by vector through Vector3.
 */
using System;

namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// キャラクターなどのオブジェクトの位置をあらわすクラスです。スケール値、回転値、平行移動値で構成されます。Translate、Rotate、Scale の順番で適用されます。
    /// </summary>
    public sealed class Transform : ICloneable, IEquatable<Transform>, ISettable
    {
        // 汎用的なデータでは、プロパティに Vector3 を使うとサブプロパティ含めて再帰的に参照更新通知イベントを登録する必要があり、非常に煩雑であるため、
        // それを回避するためにフィールドによるプロパティ要素として定義しています。
        // また、プロパティ要素の変更は、Set メソッド以外無いことを要求しています。

        private readonly Vector3 scale = new Vector3(1f, 1f, 1f);
        /// <summary>
        /// The rotation is held as a three-component vector, not as a Quaternion; like the
        /// translation it starts at zero.
        /// </summary>
        private readonly Vector3 rotate = new Vector3();
        private readonly Vector3 translate = new Vector3();

        /// <summary>
        /// 新規インスタンスを生成します。
        /// 平行移動値、回転値、スケール値はそれぞれゼロベクトル、ゼロベクトル、単位ベクトルの状態で生成されます。
        /// </summary>
        public Transform()
        {
        }

        /// <summary>
        /// 指定した平行移動値、回転値、スケール値からなる新規インスタンスを生成します。
        /// </summary>
        /// <param name="scale">スケール値</param>
        /// <param name="rotate">回転値</param>
        /// <param name="translate">平行移動値</param>
        public Transform(Vector3 scale, Vector3 rotate, Vector3 translate)
        {
            Set(scale, rotate, translate);
        }

        /// <summary>
        /// 指定した情報からなる新規インスタンスを生成します。
        /// </summary>
        /// <param name="source">元となる情報</param>
        public Transform(Transform source)
        {
            // A null source is rejected by Set(Transform).
            Set(source);
        }

        /// <summary>
        /// スケール値を取得または設定します。
        /// </summary>
        public Vector3 Scale
        {
            get { return this.scale; }
            set
            {
                Ensure.Argument.NotNull(value);
                // The readonly field keeps its own vector, so the argument itself is never stored;
                // only its values are written into the owned instance.
                this.scale.Set(value);
            }
        }

        /// <summary>
        /// 回転値を取得または設定します。
        /// </summary>
        public Vector3 Rotate
        {
            get { return this.rotate; }
            set
            {
                Ensure.Argument.NotNull(value);
                this.rotate.Set(value);
            }
        }

        /// <summary>
        /// 平行移動値を取得または設定します。
        /// </summary>
        public Vector3 Translate
        {
            get { return this.translate; }
            set
            {
                Ensure.Argument.NotNull(value);
                this.translate.Set(value);
            }
        }

        /// <summary>
        /// このオブジェクトが単位変換を表すかどうかを取得します。
        /// </summary>
        public bool IsIdentity
        {
            get
            {
                // Uses the exact Vector3.Equals, so a scale that is off from one by rounding does
                // not count as identity, and a transform after SetZero is not identity because its
                // scale is 0.
                return (this.Translate.Equals(Vector3.Zero) && this.Rotate.Equals(Vector3.Zero) && this.Scale.Equals(Vector3.One));
            }
        }

        /// <summary>
        /// 現在のインスタンスの複製を作ります。
        /// </summary>
        /// <returns>複製</returns>
        public object Clone()
        {
            return new Transform(this);
        }

        /// <summary>
        /// 情報を設定します。
        /// </summary>
        /// <param name="source">元となるオブジェクト</param>
        public void Set(object source)
        {
            this.Set(source as Transform);
        }

        /// <summary>
        /// 情報を設定します。
        /// </summary>
        /// <param name="source">元となる情報</param>
        public void Set(Transform source)
        {
            Ensure.Argument.NotNull(source);
            // Values are copied into the owned vectors in scale, rotation, translation order; when
            // source is this object, each copy writes a vector onto itself.
            this.Scale.Set(source.Scale);
            this.Rotate.Set(source.Rotate);
            this.Translate.Set(source.Translate);
        }

        /// <summary>
        /// 指定した平行移動値、回転値、スケール値を設定します。
        /// </summary>
        /// <param name="scale">スケール値</param>
        /// <param name="rotate">回転値</param>
        /// <param name="translate">平行移動値</param>
        public void Set(Vector3 scale, Vector3 rotate, Vector3 translate)
        {
            Ensure.Argument.NotNull(scale);
            Ensure.Argument.NotNull(rotate);
            // All three arguments are checked before the first copy into the owned vectors.
            Ensure.Argument.NotNull(translate);
            this.Scale.Set(scale);
            this.Rotate.Set(rotate);
            this.Translate.Set(translate);
        }

        /// <summary>
        /// すべての値をゼロに設定します。
        /// </summary>
        public void SetZero()
        {
            // Unlike SetIdentity, this also zeroes the scale, which makes IsIdentity false.
            this.Scale.SetZero();
            this.Rotate.SetZero();
            this.Translate.SetZero();
        }

        /// <summary>
        /// 単位変換を設定します。
        /// </summary>
        public void SetIdentity()
        {
            // Restores the state that the parameterless constructor gives: scale (1,1,1) with zero
            // rotation and zero translation.
            this.Scale.Set(1f, 1f, 1f);
            this.Rotate.SetZero();
            this.Translate.SetZero();
        }

        /// <summary>
        /// このインスタンスの現在の値を表す文字列を返します。
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            return string.Format("({0} {1} {2})", this.Scale.ToString(), this.Rotate.ToString(), this.Translate.ToString());
        }

        /// <summary>
        /// この値と別のオブジェクトが等しいかどうかを判定します。
        /// </summary>
        /// <param name="other">比較対象のオブジェクト</param>
        /// <returns>等しい場合は true、それ以外は false</returns>
        public override bool Equals(object other)
        {
            return this.Equals(other as Transform);
        }

        /// <summary>
        /// この値と別の値が等しいかどうかを判定します。
        /// </summary>
        /// <param name="other">比較対象の値</param>
        /// <returns>等しい場合は true、それ以外は false</returns>
        public bool Equals(Transform other)
        {
            if (object.ReferenceEquals(other, this))
            {
                return true;
            }

            if (other == null)
            {
                return false;
            }

            // Each vector is compared exactly through Vector3.Equals; the tolerance overload
            // covers values that differ by rounding.
            if (!this.Scale.Equals(other.Scale))
            {
                return false;
            }

            if (!this.Rotate.Equals(other.Rotate))
            {
                return false;
            }

            return this.Translate.Equals(other.Translate);
        }

        /// <summary>
        /// この値と別の値が等しいかどうかを誤差を指定して判定します。
        /// </summary>
        /// <param name="other">比較対象の値</param>
        /// <param name="tolerance">誤差</param>
        /// <returns>等しい場合は true、それ以外は false</returns>
        public bool Equals(Transform other, float tolerance)
        {
            if (object.ReferenceEquals(other, this))
            {
                return true;
            }

            if (other == null)
            {
                return false;
            }

            // The same tolerance is passed to each of the three vector comparisons.
            if (!this.Scale.Equals(other.Scale, tolerance))
            {
                return false;
            }

            if (!this.Rotate.Equals(other.Rotate, tolerance))
            {
                return false;
            }

            return this.Translate.Equals(other.Translate, tolerance);
        }

        /// <summary>
        /// このオブジェクトのハッシュ値に対応する整数値を返します。
        /// </summary>
        /// <returns>ハッシュ値</returns>
        public override int GetHashCode()
        {
            // The hash follows the owned vectors, so it changes whenever one is edited, including
            // edits made through the getters.
            return this.Scale.GetHashCode() ^ this.Rotate.GetHashCode() ^ this.Translate.GetHashCode();
        }
    }
}
