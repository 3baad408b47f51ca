/*
 * Evaluates a float animation curve whose value at a frame is ValueShift plus the sum of every
 * SinWave in SinWaves, over a segment that begins at StartFrame. Evaluate returns DefaultValue
 * when the list is empty; otherwise it wraps the frame in an EvalInfo, chooses PreRepeatMethod for
 * frames before StartFrame and PostRepeatMethod for the rest, and dispatches to an EvaluateWith
 * helper that ends in CalcValueByFrame. Set, Equals and GetHashCode build on the FloatCurve base
 * and add the start and end frames, the shift and the wave list.
 */
using System;
using System.ComponentModel;
using System.Text;

using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.ToolDevelopmentKit.Animation.Curve
{
    /// <summary>
    /// ISinWaveSeriesFloatCurve を実装する
    /// </summary>
    public class SinWaveSeriesFloatCurve : FloatCurve, ISinWaveSeriesFloatCurve
    {
        #region メソッド
        /// <summary>
        /// SinWaveSeriesFloatCurveクラスの新しいインスタンスを、
        /// 各プロパティの初期値で初期化します。
        /// </summary>
        public SinWaveSeriesFloatCurve()
        {
            // Defaults give a segment from frame 0 to 1 with no offset; SinWaves starts empty, so
            // Evaluate returns DefaultValue until a wave is added.
            ValueShift = 0.0f;
            StartFrame = 0.0f;
            EndFrame   = 1.0f;
        }

        /// <summary>
        /// SinWaveSeriesFloatCurveクラスの新しいインスタンスを、
        /// 引数で初期化します。
        /// </summary>
        /// <param name="source">各プロパティの初期値1</param>
        public SinWaveSeriesFloatCurve( ISinWaveSeriesFloatCurve source )
        {
            // The _sinWaves field initializer has already run before this body, so Set can fill
            // that collection from source.
            Set( source );
        }
        #endregion

        #region IAnimationSegment プロパティ
        /// <summary>
        /// 有効な区間の始点を取得、設定します。
        /// </summary>
        public override float StartFrame
        {
            get
            {
                return _startFrame;
            }
            set
            {
                _startFrame = value;
                // Raised on every assignment, even when the value is unchanged.
                OnPropertyChanged( "StartFrame" );
            }
        }

        /// <summary>
        /// このアニメーションカーブが定数であるか否かを取得します。
        /// </summary>
        public override bool IsConstant
        {
            get
            {
                // Reports false even when SinWaves is empty, although Evaluate then returns the
                // fixed DefaultValue.
                return false;
            }
        }
        #endregion

        #region ISinWaveSeriesFloatCurve プロパティ
        /// <summary>
        /// Sin波のコレクションを取得します。
        /// </summary>
        public ISinWaveCollection SinWaves
        {
            get
            {
                // Returns the owned collection itself with no setter, so callers add and remove
                // waves on it directly.
                return _sinWaves;
            }
        }

        /// <summary>
        /// Sin波の加算値を取得、設定します。
        /// </summary>
        public float ValueShift
        {
            get
            {
                return _valueShift;
            }
            set
            {
                _valueShift = value;
                OnPropertyChanged( "ValueShift" );
            }
        }
        #endregion

        #region ICloneable
        /// <summary>
        /// 現在のインスタンスと同値のプロパティをもつ新しいインスタンスを複製します。
        /// </summary>
        /// <returns>コピーされたオブジェクト。</returns>
        public override object Clone()
        {
            // Delegates to the copy constructor, which runs Set(IAnimationCurve) on a fresh
            // instance.
            return new SinWaveSeriesFloatCurve( this );
        }
        #endregion

        #region ICopyable
        /// <summary>
        /// オブジェクトの値をコピーします。
        /// </summary>
        /// <param name="source">コピー元のオブジェクト。</param>
        public override void Set( object source )
        {
            // Any non-IAnimationCurve source arrives as null in the overload below.
            Set( source as IAnimationCurve );
        }

        /// <summary>
        /// オブジェクトの値をコピーします。
        /// </summary>
        /// <param name="curve">コピー元のオブジェクト。</param>
        public override void Set( IAnimationCurve curve )
        {
            // Cast with as so the base part can be copied from any IAnimationCurve; if curve is
            // not an ISinWaveSeriesFloatCurve this is null and the StartFrame read below throws
            // NullReferenceException after base.Set has already run.
            ISinWaveSeriesFloatCurve sinWaveCurve = curve as ISinWaveSeriesFloatCurve;

            base.Set( curve );

            StartFrame = sinWaveCurve.StartFrame;
            EndFrame = sinWaveCurve.EndFrame;

            ValueShift = sinWaveCurve.ValueShift;

            // SinWaves has no setter, so the source's waves are copied into this curve's existing
            // collection object rather than replacing it.
            ListUtility.CloneCopy( sinWaveCurve.SinWaves, SinWaves );
        }
        #endregion

        #region IAnimationCurve メソッド
        /// <summary>
        /// 指定された時刻における、カーブの値を取得します。
        /// </summary>
        /// <param name="frame">カーブの値を取得する時刻。</param>
        /// <returns>カーブの値</returns>
        public override float Evaluate( float frame )
        {
            // With no waves the result is DefaultValue, not ValueShift: ValueShift 5 and an empty
            // list still give DefaultValue.
            if ( HasNoSinWaves() )
            {
                return DefaultValue;
            }

            EvalInfo evalInfo = new EvalInfo( this, frame );

            // Frames equal to StartFrame and all frames inside the segment take PostRepeatMethod;
            // with StartFrame 0, frame -1 uses PreRepeatMethod while frames 0 and 0.5 use
            // PostRepeatMethod.
            AnimationCurveRepeatMethod repeatMethod = GetRepeatMethod( frame );

            return EvaluateWithRepeat( evalInfo, repeatMethod );
        }

        /// <summary>
        /// カーブが持つ全てのキーに対して、引数に指定した関数を実行します。
        /// </summary>
        /// <param name="visitor">キーを訪問する関数。</param>
        public override void VisitKeys( AnimationVisitKeyDelegate visitor )
        {
            // Each sine wave is passed to visitor as a key, in collection order.
            foreach ( ISinWave key in SinWaves )
            {
                visitor( key );
            }
        }

        /// <summary>
        /// オブジェクトの値を文字列で取得します。
        /// </summary>
        /// <returns>オブジェクトの値の文字列。</returns>
        public override string ToString()
        {
            // Fields appear in a fixed order, then each wave's own text after a space, ending for
            // example in ValueShift[0] SinWave(4 2 0)).
            StringBuilder builder = new StringBuilder();

            builder.Append( "SinWaveSeriesFloatCurve(" );
            builder.AppendFormat( "PreRepeatMethod[{0}]", PreRepeatMethod );
            builder.AppendFormat( " PostRepeatMethod[{0}]", PostRepeatMethod );
            builder.AppendFormat( " DefaultValue[{0}]", DefaultValue );
            builder.Append( " StartFrame[" + StartFrame + "]" );
            builder.Append( " EndFrame[" + EndFrame + "]" );
            builder.Append( " ValueShift[" + ValueShift + "]" );

            foreach ( ISinWave sinWave in SinWaves )
            {
                builder.Append( " " );
                builder.Append( sinWave.ToString() );
            }

            builder.Append( ")" );

            return builder.ToString();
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
        public override bool Equals( object other )
        {
            if ( other == null )
            {
                return false;
            }

            // Exact runtime types must match, so a subclass instance never equals a plain
            // SinWaveSeriesFloatCurve.
            if ( other.GetType() != GetType() )
            {
                return false;
            }

            if ( ReferenceEquals( other, this ) )
            {
                return true;
            }

            return Equals( other as SinWaveSeriesFloatCurve );
        }

        /// <summary>
        /// このオブジェクトのハッシュコードを返します。
        /// </summary>
        /// <returns>一意であることを保証されない、符号なし整数</returns>
        public override int GetHashCode()
        {
            int result = base.GetHashCode( );

            result ^= DefaultValue.GetHashCode();

            foreach ( ISinWave sinWave in SinWaves )
            {
                // XOR is order-free and cancels pairs: two equal waves contribute nothing, so
                // waves A, A hash like no waves, and A, B hash like B, A.
                result ^= sinWave.GetHashCode( );
            }

            return result;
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
        protected bool Equals( SinWaveSeriesFloatCurve other )
        {
            // The base comparison runs first, before any of the fields added here.
            if ( !base.Equals( other ) )
            {
                return false;
            }

            if ( StartFrame != other.StartFrame )
            {
                return false;
            }

            if ( EndFrame != other.EndFrame )
            {
                return false;
            }

            if ( ValueShift != other.ValueShift )
            {
                return false;
            }

            if ( SinWaves.Count != other.SinWaves.Count )
            {
                return false;
            }

            for ( int i = 0; i < SinWaves.Count; i++ )
            {
                // Compared pairwise by position, so the same waves in another order are unequal
                // even though CalcValueByFrame would give the same sums.
                if ( !SinWaves[i].Equals( other.SinWaves[i] ) )
                {
                    return false;
                }
            }

            return true;
        }
        #endregion

        #region プライベート メンバ
        /// <summary>
        /// 有効な区間の始点を記憶
        /// </summary>
        private float _startFrame;

        /// <summary>
        /// Sin波の加算値を記憶
        /// </summary>
        private float _valueShift;

        /// <summary>
        /// SinWave を格納するコレクションを記憶
        /// </summary>
        private SinWaveCollection _sinWaves = new SinWaveCollection();
        #endregion

        #region プライベート メソッド
        /// <summary>
        /// 何もカーブが定義されていないか否か（つまり定数か否か）を取得します。
        /// </summary>
        /// <returns>true なら定数</returns>
        private bool HasNoSinWaves()
        {
            return SinWaves.Count == 0;
        }

        /// <summary>
        /// ある時刻におけるカーブの値を取得します。
        /// </summary>
        /// <param name="evalInfo">カーブの値を求める時刻に関する情報</param>
        /// <param name="repeatMethod">カーブの外の繰り返し方</param>
        /// <returns>カーブの値</returns>
        private float EvaluateWithRepeat( EvalInfo evalInfo, AnimationCurveRepeatMethod repeatMethod )
        {
            // The case is chosen per call by GetRepeatMethod from which side of StartFrame the
            // frame falls on.
            switch ( repeatMethod )
            {
            case AnimationCurveRepeatMethod.None:
                return EvaluateWithNoRepeat( evalInfo );
            case AnimationCurveRepeatMethod.Repeat:
                return EvaluateWithSimpleRepeat( evalInfo );
            case AnimationCurveRepeatMethod.Mirror:
                return EvaluateWithMirror( evalInfo );
            case AnimationCurveRepeatMethod.RelativeRepeat:
                return EvaluateWithRepeatRelative( evalInfo );
            default:
                // Any repeat value not listed falls back to DefaultValue rather than throwing.
                return DefaultValue;
            }
        }

        /// <summary>
        /// 指定された時刻に適用する繰り返し方を返します。
        /// </summary>
        /// <param name="frame">判定する時刻。</param>
        /// <returns>始点より前なら PreRepeatMethod、それ以外なら PostRepeatMethod。</returns>
        private AnimationCurveRepeatMethod GetRepeatMethod( float frame )
        {
            return frame < StartFrame ? PreRepeatMethod : PostRepeatMethod;
        }
        
        /// <summary>
        /// ある時刻でのカーブの値を取得します。
        /// </summary>
        /// <param name="evalInfo">カーブの値を求める時刻に関する情報</param>
        /// <returns>カーブの値</returns>
        private float EvaluateWithNoRepeat( EvalInfo evalInfo )
        {
            // Outside the segment the value is held: before StartFrame it is the start value, and
            // past EndFrame it is the value at StartFrame + Duration. A frame exactly at EndFrame
            // is still computed directly.
            if ( evalInfo.Frame < StartFrame )
            {
                return StartValue();
            }
            else if ( EndFrame < evalInfo.Frame )
            {
                return EndValue();
            }
            else
            {
                return CalcValueByFrame( evalInfo.Frame );
            }
        }

        /// <summary>
        /// ある時刻でのカーブの値を取得します。カーブの外は、挟んだ値で補う方法で。
        /// </summary>
        /// <param name="evalInfo">カーブの値を求める時刻に関する情報</param>
        /// <returns>カーブの値</returns>
        private float EvaluateWithSimpleRepeat( EvalInfo evalInfo )
        {
            // Every frame, inside or outside the segment, is evaluated at the RegularFrame
            // computed by EvalInfo.
            return CalcValueByFrame( evalInfo.RegularFrame );
        }

        /// <summary>
        /// ある時刻でのカーブの値を取得します。カーブの外は、ミラーリングで補う方法で。
        /// </summary>
        /// <param name="evalInfo">カーブの値を求める時刻に関する情報</param>
        /// <returns>カーブの値</returns>
        private float EvaluateWithMirror( EvalInfo evalInfo )
        {
            // Even span numbers use RegularFrame and odd ones RegularMirrorFrame, so consecutive
            // spans alternate between the two.
            if ( evalInfo.IsSpanNumberEven() )
            {
                return CalcValueByFrame( evalInfo.RegularFrame );
            }
            else
            {
                return CalcValueByFrame( evalInfo.RegularMirrorFrame );
            }
        }

        /// <summary>
        /// ある時刻におけるカーブの値を取得します。カーブの外は、相対的に繰り返します。
        /// </summary>
        /// <param name="evalInfo">カーブの値を求める時刻に関する情報</param>
        /// <returns>カーブの値</returns>
        private float EvaluateWithRepeatRelative( EvalInfo evalInfo )
        {
            // cycleValue is the change across one segment and is added once per DurationNumber.
            // Example: if CalcValueByFrame gives 0 at StartFrame and 3 at StartFrame + Duration,
            // DurationNumber is 2 and the value at RegularFrame is 1, the result is 1 + 3 × 2 = 7.
            // When Duration is a whole multiple of every WaveLength, cycleValue is 0 up to
            // rounding and this acts like a plain repeat.
            float cycleValue = ( CalcValueByFrame( StartFrame + Duration ) - CalcValueByFrame( StartFrame ) );

            int spanNumber = evalInfo.DurationNumber;

            float regularFrame = evalInfo.RegularFrame;

            float val = CalcValueByFrame( regularFrame ) + cycleValue * spanNumber;

            return val;
        }

        /// <summary>
        /// 引数で指定した時刻におけるアニメーションカーブの値を、計算によって求めます。
        /// </summary>
        /// <param name="frame">時刻</param>
        /// <returns>指定した時刻におけるアニメーションカーブの値。</returns>
        private float CalcValueByFrame( float frame )
        {
            // Starts from ValueShift and adds each wave. Example: ValueShift 1 with waves
            // (WaveLength 4, Amplitude 2, PhaseShift 0) and (1, 1, 0) at frame 1 gives 1 +
            // 2·sin(π/2) + sin(2π) ≈ 1 + 2 + 0 = 3.
            float result = ValueShift;

            foreach ( ISinWave sinWave in SinWaves )
            {
                result += sinWave.Evaluate( frame );
            }

            return result;
        }

        /// <summary>
        /// カーブの始点の値を取得します。
        /// </summary>
        /// <returns>値。</returns>
        private float StartValue()
        {
            return CalcValueByFrame( StartFrame );
        }

        /// <summary>
        /// カーブの終点の値を取得します。
        /// </summary>
        /// <returns>値。</returns>
        private float EndValue()
        {
            // Uses StartFrame + Duration, not EndFrame, matching the end point used by
            // EvaluateWithRepeatRelative.
            return CalcValueByFrame( StartFrame + Duration );
        }        
        #endregion
    }
}
