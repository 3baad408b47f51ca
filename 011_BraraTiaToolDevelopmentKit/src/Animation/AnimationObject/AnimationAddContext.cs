/*
 * A blend context for additive layering: the first evaluation of each parameter overwrites it, and
 * every later evaluation accumulates onto it. Under a parent context, the first write is granted
 * only if the parent also grants Overwrite. A parent's Discard is stored as a write prohibition
 * for that parameter.
 */
using BraraTia.ToolDevelopmentKit.Animation.Primitive;
using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    public class AnimationAddContext : AnimationBlendContext
    {
        const float InitialWeight = 1.0f;
        
        public AnimationAddContext(int maxMemberCount)
            : base(maxMemberCount)
        {
            // Do nothing.
        }

        public AnimationAddContext(AnimationAddContext soruce)
            : this(soruce.ParameterCount) 
        {
            Set(soruce);
        }

        /// <inheritdoc/>.
        public override object Clone()
        {
            return new AnimationAddContext(this);
        }

        /// <inheritdoc/>.
        public override AnimationEvaluatorAction MarkEvaluation(int parameterIndex)
        {
            // The first touch of a parameter in this context decides its mode; for example,
            // parameter 3 gets Overwrite on the first call and Accumulate on every later call.
            if (HasParameterNeverWritten(parameterIndex))
            {
                if (Parent == null)
                {
                    // Records this context's own Weight for the parameter.
                    SetParameterWeight(parameterIndex, Weight);
                    return AnimationEvaluatorAction.Overwrite;
                }
                else
                {
                    AnimationEvaluatorAction parentAction;

                    parentAction = Parent.MarkEvaluation(parameterIndex);

                    if (parentAction == AnimationEvaluatorAction.Discard)
                    {
                        // Storing the refusal lets later calls return Discard without asking the
                        // parent again.
                        MarkParameterAsWriteProhibited(parameterIndex);
                    }
                    else
                    {
                        // Any parent answer other than Discard must be Overwrite, so Accumulate on
                        // the first touch fails this check.
                        Ensure.Operation.True(parentAction == AnimationEvaluatorAction.Overwrite);
                        SetParameterWeight(parameterIndex, Weight);
                    }
                    return parentAction;
                }
            }
            else if (IsParameterMarkedAsWriteProhibited(parameterIndex))
            {
                return AnimationEvaluatorAction.Discard;
            }
            return AnimationEvaluatorAction.Accumulate;            
        }
    }
}
