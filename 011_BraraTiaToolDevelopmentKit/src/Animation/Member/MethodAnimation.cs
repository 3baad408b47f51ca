using BraraTia.ToolDevelopmentKit.Animation.Curve;
using BraraTia.ToolDevelopmentKit.Animation.Primitive;
using System.Collections.Generic;
using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.ToolDevelopmentKit.Animation.Member
{
    /// <summary>
    /// Represents method animation.
    /// </summary>
    public class MethodAnimation : MemberAnimation, IMethodAnimation
    {
        private readonly ITriggerCurve _invokeTrigger;
        private IAnimatableMethod _method;
        private IList<IPrimitiveAnimation> _argumentAnimations;

        /// <summary>
        /// Initializes a new instance of the <see cref="MethodAnimation" /> class.
        /// </summary>
        public MethodAnimation(IAnimatableMethod method)
        {
            // Method must be assigned first, because the argument count below is read from its
            // parameters; the setter rejects null.
            Method = method;

            // The trigger is created once and never replaced, so later copies go through its Set
            // rather than swapping the instance.
            _invokeTrigger = new TriggerCurve();

            var argumentCount = Method.Parameters.Count;

            // One slot per parameter; a slot left null means that argument keeps the method's
            // default value at evaluation time.
            ArgumentAnimations = new ObservableFixedSizeList<IPrimitiveAnimation>(argumentCount);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MethodAnimation" /> class from specified method animation.
        /// </summary>
        public MethodAnimation(IMethodAnimation animation)
        {
            // The trigger must exist before Set runs, because Set copies into it rather than
            // assigning it.
            _invokeTrigger = new TriggerCurve();

            Set(animation);
        }

        /// <summary>
        /// Gets the animatable member.
        /// </summary>
        public override IAnimatableMember Member
        {
            get
            {
                return Method;
            }
        }

        /// <summary>
        /// Gets or sets the animatable method.
        /// </summary>
        public virtual IAnimatableMethod Method
        {
            get
            {
                return _method;
            }
            protected set
            {
                Ensure.Argument.NotNull(value);

                _method = value;

                OnPropertyChanged("Method");
                OnPropertyChanged("Member");
            }
        }

        /// <summary>
        /// Gets the invoke trigger.
        /// </summary>
        public virtual ITriggerCurve InvokeTrigger
        {
            get
            {
                return _invokeTrigger;
            }
        }

        /// <summary>
        /// Gets or sets the argument primitive animations.
        /// </summary>
        public virtual IList<IPrimitiveAnimation> ArgumentAnimations
        {
            get
            {
                return _argumentAnimations;
            }
            protected set
            {
                Ensure.Argument.NotNull(value);

                _argumentAnimations = value;

                // The change notification names "ArgumentAnimations", so listeners bound to the
                // property name will hear it.
                OnPropertyChanged("ArgumentAnimations");
            }
        }

        /// <summary>
        /// Creates a new <see cref="MethodAnimation" /> object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new <see cref="MethodAnimation" /> object that is a copy of this instance.</returns>
        public override object Clone()
        {
            return new MethodAnimation(this);
        }

        /// <summary>
        /// Sets this <see cref="MethodAnimation" /> object from specified method animation.
        /// </summary>
        public override void Set(object source)
        {
            Set(source as IMemberAnimation);
        }

        /// <summary>
        /// Sets this <see cref="MethodAnimation" /> object from specified method animation.
        /// </summary>
        public override void Set(IMemberAnimation animation)
        {
            Ensure.Argument.NotNull(animation);

            var methodAnimation = animation as IMethodAnimation;

            Ensure.Operation.ObjectNotNull(methodAnimation);

            // The method itself is shared with the source; only the trigger state and argument
            // animations are copied.
            Method = methodAnimation.Method;

            InvokeTrigger.Set(methodAnimation.InvokeTrigger);

            // The new list is sized from the source's argument animations, not from the method's
            // parameters.
            var argumentAnimationsCount = methodAnimation.ArgumentAnimations.Count;

            var argumentAnimations = new ObservableFixedSizeList<IPrimitiveAnimation>(argumentAnimationsCount);

            // Each argument animation is cloned into the new list, so editing the copy's
            // animations does not touch the source.
            ListUtility.CloneCopy(methodAnimation.ArgumentAnimations, argumentAnimations);

            // The list is swapped in only after it is fully filled, so the change notification is
            // raised once for a complete list.
            ArgumentAnimations = argumentAnimations;
        }

        /// <summary>
        /// Determines whether the specified object is equal to this instance.
        /// </summary>
        /// <param name="other">The other object.</param>
        /// <returns>The result of comparison.</returns>
        public override bool Equals(object other)
        {
            // Only instances of exactly the same runtime type compare by value; a subclass
            // instance is never equal to a base instance.
            if (null != other && other.GetType() == GetType())
            {
                return Equals(other as MethodAnimation);
            }

            return ReferenceEquals(other, this);
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A hash code for the current method animation.</returns>
        public override int GetHashCode()
        {
            // The list is hashed by its own GetHashCode, so two animations with equal contents but
            // separate lists may hash differently.
            return Method.GetHashCode()
                ^ InvokeTrigger.GetHashCode()
                ^ ArgumentAnimations.GetHashCode();
        }

        /// <summary>
        /// Evaluates the animated value of this instance.
        /// </summary>
        /// <param name="animationFrame">The animation frame.</param>
        /// <param name="target">The target object.</param>
        protected override void Evaluate(object target, IAnimationFrame animationFrame)
        {
            var argCount = ArgumentAnimations.Count;
            // A single argument array is reused for every trigger firing within this frame.
            var arguments = new object[argCount];

            InvokeTrigger.Evaluate(
                animationFrame,
                frame =>
                {
                    for (var i = 0; i < argCount; ++i)
                    {
                        // Every slot is reset to its default before animating, so a value from an
                        // earlier firing never leaks into the next one.
                        arguments[i] = Method.DefaultArguments[i];

                        var argumentAnimation = ArgumentAnimations[i];

                        if (null != argumentAnimation)
                        {
                            // The animation receives the default as its base value and returns the
                            // value actually passed.
                            arguments[i] = argumentAnimation.Evaluate(frame, arguments[i]);
                        }
                    }

                    // The method is invoked once per trigger firing, so it may run zero or several
                    // times per frame.
                    Method.Invoke(target, arguments);
                });
        }

        /// <summary>
        /// Determines whether the specified <see cref="MethodAnimation" /> is equal to this instance.
        /// </summary>
        /// <param name="other">The other object.</param>
        /// <returns>The result of comparison.</returns>
        protected bool Equals(MethodAnimation other)
        {
            Ensure.Argument.NotNull(other);

            if (!Method.Equals(other.Method))
            {
                return false;
            }

            if (!InvokeTrigger.Equals(other.InvokeTrigger))
            {
                return false;
            }

            // Argument lists are compared with their own Equals, not element by element.
            return ArgumentAnimations.Equals(other.ArgumentAnimations);
        }
    }
}
