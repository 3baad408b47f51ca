using System;
using System.Diagnostics;
using System.Text;
using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.ToolDevelopmentKit.Animation.Curve
{
    //------------------------------------------------------------------
    /// <summary>
    /// Provides common properties and methods for executing some action in sync
    /// with the target animation.
    /// </summary>
    [DebuggerDisplay( @"\{{ToString(),nq\}}" )]
    public sealed class TriggerCurve :
        AnimationCurve,
        ITriggerCurve
    {
        //==================================================================
        #region Member fields

        private float mStartFrame                   = 0.0f;
        /// <summary>
        /// StartFrame and EndFrame are stored independently of the keys. Keys outside this range
        /// are never fired.
        /// </summary>
        private float mEndFrame                     = 0.0f;

        /// <summary>
        /// Trigger keys carry only a frame, and the callback receives that frame.
        /// </summary>
        private readonly ITriggerKeyCollection mKeys        = new TriggerKeyCollection();
        #endregion

        //==================================================================
        #region Constructors and destructor

        //------------------------------------------------------------------
        /// <summary>
        /// Initializes a new instance of the <see cref="TriggerCurve"/> class.
        /// </summary>
        public TriggerCurve()
        {
            // Empty.
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Initializes a new instance of the <see cref="TriggerCurve"/> class.
        /// </summary>
        /// <param name="source">
        /// The clone source.
        /// </param>
        public TriggerCurve( ITriggerCurve source )
        {
            Set( source );
        }
        #endregion

        //==================================================================
        #region Properties

        //------------------------------------------------------------------
        /// <summary>
        /// Gets or sets the frame where the animation starts.
        /// </summary>
        public override float StartFrame
        {
            get { return mStartFrame; }
            set { mStartFrame = value; }
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Gets or sets the frame where the animation ends.
        /// </summary>
        public override float EndFrame
        {
            get { return mEndFrame; }
            set { mEndFrame = value; }
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Gets a value indicating whether the animation curve has constant value or not.
        /// </summary>
        public override bool IsConstant
        {
            // A trigger curve yields callbacks rather than a value, so it never reports itself as
            // constant.
            get { return false; }
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Gets the trigger key collection.
        /// </summary>
        public ITriggerKeyCollection Keys
        {
            get { return mKeys; }
        }
        #endregion

        //==================================================================
        #region Methods

        //------------------------------------------------------------------
        /// <summary>
        /// Create a deep copy of the object.
        /// </summary>
        /// <returns>
        /// The newly created deep copy.
        /// </returns>
        public override object Clone()
        {
            return new TriggerCurve( this );
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Sets the data that is compatible with the source object.
        /// </summary>
        /// <param name="source">
        /// The object that is going to be copy from.
        /// </param>
        public override void Set( object source )
        {
            Set( source as IAnimationCurve );
        }
        
        //------------------------------------------------------------------
        /// <summary>
        /// Sets the data that is compatible with the source object.
        /// </summary>
        /// <param name="curve">
        /// The <see cref="IAnimationCurve"/> that is going to be copy from.
        /// </param>
        public override void Set( IAnimationCurve curve )
        {
            // A null curve throws here. A curve that is not a trigger curve throws on the next
            // check, before any field is overwritten.
            Ensure.Argument.NotNull( curve );

            var triggerCurve = curve as ITriggerCurve;
            Ensure.Operation.ObjectNotNull( triggerCurve );

            // The base state is copied first, and then this class's range and keys.
            base.Set( curve );

            StartFrame = triggerCurve.StartFrame;
            EndFrame = triggerCurve.EndFrame;

            // The keys are cloned rather than shared, so later edits to the source do not reach
            // this curve.
            ListUtility.CloneCopy( triggerCurve.Keys, Keys );
        }
        
        //------------------------------------------------------------------
        /// <summary>
        /// Invokes the <see cref="TriggerCurveCallback"/> delegate ( if any ).
        /// </summary>
        /// <param name="animationFrame">
        /// The animation frame.
        /// </param>
        /// <param name="callback">
        /// The <see cref="TriggerCurveCallback"/> delegate to invoke.
        /// </param>
        public void Evaluate( IAnimationFrame animationFrame, TriggerCurveCallback callback )
        {
            // When a post-repeat follows, a key sitting exactly on EndFrame is left to the repeat
            // pass so it is not also fired here.
            bool hasPostAdjust = PostRepeatMethod != AnimationCurveRepeatMethod.None;
            // In forward playback the passes run pre-repeat, main range, post-repeat, so callbacks
            // arrive in rising frame order. Backward playback runs the same passes in reverse.
            if( animationFrame.IsOrder )
            {
                ProcessRepeat( animationFrame, callback );
                // The main range is processed only if the played span [LastFrame, Frame] lies
                // within [StartFrame, EndFrame].
                if( animationFrame.Frame >= StartFrame &&
                    animationFrame.LastFrame <= EndFrame )
                {
                    ProcessKeys( animationFrame, callback, 0, hasPostAdjust, false );
                }
                ProcessPostRepeat( animationFrame, callback );
            }
            else
            {
                ProcessPostRepeat( animationFrame, callback );
                if( animationFrame.Frame <= EndFrame &&
                    animationFrame.LastFrame >= StartFrame )
                {
                    ProcessKeys( animationFrame, callback, 0, hasPostAdjust, false );
                }
                ProcessRepeat( animationFrame, callback );
            }
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Executes the specified visitor against all keys in this animation segment.
        /// </summary>         
        /// <param name="visitor">
        /// The visitor to run.
        /// </param>
        public override void VisitKeys( AnimationVisitKeyDelegate visitor )
        {
            foreach( ITriggerKey key in Keys )
            {
                visitor( key );
            }
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Determines whether the specified object is equal to this instance.
        /// </summary>
        /// <param name="other">
        /// The object to compare with this instance.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if the specified object is equal to this instance; otherwise, <see langword="false"/>.
        /// </returns>
        public override bool Equals( object other )
        {
            if( ReferenceEquals( other, this ) )
            {
                return true;
            }

            if( other == null || other.GetType() != GetType() )
            {
                return false;
            }

            return Equals( other as TriggerCurve );
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Returns a hash value for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures such as a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            // This combines the same fields that Equals compares, so equal curves hash equally.
            return base.GetHashCode() ^ Keys.GetHashCode() ^ StartFrame.GetHashCode() ^ EndFrame.GetHashCode();
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Converts the object to a string.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            var builder = new StringBuilder();

            builder.AppendFormat( "Trigger({0}", base.ToString() );
            foreach( ITriggerKey key in Keys )
            {
                builder.AppendFormat( " {0}", key.ToString() );
            }
            builder.Append( ")" );
            return builder.ToString();
        }
        #endregion

        //==================================================================
        #region Helper methods

        //------------------------------------------------------------------
        /// <summary>
        /// Processes the animation frame with post-curve behavior.
        /// </summary>
        /// <param name="animationFrame">
        /// The animation frame.
        /// </param>
        /// <param name="callback">
        /// The <see cref="TriggerCurveCallback"/> delegate to invoke.
        /// </param>
        private void ProcessPostRepeat( IAnimationFrame animationFrame, TriggerCurveCallback callback )
        {
            AnimationCurveRepeatMethod method = PostRepeatMethod;
            if( method == AnimationCurveRepeatMethod.None )
            {
                return;
            }

            bool isOrder = animationFrame.IsOrder;
            if( isOrder )
            {
                // Nothing past EndFrame has been reached yet, so there is no repeated cycle to
                // fire.
                if( animationFrame.Frame < EndFrame )
                {
                    return;
                }
            }
            else
            {
                if( animationFrame.LastFrame <= EndFrame )
                {
                    return;
                }
            }

            float curveDuration = Duration;
            // This skips whole cycles already passed before LastFrame. For example, end frame 10,
            // duration 10 and LastFrame 35 give cycle 2.
            int cycle = FloatUtility.Floor( (animationFrame.LastFrame - EndFrame) / curveDuration );
            if( cycle < 0 )
            {
                cycle = 0;
            }

            bool mirrorReverse = false;
            bool isMirror = method == AnimationCurveRepeatMethod.Mirror;
            if( isMirror )
            {
                // Cycles alternate between mirrored and plain playback, with the parity taken from
                // the starting cycle.
                mirrorReverse = cycle % 2 == 0;
            }

            for( ; ; )
            {
                // Cycle n is shifted by Duration * (n + 1) frames past the base range.
                float keyFrameOffset = curveDuration * (cycle + 1);

                if( isOrder )
                {
                    // Stop once the next shifted range starts after the current frame.
                    if( StartFrame + keyFrameOffset > animationFrame.Frame )
                    {
                        break;
                    }

                    cycle++;
                }
                else
                {
                    // This stops the backward walk after the first repeated cycle, so the base
                    // range is not processed again here.
                    if( cycle == -1 )
                    {
                        break;
                    }

                    if( EndFrame + keyFrameOffset < animationFrame.Frame )
                    {
                        break;
                    }

                    cycle--;
                }

                // Each cycle fires with the repeat flag set, so keys on EndFrame are skipped and a
                // cycle boundary fires once.
                ProcessKeys( animationFrame, callback, keyFrameOffset, true, mirrorReverse );

                if( isMirror )
                {
                    mirrorReverse = !mirrorReverse;
                }
            }
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Processes the animation frame with pre-curve behavior.
        /// </summary>
        /// <param name="animationFrame">
        /// The animation frame.
        /// </param>
        /// <param name="callback">
        /// The <see cref="TriggerCurveCallback"/> delegate to invoke.
        /// </param>
        private void ProcessRepeat( IAnimationFrame animationFrame, TriggerCurveCallback callback )
        {
            AnimationCurveRepeatMethod method = PreRepeatMethod;
            if( method == AnimationCurveRepeatMethod.None )
            {
                return;
            }

            bool isOrder = animationFrame.IsOrder;
            if( isOrder )
            {
                // LastFrame is already inside or past the curve, so no pre-repeat cycle was
                // crossed.
                if( animationFrame.LastFrame >= StartFrame )
                {
                    return;
                }
            }
            else
            {
                if( animationFrame.Frame > StartFrame )
                {
                    return;
                }
            }

            float curveDuration = Duration;
            // This counts the whole cycles between LastFrame and StartFrame. For example,
            // StartFrame 0, duration 10 and LastFrame -25 give cycle 2.
            int cycle = FloatUtility.Floor( (StartFrame - animationFrame.LastFrame) / curveDuration );
            if( cycle < 0 )
            {
                cycle = 0;
            }

            bool mirrorReverse = false;
            bool isMirror = method == AnimationCurveRepeatMethod.Mirror;
            if( isMirror )
            {
                mirrorReverse = cycle % 2 == 0;
            }

            for( ; ; )
            {
                // Pre-repeat cycles are shifted backwards, so cycle 0 sits immediately before
                // StartFrame.
                float keyFrameOffset = -curveDuration * (cycle + 1);

                if( isOrder )
                {
                    // Walking forward, cycle -1 would be the base range, which the main pass
                    // handles.
                    if( cycle == -1 )
                    {
                        break;
                    }

                    if( StartFrame + keyFrameOffset > animationFrame.Frame )
                    {
                        break;
                    }

                    cycle--;
                }
                else
                {
                    if( EndFrame + keyFrameOffset < animationFrame.Frame )
                    {
                        break;
                    }

                    cycle++;
                }

                ProcessKeys( animationFrame, callback, keyFrameOffset, true, mirrorReverse );

                if( isMirror )
                {
                    mirrorReverse = !mirrorReverse;
                }
            }
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Processes the keys.
        /// </summary>
        /// <param name="animationFrame">
        /// The animation frame.
        /// </param>
        /// <param name="callback">
        /// The <see cref="TriggerCurveCallback"/> delegate to invoke.
        /// </param>
        /// <param name="frameOffset">
        /// The frame offset for the key in case of the repetition.
        /// </param>
        /// <param name="isRepeat">
        /// <see langword="true"/> if repeat is activated, otherwise <see langword="false"/>.
        /// </param>
        /// <param name="applyMirror">
        /// <see langword="true"/> if mirroring is applied, otherwise <see langword="false"/>.
        /// </param>
        private void ProcessKeys( IAnimationFrame animationFrame, TriggerCurveCallback callback, float frameOffset, bool isRepeat, bool applyMirror )
        {
            // Keys are walked in the direction that playback meets them, reversed when mirroring,
            // so the early stop from ProcessKey skips only keys not yet reached. This relies on
            // the keys being sorted by frame.
            if( (applyMirror ^ animationFrame.IsOrder) == false )
            {
                int keyIndex = 0;
                for( keyIndex = Keys.Count - 1; keyIndex >= 0; keyIndex-- )
                {
                    if( ProcessKey( animationFrame, callback, Keys[keyIndex], frameOffset, isRepeat, applyMirror ) == true )
                    {
                        break;
                    }
                }
            }
            else
            {
                foreach( ITriggerKey key in Keys )
                {
                    if( ProcessKey( animationFrame, callback, key, frameOffset, isRepeat, applyMirror ) == true )
                    {
                        break;
                    }
                }
            }
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Processes the specified key.
        /// </summary>
        /// <param name="animationFrame">
        /// The animation frame.
        /// </param>
        /// <param name="callback">
        /// The <see cref="TriggerCurveCallback"/> delegate to invoke.
        /// </param>
        /// <param name="key">
        /// The target key.
        /// </param>
        /// <param name="frameOffset">
        /// The frame offset for the key in case of the repetition.
        /// </param>
        /// <param name="isRepeat">
        /// <see langword="true"/> if repeat is activated, otherwise <see langword="false"/>.
        /// </param>
        /// <param name="applyMirror">
        /// <see langword="true"/> if mirroring is applied, otherwise <see langword="false"/>.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if the iteration over the keys should stop.
        /// </returns>
        private bool ProcessKey( IAnimationFrame animationFrame, TriggerCurveCallback callback, ITriggerKey key, float frameOffset, bool isRepeat, bool applyMirror )
        {
            float frame = key.Frame;
            if( applyMirror == true )
            {
                // This reflects the key within the range. For example, StartFrame 0 and Duration
                // 10 move a key at 3 to 7.
                frame = Duration - (frame - StartFrame) + StartFrame;
            }

            // Inside repeats, EndFrame coincides with the next cycle's StartFrame, so skipping it
            // avoids firing that moment twice.
            if( isRepeat == true &&
                frame == EndFrame )
            {
                return false;
            }

            bool isOrder = animationFrame.IsOrder;
            if( frame < StartFrame )
            {
                // A key before the range cannot fire. The walk stops when moving backward, since
                // earlier keys lie further out.
                return !isOrder;
            }

            if( frame > EndFrame )
            {
                // A key after the range cannot fire. The walk stops when moving forward, since
                // later keys lie further out.
                return isOrder;
            }

            frame = frame + frameOffset;

            if( isOrder == true )
            {
                // A frame with no movement fires only the keys at that exact frame, within float
                // tolerance.
                if( animationFrame.Frame == animationFrame.LastFrame )
                {
                    if( FloatUtility.NearlyEqual( frame, animationFrame.Frame ) == false )
                    {
                        return false;
                    }
                }
                else
                {
                    // The forward span is (LastFrame, Frame]. Excluding LastFrame keeps a key from
                    // firing on two consecutive updates.
                    if( frame <= animationFrame.LastFrame )
                    {
                        return false;
                    }

                    if( frame > animationFrame.Frame )
                    {
                        // The key lies beyond the current frame, so every later key does too, and
                        // the walk stops.
                        return true;
                    }
                }
            }
            else
            {
                // The backward span is (Frame, LastFrame), so neither endpoint fires.
                if( frame >= animationFrame.LastFrame )
                {
                    return false;
                }

                if( frame < animationFrame.Frame )
                {
                    return true;
                }
            }

            // The callback receives the shifted frame, so keys in repeated cycles report their
            // time in the repeated cycle.
            callback( frame );
            return false;
        }

        private bool Equals( TriggerCurve other )
        {
            // A null argument throws instead of returning false. Equals(object) filters null
            // before calling this.
            Ensure.Argument.NotNull( other );

            // The frame range is compared as well as the keys, so curves with identical keys but
            // different ranges are unequal.
            return base.Equals( other ) &&
                StartFrame == other.StartFrame &&
                EndFrame == other.EndFrame &&
                Keys.Equals( other.Keys );
        }
        #endregion
    }
}
