/*
 * An additive blender that pairs an AnimationAddContext with a list of per-child weights, so each
 * child animation is blended at the weight stored at its index. Cloning, Set, equality and hashing
 * all cover both the base blender state and the weight list.
 */
using BraraTia.ToolDevelopmentKit.Animation.Member;
using BraraTia.ToolDevelopmentKit.Animation.Primitive;
using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    public class AnimationAdder : AnimationPlainWeightedBlender, IAnimationAdder
    {
        /// <summary>
        /// Indexed by child animation index; GetWeightForChild reads it directly.
        /// </summary>
        System.Collections.Generic.IList<float> mWeights;

        public AnimationAdder(int maxMemberCount)
            : base(new AnimationAddContext(maxMemberCount))
        {
            // Starts empty, so GetWeightForChild rejects every index until weights are added.
            Weights = new ObservableList<float>();
        }

        /// <summary>
        /// The new context is sized from the source context's parameter count before the state is
        /// copied.
        /// </summary>
        public AnimationAdder(IAnimationAdder source)
            : this(source.Context.ParameterCount)
        {
            Set(source);
        }

        /// <inheritdoc/>.
        public override bool HasSideEffect
        {
            get { return false; }
        }

        /// <inheritdoc/>.
        public System.Collections.Generic.IList<float> Weights
        {
        	get { return mWeights; }
        	set { mWeights = value; }
        }

        /// <inheritdoc/>.
        protected override bool NeedsToConvertForBlend
        {
            get { return true; }
        }

        /// <inheritdoc/>.
        public override object Clone()
        {
            return new AnimationAdder(this);
        }

        /// <inheritdoc/>.
        public override void Set(object source)
        {
            // A source that is not an IAnimationAdder becomes null and fails the argument check in
            // the typed overload.
            Set(source as IAnimationAdder);
        }

        /// <inheritdoc/>.
        public override bool Equals(object other)
        {
            return CheckClassEqualityUtil<IAnimationAdder>.Equals(this, other,
                                                                  Equals);
        }

        /// <inheritdoc/>.
        public override int GetHashCode()
        {
            int hash = 0;
            hash ^= base.GetHashCode();
            // Combines the base hash with the weight list's hash by XOR.
            hash ^= Weights.GetHashCode<float>();
            return hash;
        }

        /// <inheritdoc/>.
        protected bool Equals(IAnimationAdder other)
        {
            Ensure.Argument.NotNull(other);
            // Equal only when the base blender state and every weight match.
            return base.Equals((IAnimationBlender)other) &&
                   Weights.Equals<float>(other.Weights);
        }
        
        /// <inheritdoc/>.
        protected void Set(IAnimationAdder source)
        {
            Ensure.Argument.NotNull(source);
            base.Set(source);
            // The weight list is copied after the base state.
            source.Weights.Copy<float>(Weights);
        }

        protected override float GetWeightForChild(int childAnimationIndex)
        {
            // Valid indexes are 0 through Count - 1; with three weights, index 3 fails the check.
            Ensure.Argument.True(childAnimationIndex.Contains(0, Weights.Count - 1));
            return Weights[childAnimationIndex];
        }
    }
}
