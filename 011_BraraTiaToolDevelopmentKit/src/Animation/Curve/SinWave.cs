/*
 * Models one sine component with a period in frames (WaveLength), a peak size (Amplitude) and a
 * phase offset added in radians (PhaseShift). Evaluate turns a frame into Amplitude times the sine
 * of 2π·frame/WaveLength plus PhaseShift, and SinWaveSeriesFloatCurve sums these results. Each
 * setter raises PropertyChanged, and copying, cloning, equality and hashing all work over the same
 * three fields.
 */
using System;

using BraraTia.ToolDevelopmentKit.ComponentModel;

using Math = System.Math;

namespace BraraTia.ToolDevelopmentKit.Animation.Curve
{
    /// <summary>
    /// ISinWave を実装する。
    /// </summary>
    public class SinWave : ObservableObject, ISinWave
    {
        /// <summary>
        /// SinWave クラスの新しいインスタンスを、既定値で初期化します。
        /// </summary>
        public SinWave()
        {
            // Defaults give one full cycle per frame with peak 1 and no offset, so Evaluate(0.25)
            // returns sin(π/2) = 1.
            WaveLength = 1.0f;
            Amplitude = 1.0f;
            PhaseShift = 0.0f;
        }

        /// <summary>
        /// SinWave クラスの新しいインスタンスを、引数で初期化します。
        /// </summary>
        /// <param name="waveLength">WaveLengthプロパティの初期値</param>
        /// <param name="amplitude">Amplitudeプロパティの初期値</param>
        /// <param name="phaseShift">PhaseShiftプロパティの初期値</param>
        public SinWave( float waveLength, float amplitude, float phaseShift )
        {
            WaveLength = waveLength;
            Amplitude = amplitude;
            PhaseShift = phaseShift;
        }

        /// <summary>
        /// SinWave クラスの新しいインスタンスを、引数で初期化します。
        /// </summary>
        /// <param name="source">各プロパティの初期値</param>
        public SinWave( ISinWave source )
        {
            // Copy constructor used by Clone; source must be non-null, since Set reads its
            // properties directly.
            Set( source );
        }

        #region SinWave メンバ
        /// <summary>
        /// Sin波の周期を取得、設定します。
        /// </summary>
        public float WaveLength
        {
            set
            {
                _waveLength = value;
                // Raised on every assignment, including one that leaves the value unchanged.
                OnPropertyChanged( "WaveLength" );
            }
            get
            {
                return _waveLength;
            }
        }

        /// <summary>
        /// Sin波の振幅を取得、設定します。
        /// </summary>
        public float Amplitude
        {
            set
            {
                _amplitude = value;
                OnPropertyChanged( "Amplitude" );
            }
            get
            {
                return _amplitude;
            }
        }

        /// <summary>
        /// Sin波の位相を取得、設定します。
        /// </summary>
        public float PhaseShift
        {
            set
            {
                _phaseShift = value;
                OnPropertyChanged( "PhaseShift" );
            }
            get
            {
                return _phaseShift;
            }
        }

        /// <summary>
        /// 指定された時刻における、Sin波の値を取得します。
        /// </summary>
        /// <param name="frame">時刻</param>
        /// <returns>Sin波の時刻における値</returns>
        public float Evaluate( float frame )
        {
            // Example: WaveLength 4 and frame 1 give 2π/4·1 = π/2. The arithmetic is float and
            // does not throw: WaveLength 0 gives an infinite or NaN angle, and Math.Sin of either
            // returns NaN.
            float radian = ( 2.0f * (float)Math.PI ) / WaveLength * frame;

            // PhaseShift is added after the frame scaling, so it is in radians, not frames: with
            // Amplitude 2 and PhaseShift 0 the example above returns 2, and PhaseShift π turns it
            // into -2.
            return Amplitude * (float)Math.Sin( radian + PhaseShift );
        }
        #endregion

        #region ICloneable メンバ
        /// <summary>
        /// 現在のインスタンスと同値のプロパティをもつ新しいインスタンスを複製します。
        /// </summary>
        /// <returns>コピーされた SinWave オブジェクト。</returns>
        public object Clone()
        {
            return new SinWave( this );
        }
        #endregion

        #region ICopyable メンバ
        /// <summary>
        /// オブジェクトの値をコピーします。
        /// </summary>
        /// <param name="source">コピー元</param>
        public void Set( object source )
        {
            // A source that is not an ISinWave arrives as null, and the overload below throws
            // NullReferenceException on its first read.
            Set( source as ISinWave );
        }

        /// <summary>
        /// オブジェクトの値をコピーします。
        /// </summary>
        /// <param name="source">コピー元</param>
        public void Set( ISinWave source )
        {
            // Each assignment notifies separately, so a handler running between these lines sees a
            // mix of old and new fields.
            WaveLength = source.WaveLength;
            Amplitude = source.Amplitude;
            PhaseShift = source.PhaseShift;
        }
        #endregion

        #region IValueToString メンバ
        /// <summary>
        /// オブジェクトの値を文字列で取得します。
        /// </summary>
        /// <returns>オブジェクトの値の文字列。</returns>
        public override string ToString()
        {
            // Example output: SinWave(4 2 0), with numbers formatted by the current culture.
            return String.Format(
                "SinWave({0} {1} {2})",
                WaveLength,
                Amplitude,
                PhaseShift );
        }
        #endregion

        #region IEquatable メンバ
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

            // Exact runtime types must match, so an instance of a class derived from SinWave never
            // equals a plain SinWave.
            if ( other.GetType() != GetType() )
            {
                return false;
            }

            if ( ReferenceEquals( other, this ) )
            {
                return true;
            }

            return Equals( other as SinWave );
        }
        #endregion

        #region オブジェクトメソッドの再定義
        /// <summary>
        /// このオブジェクトのハッシュコードを返します。
        /// </summary>
        /// <returns>一意であることを保証されない、符号なし整数</returns>
        public override int GetHashCode()
        {
            // Equal waves always hash equal, but XOR lets values swapped between fields give the
            // same hash, and any setter changes the result.
            return WaveLength.GetHashCode() ^
                Amplitude.GetHashCode() ^
                PhaseShift.GetHashCode();
        }
        #endregion

        #region プロテクテッド メソッド
        /// <summary>
        /// 指定されたオブジェクトが現在のオブジェクトに等しいか否かを返します。
        /// </summary>
        /// <param name="other"> 現在のオブジェクトと比較するオブジェクト。</param>
        /// <returns>
        /// パラメータオブジェクトが現在のオブジェクトと同じ型のインスタンスであり、
        /// 指定されたオブジェクトの value フィールドが現在のオブジェクトの value フィールドと
        /// 等しい場合は true。それ以外の場合は false。
        /// </returns>
        protected bool Equals( SinWave other )
        {
            // Exact float comparison on all three fields, with no tolerance for rounding.
            if ( other.WaveLength != WaveLength )
            {
                return false;
            }

            if ( other.Amplitude != Amplitude )
            {
                return false;
            }

            return other.PhaseShift == PhaseShift;
        }
        #endregion

        #region プライベート メンバ
        /// <summary>
        /// Sin波の周期を記憶
        /// </summary>
        private float _waveLength;

        /// <summary>
        /// Sin波の振幅を記憶
        /// </summary>
        private float _amplitude;

        /// <summary>
        /// Sin波の位相を記憶
        /// </summary>
        private float _phaseShift;
        #endregion
    }
}
