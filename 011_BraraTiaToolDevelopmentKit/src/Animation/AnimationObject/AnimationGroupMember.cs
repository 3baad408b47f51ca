/*
 * Wraps an object together with a delegate that reads a value from it. GetMemberValue runs the
 * delegate on the stored object.
 */
using BraraTia.ToolDevelopmentKit.Animation.Member;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    public class AnimationGroupMember : IMemberAnimationTarget
    {
        public delegate object GetValueMethod(object member);

        private readonly object _member;
        private readonly GetValueMethod _getValueMethod;

        public AnimationGroupMember(object member, GetValueMethod getValueMethod)
        {
            _member = member;
            _getValueMethod = getValueMethod;
        }

        public object GetMemberValue()
        {
            return _getValueMethod(_member);
        }

        /// <summary>
        /// The stored object is returned whatever member is passed in.
        /// </summary>
        public object GetAnimateObject(IAnimatableMember member)
        {
            return _member;
        }
    }
}
