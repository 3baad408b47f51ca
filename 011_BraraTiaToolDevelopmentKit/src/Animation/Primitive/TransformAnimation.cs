/*
 * Animates a Transform by combining three optional component animations: one for scale, one for
 * rotation and one for translation. Evaluate samples each present component at a frame and takes
 * the matching part of the caller's default for each absent one. Set and the copy constructor fill
 * the components from another transform animation through CloneableUtility.Clone, and every
 * property setter raises PropertyChanged. Equality and hashing compare the runtime type and the
 * three components.
 */
using System;
using BraraTia.ToolDevelopmentKit.ComponentModel;

namespace BraraTia.ToolDevelopmentKit.Animation.Primitive
{
    public class TransformAnimation : ObservableObject, ITransformAnimation
    {
        /// <summary>
        /// Each component stays null until assigned; null means that part of the transform is not
        /// animated, and Evaluate keeps the default's value for it.
        /// </summary>
        private IVector3Animation scale = null;
        private IRotateAnimation rotate = null;
        private IVector3Animation translate = null;

        public TransformAnimation()
        {
        }

        public TransformAnimation(ITransformAnimation animation)
        {
            // Copy construction reuses Set, so the source must be an ITransformAnimation or the
            // check in Set fails.
            Set(animation);
        }

        public virtual Type PrimitiveType
        {
            get
            {
                return typeof(Transform);
            }
        }

        public IVector3Animation Scale
        {
            get
            {
                return scale;
            }

            set
            {
                scale = value;
                OnPropertyChanged("Scale");
            }
        }

        public IRotateAnimation Rotate
        {
            get
            {
                return rotate;
            }

            set
            {
                rotate = value;
                OnPropertyChanged("Rotate");
            }
        }

        public IVector3Animation Translate
        {
            get
            {
                return translate;
            }

            set
            {
                translate = value;
                OnPropertyChanged("Translate");
            }
        }

        public object Clone()
        {
            return new TransformAnimation(this);
        }

        public void Set(object source)
        {
            // A source that is not an IPrimitiveAnimation becomes null here and is rejected by the
            // argument check in the overload below.
            Set(source as IPrimitiveAnimation);
        }

        public void Set(IPrimitiveAnimation animation)
        {
            Ensure.Argument.NotNull(animation);
            var transformAnimation = animation as ITransformAnimation;
            Ensure.Operation.ObjectNotNull(transformAnimation);
            // Assigning through the properties rather than the fields raises PropertyChanged for
            // Scale, Rotate and Translate, in that order.
            Scale = CloneableUtility.Clone(transformAnimation.Scale);
            Rotate = CloneableUtility.Clone(transformAnimation.Rotate);
            Translate = CloneableUtility.Clone(transformAnimation.Translate);
        }

        public virtual object Evaluate(float frame, object defaultValue)
        {
            // The default must have exactly the runtime type that PrimitiveType reports before the
            // cast below; a derived class may override PrimitiveType to change what is accepted.
            Ensure.Argument.True(defaultValue.GetType() == PrimitiveType);
            return Evaluate(frame, (Transform)defaultValue);
        }

        /// <summary>
        /// Example: with Scale set and Rotate and Translate null, the result holds Scale evaluated
        /// at the frame plus the default's Rotate and Translate unchanged.
        /// </summary>
        public virtual Transform Evaluate(float frame, Transform defaultValue) => new Transform(
            Scale == null ? defaultValue.Scale : Scale.Evaluate(frame, defaultValue.Scale),
            Rotate == null ? defaultValue.Rotate : Rotate.Evaluate(frame, defaultValue.Rotate),
            Translate == null ? defaultValue.Translate : Translate.Evaluate(frame, defaultValue.Translate));

        public override bool Equals(object other)
        {
            // Because the runtime types match, the cast to TransformAnimation succeeds, so the
            // protected overload never receives null from here.
            return other == this ||
                   other != null &&
                   other.GetType() == GetType() &&
                   Equals(other as TransformAnimation);
        }

        public override int GetHashCode()
        {
            // Mixes the runtime type with the same three components that Equals compares, so
            // instances that compare equal also hash alike when the components' own hashes agree
            // with their Equals.
            int hashCode = GetType().GetHashCode();
            hashCode ^= Scale == null ? 0 : Scale.GetHashCode();
            hashCode ^= Rotate == null ? 0 : Rotate.GetHashCode();
            hashCode ^= Translate == null ? 0 : Translate.GetHashCode();
            return hashCode;
        }

        protected bool Equals(TransformAnimation other)
        {
            Ensure.Argument.NotNull(other);
            // Static object.Equals treats two null components as equal and a null against a
            // non-null as different.
            return
                Equals(Scale, other.Scale) &&
                Equals(Rotate, other.Rotate) &&
                Equals(Translate, other.Translate);
        }
    }
}
