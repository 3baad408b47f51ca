/*
 * Runs a set of member animations only while a bool property on the animated object reads true,
 * and tracks which animation in the set drives that property. The caller chooses the enable
 * property. Whenever that property or the Animations list changes, UpdateEnableAnimation searches
 * the list for a property animation on it and stores the result as EnableAnimation. Evaluate runs
 * that animation first so the flag is current, then runs the rest only if the flag is true.
 */
using System.Collections.Specialized;

using BraraTia.ToolDevelopmentKit.ComponentModel;
using BraraTia.ToolDevelopmentKit.Collections;

using BraraTia.ToolDevelopmentKit.Animation.Member;

namespace BraraTia.ToolDevelopmentKit.Animation.Member
{
    public class EnablableMemberAnimator : MemberAnimator, IEnablableMemberAnimator
    {
        /// <summary>
        /// Null means no gating, so Evaluate runs every animation in the list.
        /// </summary>
        private IAnimatableProperty _enableProperty;
        private IPropertyAnimation _enableAnimation;

        public EnablableMemberAnimator()
        {
            // Subscribing here keeps EnableAnimation in step with additions, removals and
            // replacements in Animations. The cast requires the list to raise collection change
            // notifications.
            var collection = Animations as INotifyCollectionChanged;
            Ensure.Operation.ObjectNotNull(collection);
            collection.CollectionChanged +=
                (sender, e) =>
                {
                    UpdateEnableAnimation();
                };
        }

        public EnablableMemberAnimator(IAnimatableProperty enableProperty)
            : this()
        {
            EnableProperty = enableProperty;
        }

        public EnablableMemberAnimator(IMemberAnimator animator)
            : this()
        {
            Set(animator);
        }

        public IAnimatableProperty EnableProperty
        {
            get
            {
                return _enableProperty;
            }

            set
            {
                // Only bool properties are accepted, because Evaluate casts the value it reads to
                // bool. Null is allowed and turns gating off.
                Ensure.Argument.True(value == null ||
                    value.Information.PropertyType == typeof(bool));

                _enableProperty = value;
                OnPropertyChanged("EnableProperty");

                // Repeats the lookup so EnableAnimation matches the new property at once, without
                // waiting for a list change.
                UpdateEnableAnimation();
            }
        }

        public virtual IPropertyAnimation EnableAnimation
        {
            get
            {
                return _enableAnimation;
            }

            protected set
            {
                _enableAnimation = value;
                OnPropertyChanged("EnableAnimation");
            }
        }

        public override object Clone()
        {
            return new EnablableMemberAnimator(this);
        }

        public override void Set(object source)
        {
            Set(source as IMemberAnimator);
        }

        public override void Set(IMemberAnimator animator)
        {
            Ensure.Argument.NotNull(animator);

            var enableAnimator = animator as IEnablableMemberAnimator;
            // The source must itself be enablable, so a plain MemberAnimator is refused. A
            // non-animator passed to Set(object) arrives here as null.
            Ensure.Operation.ObjectNotNull(enableAnimator);

            // Copying the animations raises list changes that look up the old property. Setting
            // EnableProperty afterwards repeats the lookup against the copied list.
            base.Set(enableAnimator);

            EnableProperty = enableAnimator.EnableProperty;
        }

        public override void Evaluate(IMemberAnimationTarget target, IAnimationFrame animationFrame)
        {
            Ensure.Argument.NotNull(target);
            Ensure.Argument.NotNull(animationFrame);

            // This runs before the flag is read so the flag holds this frame's value rather than
            // an earlier one.
            if (EnableAnimation != null)
            {
                EnableAnimation.Evaluate(target, animationFrame);
            }

            // If the flag is false, no other animation in the list is evaluated for this frame.
            if (EnableProperty != null && !(bool)EnableProperty.GetValue(target.GetAnimateObject(EnableProperty)))
            {
                return;
            }

            foreach (IMemberAnimation animation in Animations)
            {
                // The enable animation already ran above, and skipping it here avoids a second
                // evaluation.
                if (animation == EnableAnimation)
                {
                    continue;
                }

                animation.Evaluate(target, animationFrame);
            }
        }

        public override bool Equals(object other)
        {
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            else if (other == null || other.GetType() != GetType())
            {
                return false;
            }

            return Equals(other as EnablableMemberAnimator);
        }

        public override int GetHashCode()
        {
            int hash = base.GetHashCode();

            if (EnableProperty != null)
            {
                // Mixing in the property keeps equal objects, which also share EnableProperty,
                // hashing alike.
                hash ^= EnableProperty.GetHashCode();
            }

            return hash;
        }

        protected virtual void UpdateEnableAnimation()
        {
            if (_enableProperty == null)
            {
                EnableAnimation = null;
                return;
            }

            IPropertyAnimation enableAnimation = null;
            foreach (IMemberAnimation animation in Animations)
            {
                var propertyAnimation = animation as IPropertyAnimation;
                // Both sides are interface-typed, so this compares property objects by reference.
                // The first match wins, and with no match EnableAnimation becomes null.
                if (propertyAnimation != null && propertyAnimation.Property == EnableProperty)
                {
                    enableAnimation = propertyAnimation;
                    break;
                }
            }

            EnableAnimation = enableAnimation;
        }

        protected bool Equals(EnablableMemberAnimator other)
        {
            Ensure.Argument.NotNull(other);
            return base.Equals((MemberAnimator)other) &&
                   object.Equals(EnableProperty, other.EnableProperty);
        }
    }
}
