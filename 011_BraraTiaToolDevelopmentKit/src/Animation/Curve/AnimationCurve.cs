/*
 * Holds state shared by animation curves: a start and end frame, repeat methods for before and
 * after that range, and, in FloatCurve, a default value. Setters raise property-changed
 * notifications. Copying goes through Set(IAnimationCurve), which FloatCurve extends by calling
 * the base first. Equals(object) needs the exact same runtime type before comparing the repeat
 * methods.
 */
namespace BraraTia.ToolDevelopmentKit.Animation.Curve
{
    /// <summary>
    /// Base of the curves: holds the repeat methods and the valid range; Duration is
    /// EndFrame - StartFrame. Derived curves copy, compare and hash their own state after the base.
    /// </summary>
    public abstract class AnimationCurve : ComponentModel.ObservableObject, IAnimationCurve
    {
        private float startFrame;
        private float endFrame;
        private AnimationCurveRepeatMethod preRepeatMethod;
        private AnimationCurveRepeatMethod postRepeatMethod;

        public virtual float StartFrame
        {
            get { return this.startFrame; }
            set { this.startFrame = value; OnPropertyChanged("StartFrame"); }
        }

        public virtual float EndFrame
        {
            get { return this.endFrame; }
            set { this.endFrame = value; OnPropertyChanged("EndFrame"); }
        }

        /// <summary>
        /// Example: StartFrame 10 and EndFrame 40 give 30; nothing here stops EndFrame below
        /// StartFrame, which gives a negative duration.
        /// </summary>
        public virtual float Duration
        {
            get { return EndFrame - StartFrame; }
        }

        public abstract bool IsConstant { get; }

        public AnimationCurveRepeatMethod PreRepeatMethod
        {
            get { return this.preRepeatMethod; }
            set { this.preRepeatMethod = value; OnPropertyChanged("PreRepeatMethod"); }
        }

        public AnimationCurveRepeatMethod PostRepeatMethod
        {
            get { return this.postRepeatMethod; }
            set { this.postRepeatMethod = value; OnPropertyChanged("PostRepeatMethod"); }
        }

        public abstract object Clone();

        public abstract void Set(object source);

        /// <summary>
        /// Only the two repeat methods are copied here; StartFrame and EndFrame keep their current
        /// values.
        /// </summary>
        public virtual void Set(IAnimationCurve curve)
        {
            Ensure.Argument.NotNull(curve);

            PreRepeatMethod = curve.PreRepeatMethod;
            PostRepeatMethod = curve.PostRepeatMethod;
        }

        public abstract void VisitKeys(AnimationVisitKeyDelegate visitor);

        public override bool Equals(object other)
        {
            // The type check runs first, so the cast cannot fail, and curves of different classes
            // are never equal even with matching repeat methods.
            return other != null && other.GetType() == GetType() && Equals((AnimationCurve)other);
        }

        public override int GetHashCode()
        {
            // Shifting PostRepeatMethod keeps swapped pre and post values apart, which a plain XOR
            // would hash the same.
            return PreRepeatMethod.GetHashCode() ^ (PostRepeatMethod.GetHashCode() << 4);
        }

        protected bool Equals(AnimationCurve other)
        {
            return other != null &&
                PreRepeatMethod == other.PreRepeatMethod &&
                PostRepeatMethod == other.PostRepeatMethod;
        }
    }

    /// <summary>
    /// Base of the float curves: adds DefaultValue, which Set copies and Equals compares.
    /// </summary>
    public abstract class FloatCurve : AnimationCurve, IFloatCurve
    {
        private float defaultValue;

        public float DefaultValue
        {
            get { return this.defaultValue; }
            set { this.defaultValue = value; OnPropertyChanged("DefaultValue"); }
        }

        public abstract float Evaluate(float frame);

        public override void Set(IAnimationCurve curve)
        {
            base.Set(curve);

            // A curve that is not an IFloatCurve still has its repeat methods copied; DefaultValue
            // is then left unchanged.
            var floatCurve = curve as IFloatCurve;
            if (floatCurve != null)
            {
                DefaultValue = floatCurve.DefaultValue;
            }
        }

        protected bool Equals(FloatCurve other)
        {
            // The base check returns false on null before DefaultValue is read.
            return base.Equals(other) && DefaultValue == other.DefaultValue;
        }
    }
}
