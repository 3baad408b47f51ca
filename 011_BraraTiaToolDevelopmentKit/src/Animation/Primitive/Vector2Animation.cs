/*
 * Animates a Vector2 through separate X and Y float curves; a component without a curve comes from
 * the default passed to Evaluate. Curve setters raise PropertyChanged with the property's name.
 * Set copies another animation by cloning its curves. Evaluate has a type-checked object overload,
 * and equality rests on the runtime type plus both curves.
 */
using System;
using BraraTia.ToolDevelopmentKit.Animation.Curve;
using BraraTia.ToolDevelopmentKit.ComponentModel;

namespace BraraTia.ToolDevelopmentKit.Animation.Primitive
{
    /// <summary>
    /// Vector2Fアニメーション
    /// </summary>
    public class Vector2Animation : ObservableObject, IVector2Animation
    {
        IFloatCurve xCurve;
        IFloatCurve yCurve;
        
        public Vector2Animation()
        {

        }

        public Vector2Animation(IVector2Animation animation)
        {
            // Copies the source's curves as clones through the virtual Set, so a subclass override
            // takes part.
            Set(animation);
        }

        #region プロパティ・インデクサ

        public virtual Type PrimitiveType
        {
            get { return typeof(Vector2); }
        }

        /// <summary>
        /// Xカーブ
        /// </summary>
        public virtual IFloatCurve XCurve
        {
            get { return xCurve; }
            set
            {
                xCurve = value;
                OnPropertyChanged("XCurve");
            }
        }

        /// <summary>
        /// Yカーブ
        /// </summary>
        public virtual IFloatCurve YCurve
        {
            get { return yCurve; }
            set
            {
                yCurve = value;
                OnPropertyChanged("YCurve");
            }
        }

        #endregion

        public object Clone()
        {
            return new Vector2Animation(this);
        }

        /// <summary>
        /// アニメーションをコピーする
        /// </summary>
        public virtual void Set(object source)
        {
            // A non-IPrimitiveAnimation source becomes null here and is rejected by the overload
            // below.
            Set(source as IPrimitiveAnimation);
        }

        /// <summary>
        /// アニメーションをコピーする
        /// </summary>
        public virtual void Set(IPrimitiveAnimation animation)
        {
            Ensure.Argument.NotNull(animation);
            // Only an IVector2Animation can supply X and Y curves; other primitive animations fail
            // the check that follows.
            var castAnimation = animation as IVector2Animation;

            Ensure.Operation.ObjectNotNull(castAnimation);

            XCurve = CloneableUtility.Clone(castAnimation.XCurve);
            YCurve = CloneableUtility.Clone(castAnimation.YCurve);
        }

        public virtual object Evaluate(float frame, object defaultValue)
        {
            // The boxed default must be exactly a Vector2; a null default throws from GetType
            // before the check runs.
            Ensure.Argument.True(defaultValue.GetType() == PrimitiveType);

            return Evaluate(frame, (Vector2)defaultValue);
        }

        public virtual Vector2 Evaluate(float frame, Vector2 defaultValue)
        {
            // Example: with XCurve returning 3 at this frame and no YCurve, a default of (1, 2)
            // gives (3, 2).
            var x = XCurve != null ? XCurve.Evaluate(frame) : defaultValue.X;
            var y = YCurve != null ? YCurve.Evaluate(frame) : defaultValue.Y;

            return new Vector2(x, y);
        }

        /// <summary>
        /// 同値性のチェック
        /// </summary>
        public override bool Equals(object other)
        {
            if (other == null) { return false; }

            // Requires identical runtime types, so a subclass instance never equals a plain
            // Vector2Animation even with the same curves.
            return other == this || other.GetType() == GetType() && Equals(other as Vector2Animation);
        }

        /// <summary>
        /// ハッシュコードの取得
        /// </summary>
        public override int GetHashCode()
        {
            var hash = GetType().GetHashCode();
            // If both curves hash alike they cancel under XOR and the result equals the type hash;
            // equal objects still hash equally.
            if (XCurve != null) { hash ^= XCurve.GetHashCode(); }
            if (YCurve != null) { hash ^= YCurve.GetHashCode(); }

            return hash;
        }

        protected bool Equals(Vector2Animation other)
        {
            Ensure.Argument.NotNull(other);
            // The static object.Equals treats a pair of null curves as equal.
            return Equals(XCurve, other.XCurve) && Equals(YCurve, other.YCurve);
        }
    }
}
