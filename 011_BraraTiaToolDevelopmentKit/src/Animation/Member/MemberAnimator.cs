/*
 * Holds an ordered, observable list of member animations and evaluates each against one target per
 * frame. Set copies another animator's list into this one through ListUtility.CloneCopy. Clone and
 * the copying constructor both go through Set. Equality and hashing both rest on the Animations
 * list, so two animators compare equal only when their runtime types match exactly and their lists
 * compare equal.
 */
using System.Collections.Generic;

using BraraTia.ToolDevelopmentKit.ComponentModel;
using BraraTia.ToolDevelopmentKit.Collections;

using BraraTia.ToolDevelopmentKit.Animation.Member;

namespace BraraTia.ToolDevelopmentKit.Animation.Member
{
    public class MemberAnimator : ObservableObject, IMemberAnimator
    {
        /// <summary>
        /// The field is readonly and created with the object, so the list instance never changes.
        /// Set fills this list rather than replacing it, so handlers on its change events stay
        /// attached.
        /// </summary>
        private readonly IList<IMemberAnimation> _animations
                = new ObservableInstanceList<IMemberAnimation>();

        public MemberAnimator()
        {
        }

        public MemberAnimator(IMemberAnimator animator)
        {
            Set(animator);
        }

        public IList<IMemberAnimation> Animations
        {
            get
            {
                return _animations;
            }
        }

        public virtual object Clone()
        {
            return new MemberAnimator(this);
        }

        public virtual void Set(object source)
        {
            Set(source as IMemberAnimator);
        }

        public virtual void Set(IMemberAnimator animator)
        {
            Ensure.Argument.NotNull(animator);
            ListUtility.CloneCopy(animator.Animations, Animations);
        }

        public virtual void Evaluate(IMemberAnimationTarget target, IAnimationFrame animationFrame)
        {
            Ensure.Argument.NotNull(target);
            Ensure.Argument.NotNull(animationFrame);

            foreach (IMemberAnimation animation in Animations)
            {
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
                // The exact GetType comparison means a subclass instance never equals a base
                // instance, even when both hold the same list.
                return false;
            }

            return Equals(other as MemberAnimator);
        }

        public override int GetHashCode()
        {
            return Animations.GetHashCode();
        }

        protected bool Equals(MemberAnimator other)
        {
            Ensure.Argument.NotNull(other);
            return Animations.Equals(other.Animations);
        }
    }
}
