/*
 * Builds an animation group and its matching animation target from a target object and a group
 * description. For each described member it resolves the member's property path against the target
 * and skips members that resolve to nothing. It then looks the member's blend operation up by name
 * and adds that operation to the group's operation set the first time it appears. Each resolved
 * property adds one entry to four parallel lists: owner object, access info, operation index and
 * binarize flag. Position i in the group's arrays therefore describes the same property as
 * position i in the target's object array.
 */
using System;
using System.Collections.Generic;

using BraraTia.ToolDevelopmentKit.Path;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    public static class AnimationGroupFactory
    {
        /// <summary>
        /// Uses plain AnimationGroup and AnimationTarget constructors as the factories for the
        /// general overload below.
        /// </summary>
        public static void Create(
            object target,
            IAnimationGroupDescription animationGroupDescription,
            out IAnimationGroup animationGroup,
            out IAnimationTarget animationTarget)
        {
            Create(
                target,
                animationGroupDescription,
                () => new AnimationGroup(),
                targetObjects => new AnimationTarget(targetObjects),
                out animationGroup,
                out animationTarget
            );
        }

        /// <summary>
        /// The two factory delegates let a caller supply its own AnimationGroup and AnimationTarget
        /// instances. Both are checked for null before anything is built.
        /// </summary>
        public static void Create(
            object target,
            IAnimationGroupDescription animationGroupDescription,
            Func<AnimationGroup> createAnimationGroupHandler,
            Func<object[], AnimationTarget> createAnimationTargetHandler,
            out IAnimationGroup animationGroup,
            out IAnimationTarget animationTarget)
        {
            Ensure.Argument.NotNull(target);
            Ensure.Argument.NotNull(animationGroupDescription);
            Ensure.Argument.NotNull(animationGroupDescription.MemberInformationSet);
            Ensure.Argument.NotNull(createAnimationGroupHandler);
            Ensure.Argument.NotNull(createAnimationTargetHandler);

            animationGroup = createAnimationGroupHandler();
            animationGroup.Name = animationGroupDescription.Name;
            // The group always receives a fresh, empty operation set, which the loop below fills.
            animationGroup.BlendOperationSet = new BlendOperationSet();

            var targetObjects         = new List<object>();
            var memberAccessInfoSet   = new List<AnimationMemberAccessInfo>();
            var blendOperationIndices = new List<int>();
            var binarizeMaterials     = new List<bool>();

            foreach (var memberInformation in animationGroupDescription.MemberInformationSet)
            {
                var pathResolver = new PropertyPathResolver();
                var pathResolved = pathResolver.Resolve(target, memberInformation.Path)
                         as PropertyPathResolver.Result;

                // A member whose path cannot be resolved, or that resolves to no properties, is
                // skipped completely: it adds no list entries and registers no blend operation.
                if (pathResolved == null || pathResolved.Properties.Count <= 0)
                {
                    continue;
                }

                var operationName = memberInformation.BlendOperationName;
                var blendOperation = DefaultBlendOperations.FindByName(operationName);
                string message = string.Format("AnimationGroupFactory : Fail to find blend-operation name=[{0}]", operationName);
                // An unknown blend-operation name fails this operation check, and the message
                // names the missing operation.
                Ensure.Operation.True(blendOperation != null, message);

                // IndexOf keeps each operation only once. Example: members using Float, Vector3,
                // Float give the operations [Float, Vector3] and the indices 0, 1, 0.
                var operationIndex = animationGroup.BlendOperationSet.Operations
                    .IndexOf(blendOperation);
                if (operationIndex == -1)
                {
                    operationIndex = animationGroup.BlendOperationSet.Operations.Count;
                    animationGroup.BlendOperationSet.Operations.Add(blendOperation);
                }

                // One path can resolve to several properties. Each one gets the same operation
                // index and binarize flag taken from its member.
                foreach (var propertyDetail in pathResolved.Properties)
                {
                    targetObjects.Add(propertyDetail.OwnerObject);
                    var path = propertyDetail.Path;
                    var propertyInformation = propertyDetail.Information;
                    memberAccessInfoSet.Add(
                            new AnimationMemberAccessInfo(path, propertyInformation));

                    blendOperationIndices.Add(operationIndex);
                    binarizeMaterials.Add(memberInformation.IsBinarized);
                }
            }

            animationGroup.MemberAccessInfoSet   = memberAccessInfoSet.ToArray();
            animationGroup.BlendOperationIndexTable = blendOperationIndices.ToArray();
            animationGroup.BinarizeFlagSet       = binarizeMaterials.ToArray();

            // The target is built from the owner objects in the same order as the group's arrays,
            // which keeps the two index-aligned.
            animationTarget = createAnimationTargetHandler(targetObjects.ToArray());
        }
    }
}
