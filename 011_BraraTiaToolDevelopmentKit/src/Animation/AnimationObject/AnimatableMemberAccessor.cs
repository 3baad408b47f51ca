/*
 * Wraps one owner object so that GetAnimateObject returns that same owner whichever animatable
 * member is asked about. The owner can be replaced at any time through the Owner property.
 */
using BraraTia.ToolDevelopmentKit.Animation.Member;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    public class AnimatableMemberAccessor : IAnimatableMemberAccessor
    {
        private object mOwner;

        public object Owner
        {
            get
            {
                return mOwner;
            }
            set
            {
                mOwner = value;
            }
        }

        public AnimatableMemberAccessor(object owner)
        {
            Owner = owner;
        }

        /// <inheritdoc/>
        public object GetAnimateObject(IAnimatableMember member)
        {
            return Owner;
        }
    }
}
