/*
 * Default factory that wraps an animatable property or method in a new PropertyAnimation or
 * MethodAnimation. Subclasses can override either method to supply other animation types.
 */
namespace BraraTia.ToolDevelopmentKit.Animation.Member
{
    public class MemberAnimationFactory : IMemberAnimationFactory
    {
        public virtual IPropertyAnimation CreatePropertyAnimation(IAnimatableProperty property)
        {
            return new PropertyAnimation(property);
        }

        public virtual IMethodAnimation CreateMethodAnimation(IAnimatableMethod method)
        {
            return new MethodAnimation(method);
        }
    }
}
