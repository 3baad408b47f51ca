/*
 * Base class for one animation of one member. The public Evaluate asks the target for the object
 * that owns Member and passes that object to the subclass's protected Evaluate, which applies the
 * frame.
 */
using BraraTia.ToolDevelopmentKit.ComponentModel;

namespace BraraTia.ToolDevelopmentKit.Animation.Member
{
    public abstract class MemberAnimation : ObservableObject, IMemberAnimation
    {
        public abstract IAnimatableMember Member { get; }

        public abstract object Clone();
        public abstract void Set(object source);
        public abstract void Set(IMemberAnimation animation);
        protected abstract void Evaluate(object target, IAnimationFrame animationFrame);

        public virtual void Evaluate(IMemberAnimationTarget target, IAnimationFrame animationFrame)
        {
            Evaluate(target.GetAnimateObject(this.Member), animationFrame);
        }
    }
}
