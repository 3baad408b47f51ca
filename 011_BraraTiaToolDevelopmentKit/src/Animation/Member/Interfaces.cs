/*
 * Contracts for animating object members that are found by reflection. An IAnimatableMember names
 * a property or method by Path, an IMemberAnimation ties one member to its animation data, and an
 * IMemberAnimator evaluates a list of these for a target and frame. IMemberAnimationTarget maps
 * each member to the object that holds it. A property animation holds one value animation plus a
 * value filter on the property; a method animation holds an invoke trigger curve and a list of
 * argument animations. Factories create both kinds from member descriptions.
 */
using System;

using System.ComponentModel;
using System.Collections.Generic;
using System.Reflection;

using BraraTia.ToolDevelopmentKit.Animation.Curve;
using BraraTia.ToolDevelopmentKit.Animation.Primitive;

namespace BraraTia.ToolDevelopmentKit.Animation.Member
{
    public interface IAnimatableMember
    {
        string Path { get; }
    }

    /// <summary>
    /// Wraps a reflected MethodInfo together with its parameters, default arguments and argument
    /// filters. Invoke takes the target instance and an argument array.
    /// </summary>
    public interface IAnimatableMethod : IAnimatableMember
    {
        MethodInfo Information { get; }
        IList<ParameterInfo> Parameters { get; }
        IList<object> DefaultArguments { get; }
        IList<IMemberFilter> ArgumentFilters { get; }

        void Invoke(object target, object[] arguments);
    }

    /// <summary>
    /// Wraps a reflected PropertyInfo with a replaceable ValueFilter. GetValue and SetValue take
    /// the object that owns the property.
    /// </summary>
    public interface IAnimatableProperty : IAnimatableMember
    {
        PropertyInfo Information { get; }
        IMemberFilter ValueFilter { get; set; }

        object GetValue(object target);
        void SetValue(object target, object value);
    }

    public interface IClampEnumFilter<TEnum> : IClampValueFilter<TEnum> where TEnum : struct
    {
        void SetEnumClamp();
    }

    /// <summary>
    /// SetClamp takes the maximum before the minimum; keep that order at call sites.
    /// </summary>
    public interface IClampValueFilter<TValue> : IMemberFilter
    {
        TValue MaximumValue { get; set; }
        TValue MinimumValue { get; set; }
        void SetClamp(TValue maximumValue, TValue minimumValue);
    }

    public interface IEnablableMemberAnimator : IMemberAnimator
    {
        IAnimatableProperty EnableProperty { get; set; }
        IPropertyAnimation EnableAnimation { get; }
    }

    /// <summary>
    /// An object that lists its animatable members and owns the animator that drives them; through
    /// inheritance it is also its own IMemberAnimationTarget.
    /// </summary>
    public interface IMemberAnimatable : IMemberAnimationTarget
    {
        IList<IAnimatableMember> AnimatableMembers { get; }
        IMemberAnimator MemberAnimator { get; }
    }

    public interface IMemberAnimation : ICloneable, INotifyPropertyChanged, ISettable
    {
        IAnimatableMember Member { get; }
        void Set(IMemberAnimation animation);
        void Evaluate(IMemberAnimationTarget target, IAnimationFrame animationFrame);
    }

    public interface IMemberAnimationFactory
    {
        IPropertyAnimation CreatePropertyAnimation(IAnimatableProperty property);
        IMethodAnimation CreateMethodAnimation(IAnimatableMethod method);
    }

    public interface IMemberAnimationFactorySet : IPrimitiveAnimationFactorySet
    {
        IMemberAnimationFactory MemberAnimationFactory { get; set; }
    }  

    /// <summary>
    /// Returns the object on which the given member is read or set.
    /// </summary>
    public interface IMemberAnimationTarget
    {
        object GetAnimateObject(IAnimatableMember member);
    }

    /// <summary>
    /// Evaluates a whole list of member animations for one target and frame; Set copies another
    /// animator's state into this one.
    /// </summary>
    public interface IMemberAnimator : ICloneable, INotifyPropertyChanged, ISettable
    {
        IList<IMemberAnimation> Animations { get; }
        void Set(IMemberAnimator animator);
        void Evaluate(IMemberAnimationTarget target, IAnimationFrame animationFrame);
    }

    /// <summary>
    /// Filter takes an object and returns an object. IsSupported reports whether a given type can
    /// use the filter, so check it before attaching the filter to a member.
    /// </summary>
    public interface IMemberFilter : ICloneable, ISettable
    {
        void Set(IMemberFilter filter);
        bool IsSupported(Type type);
        object Filter(object target);
    }

    /// <summary>
    /// A filter that is itself a list of filters; because it is an IMemberFilter, sets can nest.
    /// </summary>
    public interface IMemberFilterSet : IMemberFilter
    {
        IList<IMemberFilter> Filters { get; }
    }

    public interface IMethodAnimation : IMemberAnimation
    {
        IAnimatableMethod Method { get; }
        /// <summary>
        /// InvokeTrigger is a trigger curve, so it reports frames through a callback instead of
        /// returning values.
        /// </summary>
        ITriggerCurve InvokeTrigger { get; }
        IList<IPrimitiveAnimation> ArgumentAnimations { get; }
    }

    public interface IPropertyAnimation : IMemberAnimation
    {
        IAnimatableProperty Property { get; }
        IPrimitiveAnimation ValueAnimation { get; set; }
    }
}
