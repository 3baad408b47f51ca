/*
 * A blend context in which the first evaluation of a parameter wins: it overwrites at weight 1,
 * and every later evaluation of that parameter is discarded. Under a parent, the first write still
 * needs the parent's Overwrite, and a parent's Discard is stored as a write prohibition.
 */
using BraraTia.ToolDevelopmentKit.Animation.Primitive;
using BraraTia.ToolDevelopmentKit.Collections;
using System;
using System.Linq;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    public class AnimationOverrideContext : AnimationBlendContext
    {
        const float InitialWeight = 1.0f;
        
        public AnimationOverrideContext(int maxMemberCount)
            : base(maxMemberCount)
        {
            // Do nothing.
        }

        public AnimationOverrideContext(AnimationOverrideContext soruce)
            : this(soruce.ParameterCount) 
        {
            Set(soruce);
        }

        /// <inheritdoc/>.
        public override object Clone()
        {
            return new AnimationOverrideContext(this);
        }

        /// <inheritdoc/>.
        /// <remarks>
        /// Overwrite the specified parameter until its weight reaches 1.0.
        /// </remarks>
        public override AnimationEvaluatorAction MarkEvaluation(int parameterIndex)
        {
            // For example, with two evaluators on parameter 2, the first gets Overwrite and the
            // second gets Discard.
            if (HasParameterNeverWritten(parameterIndex))
            {
                if (Parent == null)
                {
                    // The recorded weight is the constant 1, not the context's Weight as in the
                    // add context.
                    SetParameterWeight(parameterIndex, InitialWeight);
                    return AnimationEvaluatorAction.Overwrite;
                }
                else
                {
                    AnimationEvaluatorAction parentAction;

                    parentAction = Parent.MarkEvaluation(parameterIndex);

                    if (parentAction == AnimationEvaluatorAction.Discard)
                    {
                        // Stored so that later calls discard without asking the parent again.
                        MarkParameterAsWriteProhibited(parameterIndex);
                    }
                    else
                    {
                        // The parent may only answer Overwrite here, since anything other than
                        // Discard is required to be Overwrite.
                        Ensure.Operation.True(parentAction == AnimationEvaluatorAction.Overwrite);
                        SetParameterWeight(parameterIndex, InitialWeight);
                    }
                    return parentAction;
                }
            }

            // After the first touch, the parameter must be either write-prohibited or already at a
            // weight sum of exactly 1.
            Ensure.Operation.True(IsParameterMarkedAsWriteProhibited(parameterIndex) ||
                                  IsParameterWeightSumEqualOne(parameterIndex));

            return AnimationEvaluatorAction.Discard;
        }

        bool IsParameterWeightSumEqualOne(int parameterIndex)
        {
            // The index must lie in 0 through WeightSums.Length - 1.
            Ensure.Argument.True(parameterIndex.Contains(0, WeightSums.Length - 1));
            // Uses exact float comparison with no tolerance.
            return WeightSums[parameterIndex] == 1.0f;
        }
    }
}
