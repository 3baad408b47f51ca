/*
 * Holds the frame and value shared by float keys and gives derived keys common copy, equality,
 * hashing and text logic. Frame and Value setters raise PropertyChanged on every assignment, and
 * FloatKeyCollection watches for the Frame name to track sort order. Copying funnels through the
 * virtual Set(float, float), so a derived override takes part in every copy path; Clone is left to
 * derived classes.
 */
using System;

using BraraTia.ToolDevelopmentKit.ComponentModel;

using Math = System.Math;

namespace BraraTia.ToolDevelopmentKit.Animation.Curve
{
    /// <summary>
    /// IFloatKey の各メソッド・プロパティを実装する。
    /// </summary>
    public abstract class FloatKey : ObservableObject, IFloatKey
    {
        #region IFloatKey プロパティ
        /// <summary>
        /// キーフレームを取得・設定します。
        /// </summary>
        public float Frame
        {
            set
            {
                _frame = value;
                // FloatKeyCollection compares against the literal "Frame", so renaming this string
                // would stop it noticing reorders.
                OnPropertyChanged( "Frame" );
            }
            get
            {
                return _frame;
            }
        }

        /// <summary>
        /// キーの値を取得・設定します。
        /// </summary>
        public float Value
        {
            set
            {
                _value = value;
                OnPropertyChanged( "Value" );
            }
            get
            {
                return _value;
            }
        }
        #endregion

        #region ICloneable メソッド
        /// <summary>
        /// 現在のインスタンスと同値のプロパティをもつ新しいインスタンスを複製します。
        /// </summary>
        /// <returns>コピーされたオブジェクト。</returns>
        public abstract object Clone();
        #endregion

        #region ICopyable
        /// <summary>
        /// オブジェクトの値をコピーします。
        /// </summary>
        /// <param name="source">コピー元のオブジェクト。</param>
        public virtual void Set( object source )
        {
            // A source that is not an IFloatKey arrives as null, and the overload below throws
            // NullReferenceException reading source.Frame.
            Set( source as IFloatKey );
        }

        /// <summary>
        /// オブジェクトの値をコピーします。
        /// </summary>
        /// <param name="frame">キーフレーム。</param>
        /// <param name="value">キーの値</param>
        public virtual void Set( float frame, float value )
        {
            // Frame is set before Value, so a handler reacting to the Frame change still sees the
            // old Value.
            Frame = frame;
            Value   = value;
        }
        #endregion

        #region IValueToString メソッド
        /// <summary>
        /// オブジェクトの値を文字列で取得します。
        /// </summary>
        /// <returns>オブジェクトの値の文字列。</returns>
        public override string ToString()
        {
            return string.Format( "[{0} {1}]", Frame, Value );
        }
        #endregion

        #region IEquatable メソッド
        /// <summary>
        /// 指定されたオブジェクトが現在のオブジェクトに等しいか否かを返します。
        /// </summary>
        /// <param name="other"> 現在のオブジェクトと比較するオブジェクト。</param>
        /// <returns>
        /// パラメータオブジェクトが現在のオブジェクトと同じ型のインスタンスであり、
        /// 指定されたオブジェクトの value フィールドが現在のオブジェクトの value フィールドと
        /// 等しい場合は true。それ以外の場合は false。
        /// </returns>
        public override bool Equals( object other )
        {
            if ( other == null )
            {
                return false;
            }

            // Runtime types must match exactly, so keys of two different derived classes are never
            // equal, even with the same frame and value.
            if ( other.GetType() != GetType() )
            {
                return false;
            }

            // Runs before the field comparison, so an instance equals itself even with a NaN Frame
            // or Value, which == would reject.
            if ( ReferenceEquals( other, this ) )
            {
                return true;
            }

            return Equals( other as FloatKey );
        }
        #endregion

        #region オブジェクトメソッドの再定義
        /// <summary>
        /// このオブジェクトのハッシュコードを返します。
        /// </summary>
        /// <returns>一意であることを保証されない、符号なし整数</returns>
        public override int GetHashCode()
        {
            // XOR is symmetric, so frame 1 with value 2 and frame 2 with value 1 collide; the hash
            // also changes whenever either field is set.
            return Frame.GetHashCode() ^
                   Value.GetHashCode();
        }
        #endregion

        #region protected メソッド
        /// <summary>
        /// オブジェクトの値をコピーします。
        /// </summary>
        /// <param name="source">コピー元</param>
        protected virtual void Set( IFloatKey source )
        {
            // Set(float, float) is virtual, so a derived override runs here: EasingFloatKey's
            // resets both slopes to Slow, which is why its copy assigns the slopes after this
            // call.
            Set( source.Frame, source.Value );
        }

        /// <summary>
        /// 指定されたオブジェクトが現在のオブジェクトに等しいか否かを返します。
        /// </summary>
        /// <param name="other"> 現在のオブジェクトと比較するオブジェクト。</param>
        /// <returns>
        /// パラメータオブジェクトが現在のオブジェクトと同じ型のインスタンスであり、
        /// 指定されたオブジェクトの value フィールドが現在のオブジェクトの value フィールドと
        /// 等しい場合は true。それ以外の場合は false。
        /// </returns>
        protected bool Equals( FloatKey other )
        {
            // Exact float comparison with no tolerance; other must be non-null.
            if ( other.Frame == Frame && other.Value == Value )
            {
                return true;
            }

            return false;
        }
        #endregion

        #region Methodsの private フィールド
        private float _frame;

        private float _value;
        #endregion
    }
}
