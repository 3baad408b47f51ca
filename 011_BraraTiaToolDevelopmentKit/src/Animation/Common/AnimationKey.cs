/*
 * Abstract base for animation keys that carry only a frame. The frame setter raises a "Frame"
 * change notification, copying goes through Set, and both equality and hashing depend on the frame
 * alone. Subclasses supply Clone.
 */
using BraraTia.ToolDevelopmentKit.Animation.Curve;
namespace BraraTia.ToolDevelopmentKit.Animation.Common
{
    public abstract class AnimationKey : ComponentModel.ObservableObject, IAnimationKey
    {
        float _frame;

        public abstract object Clone();

        public AnimationKey() { }

        public AnimationKey(float frame)
        {
            this.Frame = frame;
        }

        public AnimationKey(IAnimationKey source)
        {
            this.Set(source);
        }

        public float Frame
        {
            get
            {
                return this._frame;
            }
            set
            {
                this._frame = value;
                this.OnPropertyChanged("Frame");
            }
        }

        public virtual void Set(object source)
        {
            // A source that is not an IAnimationKey reaches the typed overload as null, and the
            // argument check there rejects it.
            this.Set(source as IAnimationKey);
        }

        public virtual void Set(IAnimationKey source)
        {
            Ensure.Argument.NotNull(source);
            this.Frame = source.Frame;
        }

        public override bool Equals(object other)
        {
            if (other == null) return false;
            if (other == this) return true;
            // The exact runtime types must match, so keys of two different subclasses are never
            // equal, even with equal frames.
            if (other.GetType() != this.GetType()) return false;

            return this.Equals(other as AnimationKey);
        }

        public override int GetHashCode()
        {
            // Hashing only the frame keeps the hash consistent with Equals, which compares only
            // frames.
            return this.Frame.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("[{0}]", this.Frame);
        }

        protected bool Equals(AnimationKey other)
        {
            Ensure.Argument.NotNull(other);

            return this.Frame == other.Frame;
        }

    } // end of class: AnimationKey
} // end of namespace: BraraTia.ToolDevelopmentKit.Animation.Common
