using BraraTia.ToolDevelopmentKit.Animation.Primitive;

namespace BraraTia.ToolDevelopmentKit.Animation.Member
{
    /// <summary>
    /// Represents property animation.
    /// </summary>
    public class PropertyAnimation : MemberAnimation, IPropertyAnimation
    {
        private IAnimatableProperty _property;
        private IPrimitiveAnimation _valueAnimation;

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyAnimation" /> class.
        /// </summary>
        public PropertyAnimation(IAnimatableProperty property)
        {
            // The property is required; the setter throws on null, so a property animation always
            // has a member.
            Property = property;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyAnimation" /> class from specified property animation.
        /// </summary>
        public PropertyAnimation(IPropertyAnimation animation)
        {
            // Both the property and a clone of the value animation are taken from the source.
            Set(animation);
        }

        /// <summary>
        /// Gets the animatable member.
        /// </summary>
        public override IAnimatableMember Member
        {
            get
            {
                return Property;
            }
        }

        /// <summary>
        /// Gets or sets the animatable property.
        /// </summary>
        public IAnimatableProperty Property
        {
            get
            {
                return _property;
            }
            private set
            {
                Ensure.Argument.NotNull(value);

                _property = value;

                OnPropertyChanged("Property");
                OnPropertyChanged("Member");
            }
        }

        /// <summary>
        /// Gets or sets the primitive animation.
        /// </summary>
        public IPrimitiveAnimation ValueAnimation
        {
            get
            {
                return _valueAnimation;
            }
            set
            {
                // Null is allowed and means the property is rewritten with its current value
                // unchanged.
                _valueAnimation = value;

                OnPropertyChanged("ValueAnimation");
            }
        }

        /// <summary>
        /// Creates a new <see cref="PropertyAnimation" /> object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new <see cref="PropertyAnimation" /> object that is a copy of this instance.</returns>
        public override object Clone()
        {
            return new PropertyAnimation(this);
        }

        /// <summary>
        /// Sets this <see cref="PropertyAnimation" /> object from specified property animation.
        /// </summary>
        public override void Set(object source)
        {
            Set(source as IMemberAnimation);
        }

        /// <summary>
        /// Sets this <see cref="PropertyAnimation" /> object from specified property animation.
        /// </summary>
        public override void Set(IMemberAnimation animation)
        {
            Ensure.Argument.NotNull(animation);

            var propertyAnimation = animation as IPropertyAnimation;

            Ensure.Operation.ObjectNotNull(propertyAnimation);

            Property = propertyAnimation.Property;
            // The value animation is cloned, so the copy can be edited independently; the property
            // itself is shared.
            ValueAnimation = CloneableUtility.Clone(propertyAnimation.ValueAnimation);
        }

        /// <summary>
        /// Determines whether the specified object is equal to this instance.
        /// </summary>
        /// <param name="other">The other object.</param>
        /// <returns>The result of comparison.</returns>
        public override bool Equals(object other)
        {
            if (null != other && other.GetType() == GetType())
            {
                return Equals(other as PropertyAnimation);
            }

            return ReferenceEquals(other, this);
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A hash code for the current property animation.</returns>
        public override int GetHashCode()
        {
            // A null value animation contributes 0, so hashing does not throw when no animation is
            // set.
            return Property.GetHashCode() ^
                   (null != ValueAnimation ? ValueAnimation.GetHashCode() : 0);
        }

        /// <summary>
        /// Evaluates the animated value of this instance.
        /// </summary>
        /// <param name="target">The target object.</param>
        /// <param name="animationFrame">The animation frame.</param>
        protected override void Evaluate(object target, IAnimationFrame animationFrame)
        {
            // The current value is the base the animation works from; with no animation it is
            // written back as is.
            var value = Property.GetValue(target);

            if (null != ValueAnimation)
            {
                // Only the frame number is passed, unlike the method animation, which hands its
                // trigger frame through.
                value = ValueAnimation.Evaluate(animationFrame.Frame, value);
            }

            Property.SetValue(target, value);
        }

        /// <summary>
        /// Determines whether the specified <see cref="PropertyAnimation" /> is equal to this instance.
        /// </summary>
        /// <param name="other">The other object.</param>
        /// <returns>The result of comparison.</returns>
        protected bool Equals(PropertyAnimation other)
        {
            Ensure.Argument.NotNull(other);

            // The static Equals handles a null value animation on either side.
            return Property.Equals(other.Property) &&
                   Equals(ValueAnimation, other.ValueAnimation);
        }
    }
}
