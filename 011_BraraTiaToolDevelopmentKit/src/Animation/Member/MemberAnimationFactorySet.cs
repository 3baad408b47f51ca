/*
 * Extends the primitive animation and curve factory set with a factory for member animations, so
 * that a single object supplies each factory used to build member animations.
 */
using BraraTia.ToolDevelopmentKit.Animation.Curve;
using BraraTia.ToolDevelopmentKit.Animation.Primitive;

namespace BraraTia.ToolDevelopmentKit.Animation.Member
{
    public class MemberAnimationFactorySet : PrimitiveAnimationFactorySet, IMemberAnimationFactorySet
    {
        private IMemberAnimationFactory _memberAnimationFactory;

        public MemberAnimationFactorySet()
        {
            // With no arguments, the base set keeps its own defaults and the member factory is the
            // plain MemberAnimationFactory.
            MemberAnimationFactory = new MemberAnimationFactory();
        }

        public MemberAnimationFactorySet(
            IMemberAnimationFactory memberAnimationFactory,
            IPrimitiveAnimationFactory primitiveAnimationFactory,
            IAnimationCurveFactory animationCurveFactory)
            : base(primitiveAnimationFactory, animationCurveFactory)
        {
            MemberAnimationFactory = memberAnimationFactory;
        }

        public IMemberAnimationFactory MemberAnimationFactory
        {
            get
            {
                return _memberAnimationFactory;
            }

            set
            {
                // This check refuses a null factory both in the constructors and on any later
                // assignment.
                Ensure.Argument.NotNull(value);
                _memberAnimationFactory = value;
            }
        }
    }
}
