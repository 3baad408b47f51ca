/*
 * Evaluates one animation onto an animation target. It either samples each member's primitive
 * animation at the frame controller's current frame or, when no animation data is set, copies
 * every member's value from the original target. Bind must run first: it stores the group and,
 * when data is present, maps each member animation to a member index by path; Release clears both
 * so Bind can run again. Evaluate picks a value getter and hands it to Blend. Blend walks the
 * members, asks an optional blend context whether to overwrite, accumulate or discard, and merges
 * each value into the target through the group's blend operation.
 */
using BraraTia.ToolDevelopmentKit.Animation.Primitive;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>
    /// Represents an animation evaluator.
    /// </summary>
    /// <remarks>
    /// <para>
    /// You must release the bound target before destroying the evaluator with
    /// calling <see cref="Release()"/>.
    /// </para>
    /// </remarks>
    public class AnimationEvaluator : IAnimationEvaluator
    {
        /// <summary>
        /// Marks a member animation whose path matched no member; it equals the value
        /// Array.FindIndex returns when nothing matches.
        /// </summary>
        const int InvalidIndex = -1;

        IAnimationGroup mAnimationGroup;

        /// <summary>
        /// Maps each entry of the data's member animation set, by position, to a member index in
        /// the bound group, or to InvalidIndex.
        /// </summary>
        int[] mBindIndexTable;

        IAnimationData mAnimationData;
        
        /// <summary>
        /// Owned by this evaluator and never replaced; Set copies another controller's state into
        /// it instead.
        /// </summary>
        readonly IAnimationFrameController mAnimationFrameController =
            new AnimationFrameController();

        /// <summary>
        /// Initializes a new instance of the <see cref="AnimationEvaluator" />
        /// class.
        /// </summary>
        public AnimationEvaluator()
        {
            // Do nothing.
        }

        /// <summary>
        /// Initializes a new instance of the AnimationEvaluator class.
        /// </summary>
        /// <param name="source">The initial value.</param>
        public AnimationEvaluator(IAnimationEvaluator source) : this()
        {
            // Copies the group, bind table, frame controller state and data from the source.
            Set(source);
        }

        /// <inheritdoc/>.
        public IAnimationGroup AnimationGroup
        {
            get { return mAnimationGroup; }
            set { mAnimationGroup = value; }
        }

        /// <inheritdoc/>.
        public bool HasSideEffect
        {
            get { return false; }
        }

        public int[] BindIndexTable
        {
            get { return mBindIndexTable; }
            set { mBindIndexTable = value; }
        }

        public IAnimationFrameController AnimationFrameController
        {
            get { return mAnimationFrameController; }
        }

        /// <summary>
        /// Gets or sets the animation data.
        /// </summary>
        public IAnimationData AnimationData
        {
            get { return mAnimationData; }
            set { mAnimationData = value; }
        }

        /// <inheritdoc/>.
        public void UpdateCache()
        {
            // Do nothing.
        }

        /// <inheritdoc/>.
        public void UpdateFrame()
        {
            // Evaluation samples primitive animations at this controller's Time.Frame.
            AnimationFrameController.UpdateFrame();
        }

        /// <inheritdoc/>.
        public void Evaluate(IAnimationTarget target, IAnimationTarget original)
        {
            // With no context, every member is overwritten at weight 1 with no conversion.
            Evaluate(target, original, null);
        }

        /// <inheritdoc/>.
        public virtual void Evaluate(IAnimationTarget target,
                                     IAnimationTarget originalTarget,
                                     IAnimationBlendContext context)
        {
            GetEvaluationResult getter;

            // With data, values come from the primitive animations; without data, each member
            // takes the original target's value.
            if (AnimationData != null)
            {
                getter = new GetEvaluationResult(this.GetPrimitiveAnimationResult);
            }
            else
            {
                getter = new GetEvaluationResult(this.GetValueFromTargetObjectByBoundTable);
            }

            Blend(target, originalTarget, context, getter);
        }

        /// <inheritdoc/>.
        public bool HasAnimation(int memberIndex)
        {
            // A member counts as animated only after Bind has built a table and data is present.
            if (BindIndexTable == null)
            {
                return false;
            }
            else if (AnimationData == null)
            {
                return false;
            }

            // Contains scans the whole table, so the check is linear in the number of member
            // animations.
            return BindIndexTable.Contains(memberIndex);
        }

        /// <summary>
        /// Represents the getter of animation.
        /// </summary>
        /// <param name="target">The target animation target.</param>
        /// <param name="original">The original target animation target.</param>
        /// <param name="memberIndex">
        /// The animatable member index of animation target.
        /// </param>
        /// <param name="animIndex">
        /// The animation index of primitive animation set.
        /// </param>
        /// <returns>The evaluate result of animation.</returns>
        delegate object GetEvaluationResult(IAnimationTarget target,
                                            IAnimationTarget original,
                                            int memberIndex, int animIndex);

        /// <inheritdoc/>.
        public virtual bool Bind(IAnimationGroup animationGroup)
        {
            bool result;

            Ensure.Argument.NotNull(animationGroup);
            if (AnimationData != null)
            {
                // The data must name the group it is bound to.
                Ensure.Argument.True(this.AnimationData.TargetAnimationGroupName
                                     == animationGroup.Name);
            }
            
            // Bind refuses when a group or a table is already held; call Release before binding
            // again.
            Ensure.Operation.ObjectNull(AnimationGroup);
            Ensure.Operation.ObjectNull(BindIndexTable);

            if (AnimationData != null)
            {
                result = SetupBindIndexTable(animationGroup,
                                             AnimationData.MemberAnimationDataSet);
            }
            else
            {
                result = true;
            }

            // The group is stored even when some paths did not resolve, so evaluation still runs
            // and skips the unresolved entries.
            AnimationGroup = animationGroup;

            return result;
        }

        /// <summary>
        /// Builds a fresh table with one slot per member animation, in the data's order; for
        /// example, paths "a" and "x" with only "a" in the group at index 0 give [0, -1] and return
        /// false.
        /// </summary>
        bool SetupBindIndexTable(IAnimationGroup animationGroup,
                                 IList<IMemberAnimationData> list)
        {
            int count = list.Count;

            BindIndexTable = new int[count];

            // Starts true and turns false at the first path that matches no member, so the result
            // reports whether every path resolved.
            bool hasIllegalPath = true;

            for (int i = 0; i < count; ++i)
            {
                IMemberAnimationData l = list[i];

                int memberIndex = IndexOfAnimatableMemberByPath
                                  (animationGroup.MemberAccessInfoSet, l.Path);
                BindIndexTable[i] = memberIndex;

                if (InvalidIndex == memberIndex)
                {
                    hasIllegalPath = false;
                }
            }

            return hasIllegalPath;
        }

        /// <summary>
        /// Finds the first configuration animatable member accessor by the
        /// path.
        /// </summary>
        /// <param name="members">The animatable members.</param>
        /// <param name="path">The path of the member.</param>
        /// <returns>
        /// The index of the first configuration animatable member if it is
        /// found; -1 otherwise.
        /// </returns>
        protected static int IndexOfAnimatableMemberByPath(
            AnimationMemberAccessInfo[] members, string path)
        {
            // Null entries never match.
            Predicate<AnimationMemberAccessInfo> predicate =
                delegate(AnimationMemberAccessInfo member)
                {
                    if (member != null)
                    {
                        // Slashes are trimmed from both ends only, so "/body/arm/" matches
                        // "body/arm" while inner slashes must still agree.
                        string trimedMemberPath = member.Path.Trim("/".ToCharArray());
                        return trimedMemberPath == path;
                    }

                    return false;
                };
            
            // The predicate captures the path variable, so it compares against this trimmed value
            // when FindIndex runs.
            path = path.Trim("/".ToCharArray());
            
            // Returns the first matching index, or -1 when no entry matches.
            return Array.FindIndex(members, predicate);
        }
        
        /// <inheritdoc/>.
        public void Release()
        {
            // Clearing both lets Bind pass its null checks again; Blend fails on a released
            // evaluator until it is bound again.
            this.AnimationGroup = null;
            BindIndexTable = null;
        }

        /// <inheritdoc/>.
        public virtual object Clone()
        {
            return new AnimationEvaluator(this);
        }

        /// <inheritdoc/>.
        public virtual void Set(object source)
        {
            // A source that is not an IAnimationEvaluator becomes null and fails the argument
            // check in the typed overload.
            Set(source as IAnimationEvaluator);
        }

        /// <summary>
        /// Determines whether the specified AnimationEvaluator is equal to the
        /// current <see cref="AnimationEvaluator"/>.
        /// </summary>
        /// <param name="other">
        /// The AnimationEvaluator to compare with the current
        /// <see cref="AnimationEvaluator"/>.
        /// </param>
        /// <returns>
        /// True if the specified AnimationEvaluator is equal to the current
        /// <see cref="AnimationEvaluator"/>; false otherwise.
        /// </returns>
        public override bool Equals(object other)
        {
            return CheckClassEqualityUtil<IAnimationEvaluator>.
                   Equals(this, other, Equals);
        }

        /// <summary>
        /// Serves as a hash function for this type.
        /// </summary>
        /// <returns>The hash code for the current instance.</returns>
        public override int GetHashCode()
        {
            int hash = 0;
            // HasSideEffect is always false, so it adds the same value to every instance's hash.
            hash ^= HasSideEffect.GetHashCode();
            hash ^= ArrayUtility.GetHashCode<int>(BindIndexTable);
            hash ^= AnimationFrameController.TryGetHashCode();
            hash ^= AnimationGroup.TryGetHashCode();
            hash ^= AnimationData.TryGetHashCode();
            return hash;
        }

        /// <summary>
        /// Sets to the values copy from the specified target.
        /// </summary>
        /// <param name="source">The target.</param>
        protected void Set(IAnimationEvaluator source)
        {
            Ensure.Argument.NotNull(source);
            // AnimationData is assigned by reference, so both evaluators share the same data; the
            // group, table and controller state go through clone and copy helpers.
            this.AnimationGroup = source.AnimationGroup
                                  .Clone<IAnimationGroup>();
            BindIndexTable = source.BindIndexTable.CreateAndCopyIfExist<int>();
            source.AnimationFrameController.TrySet(AnimationFrameController);
            this.AnimationData = source.AnimationData;
        }

        /// <summary>
        /// Determines whether the specified AnimationEvaluator is equal to the
        /// current <see cref="AnimationEvaluator"/>.
        /// </summary>
        /// <param name="other">
        /// The AnimationEvaluator to compare with the current
        /// <see cref="AnimationEvaluator"/>.
        /// </param>
        /// <returns>
        /// True if the specified AnimationEvaluator is equal to the current
        /// <see cref="AnimationEvaluator"/>; False if the argument is
        /// null.
        /// </returns>
        protected bool Equals(IAnimationEvaluator other)
        {
            Ensure.Argument.NotNull(other);
            // Equal only when the side-effect flags, bind tables, frame controllers, groups and
            // data all match.
            return this.HasSideEffect.Equals(other.HasSideEffect) &&
                   ArrayUtility.Equals<int>(this.BindIndexTable, other.BindIndexTable) &&
                   CheckClassEqualityUtil<IAnimationFrameController>.Equals
                   (this.AnimationFrameController, other.AnimationFrameController, Equals) &&
                   CheckClassEqualityUtil<IAnimationGroup>.Equals
                   (this.AnimationGroup, other.AnimationGroup, Equals) &&
                   CheckClassEqualityUtil<IAnimationData>.Equals
                   (this.AnimationData, other.AnimationData, Equals);
        }

        /// <summary>
        /// Serves as the comparer callback passed to CheckClassEqualityUtil, comparing this
        /// evaluator's group with the other's through object Equals.
        /// </summary>
        bool Equals(IAnimationGroup other)
        {
            return this.AnimationGroup.Equals((object)other);
        }

        bool Equals(IAnimationData other)
        {
            return this.AnimationData.Equals((object)other);
        }

        bool Equals(IAnimationFrameController other)
        {
            return this.AnimationFrameController.Equals((object)other);
        }

        #region (internal)
        /// <summary>
        /// Ignores animIndex and reads the original target's current value for the member, so
        /// original must be non-null on this path.
        /// </summary>
        object GetValueFromTargetObjectByBoundTable(IAnimationTarget target,
                                                    IAnimationTarget original,
                                                    int memberIndex,
                                                    int animIndex)
        {
            Ensure.Argument.NotNull(target);
            Ensure.Argument.NotNull(original);
            object value = original.GetValue(AnimationGroup, memberIndex);
            return value;
        }

        object GetPrimitiveAnimationResult(IAnimationTarget target,
                                           IAnimationTarget original,
                                           int memberIndex,
                                           int animIndex)
        {
            Ensure.Operation.ObjectNotNull(AnimationData);
            // Looks the animation up by position in the data set, the same position the bind table
            // uses.
            IPrimitiveAnimation anim = AnimationData.MemberAnimationDataSet[animIndex].Animation;
            object value;
            // The base value handed to the animation comes from the original target when one is
            // given, and otherwise from the target itself.
            if (original != null)
            {
                value = original.GetValue(AnimationGroup, memberIndex);
            }
            else
            {
                value = target.GetValue(AnimationGroup, memberIndex);
            }
            // The primitive animation is sampled at the controller's current frame.
            object evaluatedValue = anim.Evaluate
                                    (AnimationFrameController.Time.Frame, value);

            return evaluatedValue;
        }

        void Blend(IAnimationTarget target, IAnimationTarget original,
                   IAnimationBlendContext context,
                   GetEvaluationResult getter)
        {
            Ensure.Argument.NotNull(target);
            Ensure.Argument.NotNull(getter);

            // Bind must have run, and a Release makes this check fail until Bind is called again.
            Ensure.Operation.ObjectNotNull(AnimationGroup);

            float weight;

            // Without a context, the weight is 1 and conversion is off.
            if (context != null)
            {
                weight = context.Weight;
            }
            else
            {
                weight = 1.0f;
            }

            bool needToConvert = context?.NeedToConvert ?? false;

            int count;

            // With data, the loop walks the member animations; without data, it walks every member
            // of the group.
            if (AnimationData != null)
            {
                count = AnimationData.MemberAnimationDataSet.Count;
            }
            else
            {
                count = AnimationGroup.MemberAccessInfoSet.Length;
            }

            for (int i = 0; i < count; ++i)
            {
                int memberIndex;

                if (AnimationData != null)
                {
                    // Requires a table from Bind; i indexes the animation and memberIndex the
                    // group member.
                    memberIndex = BindIndexTable[i];
                }
                else
                {
                    memberIndex = i;
                }

                // Paths that Bind could not resolve are skipped.
                if (memberIndex == InvalidIndex)
                {
                    continue;
                }

                AnimationEvaluatorAction action = AnimationEvaluatorAction.Overwrite;

                if (context != null)
                {
                    // The context may return Accumulate or Discard; for example, in an add context
                    // the second evaluator to touch member 4 gets Accumulate.
                    action = context.MarkEvaluation(memberIndex);

                    if (action == AnimationEvaluatorAction.Discard)
                    {
                        continue;
                    }
                }

                // value is the incoming value; result starts as the target's current value and is
                // blended in place.
                object value = getter(target, original, memberIndex, i);
                object result = target.GetValue(AnimationGroup, memberIndex);

                bool overwrite = action == AnimationEvaluatorAction.Overwrite;

                IBlendOperation operation = AnimationGroup.GetBlendOperation(memberIndex);

                // Conversion happens only when the context asks for it and this member's operation
                // supports it, and the incoming value is converted before being blended onto the
                // result.
                if (needToConvert && operation.WithConversion)
                {
                    operation.Convert(ref value);
                    operation.BlendOnConverted(ref result, value, weight, 0, overwrite);
                }
                else
                {
                    operation.Blend(ref result, value, weight, 0, overwrite);
                }

                // Only value-type results are written back; for reference types, this loop does
                // not call SetValue on the target.
                if (value.GetType().IsValueType)
                {
                    target.SetValue(AnimationGroup, memberIndex, result);
                }
            }
        }
        #endregion
    }
}
