/*
 * Contracts for keyed animation curves that are evaluated by frame number. Every curve reports its
 * frame range and its repeat behaviour before and after that range, and typed variants return bool
 * or float values. Float curves are built from ordered segments of keys (Hermite, linear, step or
 * easing), from a collection of sine waves plus a value shift, or from two float curves combined
 * with two optional bool curves. Key collections expose their first and last keys and can test or
 * restore sort order. Trigger curves report frames through a callback instead of returning a
 * value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace BraraTia.ToolDevelopmentKit.Animation.Curve
{
    /// <summary>
    /// Each curve holds two of these, one for frames before the key range (PreRepeatMethod) and one
    /// for frames after it (PostRepeatMethod).
    /// </summary>
    public enum AnimationCurveRepeatMethod
    {
        None, Repeat, Mirror, RelativeRepeat
    }

    /// <summary>
    /// Visitor passed to IAnimationCurve.VisitKeys; it receives each key typed as object, so it
    /// must cast to the curve's concrete key type.
    /// </summary>
    public delegate void AnimationVisitKeyDelegate(object key);

    /// <summary>
    /// Stored in ICompositeFloatCurve.CompositeMode to choose how LeftCurve and RightCurve are
    /// combined.
    /// </summary>
    public enum CompositeMode
    {
        Add, Mult
    }

    /// <summary>
    /// Slope choice for each side of an IEasingFloatKey: a named shape instead of the numeric
    /// slopes an IHermiteFloatKey stores.
    /// </summary>
    public enum EasingFloatKeySlopeMode
    {
        Slow,
        Linear,
        Fast
    }

    /// <summary>
    /// Base of every curve type in this namespace. ICloneable makes copies, ISettable and
    /// Set(IAnimationCurve) copy state into an existing instance, and INotifyPropertyChanged lets
    /// listeners see edits.
    /// </summary>
    public interface IAnimationCurve : ICloneable, INotifyPropertyChanged, ISettable
    {
        float StartFrame { get; }
        float EndFrame { get; }
        float Duration { get; }
        bool IsConstant { get; }
        AnimationCurveRepeatMethod PreRepeatMethod { get; set; }
        AnimationCurveRepeatMethod PostRepeatMethod { get; set; }
        void Set(IAnimationCurve curve);
        void VisitKeys(AnimationVisitKeyDelegate visitor);
    }

    public interface IAnimationKey : ICloneable, INotifyPropertyChanged, ISettable
    {
        float Frame { get; set; }
        void Set(IAnimationKey source);
    }

    /// <summary>
    /// Keys have a settable Frame, so editing a frame can leave the list out of order; check
    /// IsSorted and call Sort before relying on frame order.
    /// </summary>
    public interface IAnimationKeyCollection<TKey> : IList<TKey> where TKey : class, IAnimationKey
    {
        TKey First { get; }
        TKey Last { get; }
        bool IsSorted { get; }
        void Sort();
    }

    public interface IBoolCurve : IAnimationCurve
    {
        bool DefaultValue { get; set; }
        IBoolKeyCollection Keys { get; }
        bool Evaluate(float frame);
    }

    public interface IBoolKey : ICloneable, INotifyPropertyChanged, ISettable
    {
        float Frame { get; set; }
        bool Value { get; set; }
        void Set(float frame, bool value);
        void Set(IBoolKey source);
    }

    /// <summary>
    /// Redeclares the IList&lt;IBoolKey&gt; indexer with the same signature, so one public indexer
    /// in a class satisfies both.
    /// </summary>
    public interface IBoolKeyCollection : IList<IBoolKey>
    {
        IBoolKey this[int index] { get; set; }
        IBoolKey GetFirstKey();
        IBoolKey GetLastKey();
        void SortKeys();
        bool IsKeysSorted();
    }

    /// <summary>
    /// Hides the read-only StartFrame and EndFrame of IAnimationCurve with settable versions. A
    /// class implementing both must keep the two getters in agreement, because code holding an
    /// IAnimationCurve reference reads the inherited one.
    /// </summary>
    public interface ICompositeFloatCurve : IFloatCurve
    {
        new float StartFrame { get; set; }
        new float EndFrame { get; set; }
        IFloatCurve LeftCurve { get; set; }
        IFloatCurve RightCurve { get; set; }
        IBoolCurve LeftBoolCurve { get; set; }
        IBoolCurve RightBoolCurve { get; set; }
        CompositeMode CompositeMode { get; set; }
    }

    public interface IEasingFloatKey : IFloatKey
    {
        EasingFloatKeySlopeMode InSlope { get; set; }
        EasingFloatKeySlopeMode OutSlope { get; set; }
        /// <summary>
        /// Sets the frame, the value and both slope modes in one call.
        /// </summary>
        void Set(float frame, float value, EasingFloatKeySlopeMode inSlope, EasingFloatKeySlopeMode outSlope);
    }

    /// <summary>
    /// Hides the IFloatKeyCollection indexer with one typed as IEasingFloatKey; the inherited
    /// IList&lt;IFloatKey&gt; indexer still exists beside it.
    /// </summary>
    public interface IEasingFloatKeyCollection : IFloatKeyCollection
    {
        new IEasingFloatKey this[int index] { get; set; }
    }

    public interface IEasingFloatSegment : IFloatSegment
    {
        IEasingFloatKeyCollection EasingKeys { get; }
    }

    public interface IFloatCurve : IAnimationCurve
    {
        float DefaultValue { get; set; }
        float Evaluate(float frame);
    }

    public interface IFloatKey : ICloneable, ISettable, INotifyPropertyChanged
    {
        float Frame { get; set; }
        float Value { get; set; }
        void Set(float frame, float value);
    }

    public interface IFloatKeyCollection : IList<IFloatKey>
    {
        IFloatKey GetFirstKey();
        IFloatKey GetLastKey();
        void SortKeys();
        bool IsKeysSorted();
    }

    /// <summary>
    /// One piece of a segmented float curve. It has its own keys and a Scale and Offset, and
    /// GetStartFrame and GetDuration report the frame span the segment covers.
    /// </summary>
    public interface IFloatSegment : ICloneable, ISettable
    {
        IFloatKeyCollection Keys { get; }
        float Scale { get; set; }
        float Offset { get; set; }
        void Set(IFloatSegment source);
        float GetStartFrame();
        float GetDuration();
        float Evaluate(float frame);
    }

    /// <summary>
    /// Segments of an ISegmentsFloatCurve in list order. Call IsSequenceValid to find out whether
    /// the list forms an acceptable sequence before depending on it.
    /// </summary>
    public interface IFloatSegmentCollection : IList<IFloatSegment>
    {
        IFloatSegment GetFirstSegment();
        IFloatSegment GetLastSegment();
        bool IsSequenceValid();
    }

    /// <summary>
    /// InSlope and OutSlope are the Hermite tangents on the incoming and outgoing side of the key.
    /// Set them to different values to put a corner at the key.
    /// </summary>
    public interface IHermiteFloatKey : IFloatKey
    {
        float InSlope { get; set; }
        float OutSlope { get; set; }
        void Set(float frame, float value, float inSlope, float outSlope);
    }

    public interface IHermiteFloatKeyCollection : IFloatKeyCollection
    {
        new IHermiteFloatKey this[int index] { get; set; }
    }

    public interface IHermiteFloatSegment : IFloatSegment
    {
        IHermiteFloatKeyCollection HermiteKeys { get; }
    }

    public interface ILinearFloatKeyCollection : IFloatKeyCollection
    {
        new ILinearFloatKey this[int index] { get; set; }
    }

    public interface ILinearFloatSegment : IFloatSegment
    {
        ILinearFloatKeyCollection LinearKeys { get; }
    }

    public interface ISegmentsFloatCurve : IFloatCurve
    {
        IFloatSegmentCollection Segments { get; }
    }

    /// <summary>
    /// One sine component with WaveLength, Amplitude and PhaseShift, evaluated at a frame.
    /// </summary>
    public interface ISinWave : ICloneable, ISettable, INotifyPropertyChanged
    {
        float WaveLength { get; set; }
        float Amplitude { get; set; }
        float PhaseShift { get; set; }
        float Evaluate(float frame);
    }

    /// <summary>
    /// Hides StartFrame and EndFrame with settable versions in the same way as
    /// ICompositeFloatCurve, so the same getter-agreement rule applies.
    /// </summary>
    public interface ISinWaveSeriesFloatCurve : IFloatCurve
    {
        new float StartFrame { get; set; }
        new float EndFrame { get; set; }
        ISinWaveCollection SinWaves { get; }
        float ValueShift { get; set; }
    }

    public interface IStepFloatKeyCollection : IFloatKeyCollection
    {
        new IStepFloatKey this[int index] { get; set; }
    }

    public interface IStepFloatSegment : IFloatSegment
    {
        IStepFloatKeyCollection StepKeys { get; }
    }

    /// <summary>
    /// Receives a frame from ITriggerCurve.Evaluate.
    /// </summary>
    public delegate void TriggerCurveCallback(float frame);

    public interface ITriggerCurve : IAnimationCurve
    {
        ITriggerKeyCollection Keys { get; }
        new float StartFrame { get; set; }
        new float EndFrame { get; set; }
        /// <summary>
        /// Takes an IAnimationFrame instead of a single float and returns nothing; results arrive
        /// only through the callback, which the contract lets run any number of times, including
        /// zero.
        /// </summary>
        void Evaluate(IAnimationFrame animationFrame, TriggerCurveCallback callback);
    }

    /// <summary>
    /// Adds only a typed Set, so a trigger key carries no data beyond the Frame it inherits from
    /// IAnimationKey.
    /// </summary>
    public interface ITriggerKey : IAnimationKey
    {
        void Set(ITriggerKey source);
    }
}
