/*
 * Animates a Vector3 through separate X, Y and Z float curves; any component without a curve comes
 * from the default passed to Evaluate. Curve setters raise PropertyChanged, Set copies by cloning
 * all three curves from an IVector3Animation, and equality compares runtime type plus curves.
 * Clone is virtual here, unlike in Vector2Animation, which lets EulerAngleRotateAnimation override
 * it to return its own type.
 */
using System;
using BraraTia.ToolDevelopmentKit.Animation.Curve;
using BraraTia.ToolDevelopmentKit.ComponentModel;

namespace BraraTia.ToolDevelopmentKit.Animation.Primitive
{
    /// <summary>
    /// Vector3Fアニメーション
    /// </summary>
    public class Vector3Animation : ObservableObject, IRotateAnimation
    {
        IFloatCurve xCurve;
        IFloatCurve yCurve;
        IFloatCurve zCurve;        

        public Vector3Animation()
        {

        }

        public Vector3Animation(IVector3Animation animation)
        {
            // Set is virtual, so a derived override such as the one in EulerAngleRotateAnimation
            // runs during construction.
            Set(animation);
        }

        #region プロパティ・インデクサ

        public virtual Type PrimitiveType
        {
            get { return typeof(Vector3); }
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

        /// <summary>
        /// Zカーブ
        /// </summary>
        public virtual IFloatCurve ZCurve
        {
            get { return zCurve; }
            set
            {
                zCurve = value;
                OnPropertyChanged("ZCurve");
            }
        }

        #endregion        

        public virtual object Clone()
        {
            return new Vector3Animation(this);
        }

        /// <summary>
        /// アニメーションをコピーする
        /// </summary>
        public virtual void Set(object source)
        {
            Set(source as IPrimitiveAnimation);
        }

        /// <summary>
        /// アニメーションをコピーする
        /// </summary>
        public virtual void Set(IPrimitiveAnimation animation)
        {
            Ensure.Argument.NotNull(animation);
            // The source must be an IVector3Animation; a primitive of another kind fails the check
            // below.
            var castAnimation = animation as IVector3Animation;

            Ensure.Operation.ObjectNotNull(castAnimation);

            // Cloning keeps this copy independent of later edits to the source's curves.
            XCurve = CloneableUtility.Clone(castAnimation.XCurve);
            YCurve = CloneableUtility.Clone(castAnimation.YCurve);
            ZCurve = CloneableUtility.Clone(castAnimation.ZCurve);
        }

        public virtual object Evaluate(float frame, object defaultValue)
        {
            // The boxed default must be exactly a Vector3; a null default throws from GetType
            // first.
            Ensure.Argument.True(defaultValue.GetType() == PrimitiveType);

            return Evaluate(frame, (Vector3)defaultValue);
        }

        public virtual Vector3 Evaluate(float frame, Vector3 defaultValue)
        {
            // Example: with only ZCurve set and returning 90 at this frame, a default of (1, 2, 3)
            // gives (1, 2, 90).
            var x = XCurve != null ? XCurve.Evaluate(frame) : defaultValue.X;
            var y = YCurve != null ? YCurve.Evaluate(frame) : defaultValue.Y;
            var z = ZCurve != null ? ZCurve.Evaluate(frame) : defaultValue.Z;

            return new Vector3(x, y, z);
        }

        /// <summary>
        /// 同値性のチェック
        /// </summary>
        public override bool Equals(object other)
        {
            if (other == null) { return false; }

            // Because runtime types must match, an EulerAngleRotateAnimation never equals a
            // Vector3Animation holding the same curves.
            return other == this || other.GetType() == GetType() && Equals(other as Vector3Animation);
        }

        /// <summary>
        /// ハッシュコードを取得
        /// </summary>
        public override int GetHashCode()
        {
            var hash = GetType().GetHashCode();
            // A missing curve adds nothing, and curves with equal hashes cancel in pairs under
            // XOR.
            if (XCurve != null) { hash ^= XCurve.GetHashCode(); }
            if (YCurve != null) { hash ^= YCurve.GetHashCode(); }
            if (ZCurve != null) { hash ^= ZCurve.GetHashCode(); }

            return hash;
        }

        protected bool Equals(Vector3Animation other)
        {
            Ensure.Argument.NotNull(other);
            // The static object.Equals treats two null curves as equal and otherwise defers to the
            // curve's Equals.
            return Equals(XCurve, other.XCurve)
                && Equals(YCurve, other.YCurve)
                && Equals(ZCurve, other.ZCurve);
        }
    }
}
