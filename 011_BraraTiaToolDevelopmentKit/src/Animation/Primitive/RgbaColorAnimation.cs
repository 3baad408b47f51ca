/*
 * Animates an RgbaColor through four independent float curves, one per channel; a channel without
 * a curve takes its value from the default color passed to Evaluate. Each curve setter raises
 * PropertyChanged with the property's name. Set copies another animation by cloning its four
 * curves. Equals and GetHashCode both look at the runtime type plus all four curves.
 */
using System;
using BraraTia.ToolDevelopmentKit.Animation.Curve;
using BraraTia.ToolDevelopmentKit.ComponentModel;

namespace BraraTia.ToolDevelopmentKit.Animation.Primitive
{
    /// <summary>
    /// RGBAカラーのアニメーション
    /// </summary>
    public class RgbaColorAnimation : ObservableObject, IRgbaColorAnimation
    {
        IFloatCurve rCurve;
        IFloatCurve gCurve;
        IFloatCurve bCurve;
        IFloatCurve aCurve;

        public RgbaColorAnimation()
        {

        }

        public RgbaColorAnimation(IRgbaColorAnimation animation)
        {
            // Set is virtual, so a subclass override runs here, before the subclass constructor
            // body.
            Set(animation);
        }

        #region プロパティ・インデクサ

        public virtual Type PrimitiveType
        {
            get { return typeof(RgbaColor); }
        }

        /// <summary>
        ///  Rカーブ
        /// </summary>
        public virtual IFloatCurve RCurve
        {
            get { return rCurve; }
            set
            {
                rCurve = value;
                OnPropertyChanged("RCurve");
            }
        }

        /// <summary>
        ///  Gカーブ
        /// </summary>
        public virtual IFloatCurve GCurve
        {
            get { return gCurve; }
            set
            {
                gCurve = value;
                OnPropertyChanged("GCurve");
            }
        }

        /// <summary>
        ///  Ｂカーブ
        /// </summary>
        public virtual IFloatCurve BCurve
        {
            get { return bCurve; }
            set
            {
                bCurve = value;
                OnPropertyChanged("BCurve");
            }
        }

        /// <summary>
        ///  Ａカーブ
        /// </summary>
        public virtual IFloatCurve ACurve
        {
            get { return aCurve; }
            set
            {
                aCurve = value;
                OnPropertyChanged("ACurve");
            }
        }

        #endregion

        public object Clone()
        {
            return new RgbaColorAnimation(this);
        }

        /// <summary>
        /// アニメーションをコピーする
        /// </summary>
        public virtual void Set(object source)
        {
            // A source that is not an IPrimitiveAnimation becomes null and fails the argument
            // check in the overload below.
            Set(source as IPrimitiveAnimation);
        }

        /// <summary>
        /// アニメーションをコピーする
        /// </summary>
        public virtual void Set(IPrimitiveAnimation animation)
        {
            Ensure.Argument.NotNull(animation);
            // The source must also be an IRgbaColorAnimation; another primitive kind, such as a
            // Vector2 animation, passes the first check but fails this one.
            var castAnimation = animation as IRgbaColorAnimation;

            Ensure.Operation.ObjectNotNull(castAnimation);

            // Each curve is cloned, so later edits to the source's curves do not reach this copy.
            RCurve = CloneableUtility.Clone(castAnimation.RCurve);
            GCurve = CloneableUtility.Clone(castAnimation.GCurve);
            BCurve = CloneableUtility.Clone(castAnimation.BCurve);
            ACurve = CloneableUtility.Clone(castAnimation.ACurve);
        }

        public virtual object Evaluate(float frame, object defaultValue)
        {
            // The boxed default must be exactly an RgbaColor; a null default throws from GetType
            // before the check runs.
            Ensure.Argument.True(defaultValue.GetType() == PrimitiveType);

            return Evaluate(frame, (RgbaColor)defaultValue);
        }

        /// <summary>
        /// アニメーションを評価する
        /// </summary>
        public virtual RgbaColor Evaluate(float frame, RgbaColor defaultValue)
        {
            // Example: with only ACurve set and returning 0.5 at this frame, a default of (1, 0,
            // 0, 1) yields (1, 0, 0, 0.5).
            var r = RCurve != null ? RCurve.Evaluate(frame) : defaultValue.R;
            var g = GCurve != null ? GCurve.Evaluate(frame) : defaultValue.G;
            var b = BCurve != null ? BCurve.Evaluate(frame) : defaultValue.B;
            var a = ACurve != null ? ACurve.Evaluate(frame) : defaultValue.A;
            return new RgbaColor(r, g, b, a);
        }

        /// <summary>
        /// 同値性のチェック
        /// </summary>
        public override bool Equals(object other)
        {
            if (other == null) { return false; }

            // Since && binds tighter than ||, this means same reference, or same runtime type and
            // equal curves; a subclass instance with identical curves is not equal.
            return other == this || other.GetType() == GetType() && Equals(other as RgbaColorAnimation);
        }

        /// <summary>
        /// ハッシュコードを取得
        /// </summary>
        public override int GetHashCode()
        {
            // Starting from the type hash keeps hashing in step with the type check in Equals; two
            // channels whose curves hash alike cancel each other out under XOR.
            var hash = GetType().GetHashCode();
            hash ^= HashCalculationUtility.TryGetHashCode(RCurve);
            hash ^= HashCalculationUtility.TryGetHashCode(GCurve);
            hash ^= HashCalculationUtility.TryGetHashCode(BCurve);
            hash ^= HashCalculationUtility.TryGetHashCode(ACurve);

            return hash;
        }

        protected bool Equals(RgbaColorAnimation other)
        {
            Ensure.Argument.NotNull(other);
            // The two-argument calls go to the static object.Equals, which treats two null curves
            // as equal and otherwise calls the curve's own Equals.
            return Equals(RCurve, other.RCurve)
                 && Equals(GCurve, other.GCurve)
                 && Equals(BCurve, other.BCurve)
                 && Equals(ACurve, other.ACurve);
        }
    }
}
