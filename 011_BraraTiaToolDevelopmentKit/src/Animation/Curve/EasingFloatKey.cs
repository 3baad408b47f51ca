using System;

namespace BraraTia.ToolDevelopmentKit.Animation.Curve
{
    /// <summary>
    /// IEasingFloatKey を実装する。
    /// </summary>
    public sealed class EasingFloatKey : FloatKey, IEasingFloatKey
    {
        #region Constructor
        /// <summary>
        /// EasingFloatKey クラスの新しいインスタンスを、
        /// 各プロパティの初期値で初期化します。
        /// </summary>
        public EasingFloatKey()
        {
            // 処理なし
        }

        /// <summary>
        /// EasingFloatKey クラスの新しいインスタンスを、
        /// 指定したかフレーム・値・補間式の入りと出で初期化します。
        /// </summary>
        /// <param name="frame">キーフレーム。</param>
        /// <param name="value"> キーの値。</param>
        /// <param name="inSlope"> 補間式の入り。</param>
        /// <param name="outSlope"> 補間式の出</param>
        public EasingFloatKey( float frame, float value, EasingFloatKeySlopeMode inSlope, EasingFloatKeySlopeMode outSlope )
        {
            Set( frame, value, inSlope, outSlope );
        }

        /// <summary>
        /// EasingFloatKey クラスの新しいインスタンスを、
        /// 指定したかフレームと値で初期化します。
        /// </summary>
        /// <param name="frame">キーフレーム。</param>
        /// <param name="value">キーの値。</param>
        public EasingFloatKey( float frame, float value )
        {
            // Slow is the default for both slopes whenever only a frame and value are given.
            Set( frame, value, EasingFloatKeySlopeMode.Slow, EasingFloatKeySlopeMode.Slow );
        }

        /// <summary>
        /// EasingFloatKey クラスの新しいインスタンスを、source の値で初期化します。
        /// </summary>
        /// <param name="source">各プロパティの初期値。</param>
        public EasingFloatKey( IEasingFloatKey source )
        {
            // This copies all four values without first running the default Slow slopes.
            CopyFromEasingKey( source );
        }
        #endregion

        #region IEasingFloatKey プロパティ
        /// <summary>
        /// キーフレーム間のカーブを調整する値を取得・設定します。
        /// </summary>
        public EasingFloatKeySlopeMode InSlope
        {
            set
            {
                _inSlope = value;
                OnPropertyChanged( "InSlope" );
            }
            get
            {
                return _inSlope;
            }
        }

        /// <summary>
        /// キーフレーム間のカーブを調整する値を取得・設定します。
        /// </summary>
        public EasingFloatKeySlopeMode OutSlope
        {
            set
            {
                _outSlope = value;
                OnPropertyChanged( "OutSlope" );
            }
            get
            {
                return _outSlope;
            }
        }
        #endregion

        #region ICloneable メソッド
        /// <summary>
        /// 現在のインスタンスと同値のプロパティをもつ新しいインスタンスを複製します。
        /// </summary>
        /// <returns>コピーされたオブジェクト。</returns>
        public override object Clone()
        {
            // The clone is built from this key's current values, so it has no link to this
            // instance's event subscribers.
            return new EasingFloatKey( Frame, Value, InSlope, OutSlope );
        }
        #endregion

        #region ICopyable
        /// <summary>
        /// オブジェクトの値をコピーします。
        /// </summary>
        /// <param name="source">コピー元のオブジェクト。</param>
        public override void Set( object source )
        {
            // A source that is not an IEasingFloatKey gives null here, and the copy throws. A
            // plain IFloatKey cannot be used as the source.
            CopyFromEasingKey( source as IEasingFloatKey );
        }

        /// <summary>
        /// オブジェクトの値をコピーします。
        /// </summary>
        /// <param name="frame">キーフレーム。</param>
        /// <param name="value">キーの値。</param>
        /// <param name="inSlope">FloatKeyFrameCurve の傾きを調整する値の入り値。</param>
        /// <param name="outSlope">FloatKeyFrameCurve の傾きを調整する値の出値。</param>
        public void Set( float frame, float value, EasingFloatKeySlopeMode inSlope, EasingFloatKeySlopeMode outSlope )
        {
            // The base Set only assigns Frame and Value, so it does not come back into this
            // class's two-argument override.
            base.Set( frame, value );
            InSlope = inSlope;
            OutSlope = outSlope;
        }

        /// <summary>
        /// オブジェクトの値をコピーします。
        /// </summary>
        /// <param name="frame">キーフレーム。</param>
        /// <param name="value">キーの値。</param>
        public override void Set( float frame, float value )
        {
            // Setting only frame and value also resets both slopes to Slow, so earlier slopes are
            // lost.
            Set( frame, value, EasingFloatKeySlopeMode.Slow, EasingFloatKeySlopeMode.Slow );
        }
        #endregion

        #region IValueToString メソッド
        /// <summary>
        /// オブジェクトの値を文字列で取得します。
        /// </summary>
        /// <returns>オブジェクトの値の文字列。</returns>
        public override string ToString()
        {
            return
                string.Format(
                    "[{0} {1} {2} {3}]",
                    Frame,
                    Value,
                    InSlope,
                    OutSlope );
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

            if ( other.GetType() != GetType() )
            {
                return false;
            }

            if ( ReferenceEquals( other, this ) )
            {
                return true;
            }

            return Equals( other as EasingFloatKey );
        }
        #endregion

        #region オブジェクトメソッドの再定義
        /// <summary>
        /// このオブジェクトのハッシュコードを返します。
        /// </summary>
        /// <returns>一意であることを保証されない、符号なし整数</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode() ^
                   InSlope.GetHashCode() ^
                   OutSlope.GetHashCode();
        }
        #endregion

        #region プライベートメソッド
        /// <summary>
        /// オブジェクトの値をコピーします。
        /// </summary>
        /// <param name="source">コピー元に IEasingFloatKey。</param>
        private void CopyFromEasingKey( IEasingFloatKey source )
        {
            // In the base Set, the virtual Set(frame, value) resets both slopes to Slow first.
            // Listeners see those temporary slopes before the source slopes are copied on the next
            // lines.
            base.Set( source );
            InSlope = source.InSlope;
            OutSlope = source.OutSlope;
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
        private bool Equals( EasingFloatKey other )
        {
            // The cast calls FloatKey's Equals overload instead of calling this method again.
            // Without it, the call would recurse forever.
            if ( !Equals( other as FloatKey ) )
            {
                return false;
            }

            if ( other.InSlope != InSlope )
            {
                return false;
            }

            return other.OutSlope == OutSlope;
        }
        #endregion

        #region プライベートメンバ
        /// <summary>
        /// 補間式の入りを記憶
        /// </summary>
        private EasingFloatKeySlopeMode _inSlope;

        /// <summary>
        /// 補間式の出を記憶
        /// </summary>
        private EasingFloatKeySlopeMode _outSlope;
        #endregion
    }
}
