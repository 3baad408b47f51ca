/*
 * Generic base for animations driven by one curve of type TCurve that yields a TValue. Subclasses
 * supply Evaluate and Clone. This class stores the curve with change notification and copies it by
 * cloning. It also provides the type-checked object entry point to Evaluate and defines equality
 * as the same runtime type plus an equal curve.
 */
using System;
using BraraTia.ToolDevelopmentKit.Animation.Curve;
using BraraTia.ToolDevelopmentKit.ComponentModel;

namespace BraraTia.ToolDevelopmentKit.Animation.Primitive
{
    /// <summary>
    /// カーブが1つのアニメーションを表します。
    /// </summary>
    public abstract class SingleCurveAnimation<TCurve, TValue> : ObservableObject, ISingleCurveAnimation<TCurve, TValue>
        where TCurve : IAnimationCurve
    {
        /// <summary>
        /// クローンを作成する
        /// </summary>
        public abstract object Clone();

        /// <summary>
        /// アニメーションを評価する
        /// </summary>
        public abstract TValue Evaluate(float frame, TValue defaultValue);

        TCurve valueCurve;

        public SingleCurveAnimation()
        {

        }

        public SingleCurveAnimation(ISingleCurveAnimation<TCurve, TValue> animation)
        {
            // Set is virtual, so a derived override runs before the derived constructor body.
            Set(animation);
        }

        public virtual Type PrimitiveType { get { return typeof(TValue); } }

        /// <summary>
        /// アニメーションカーブ
        /// </summary>
        public virtual TCurve Curve
        {
            get
            {
                return valueCurve;
            }

            set
            {
                valueCurve = value;
                // Raises "Curve", so bindings to the property name Curve are
                // told of this change.
                OnPropertyChanged("Curve");
            }
        }

        public virtual void Set(object source)
        {
            Set(source as IPrimitiveAnimation);
        }

        public virtual void Set(IPrimitiveAnimation animation)
        {
            Ensure.Argument.NotNull(animation);
            // The source must implement the interface for the exact same TCurve and TValue pair;
            // for example, a bool animation passed to a float-curve animation fails the check
            // below.
            var castAnimation = animation as ISingleCurveAnimation<TCurve, TValue>;

            Ensure.Operation.ObjectNotNull(castAnimation);

            Curve = CloneableUtility.Clone(castAnimation.Curve);
        }

        public virtual object Evaluate(float frame, object defaultValue)
        {
            // The runtime type must equal typeof(TValue) exactly, so when TValue is a class or
            // interface a default of a derived type is rejected.
            Ensure.Argument.True(defaultValue.GetType() == PrimitiveType);

            return Evaluate(frame, (TValue)defaultValue);
        }

        /// <summary>
        /// 同値性のチェック
        /// </summary>
        public override bool Equals(object other)
        {
            if (other == null) { return false; }

            return other == this || other.GetType() == GetType() && Equals(other as SingleCurveAnimation<TCurve, TValue>);
        }

        /// <summary>
        /// ハッシュコードの取得
        /// </summary>
        public override int GetHashCode()
        {
            var hash = GetType().GetHashCode();
            // A null curve contributes nothing, so a curveless instance hashes to its type's hash
            // alone.
            if (Curve != null) { hash ^= Curve.GetHashCode(); }

            return hash;
        }

        protected bool Equals(SingleCurveAnimation<TCurve, TValue> other)
        {
            Ensure.Argument.NotNull(other);
            // The static object.Equals counts two null curves as equal.
            return Equals(Curve, other.Curve);
        }
    }
}
