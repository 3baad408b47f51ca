/*
 * Tracks an interpolation pass per member. A member's first write overwrites it and records the
 * current Weight, and each later write accumulates onto that sum so the interpolator can normalize
 * afterward. On a member's first write, a parent context is asked as well. If the parent answers
 * Discard, the member is marked with WeightDiscard and every later write in the same pass is
 * discarded.
 */
namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{

public class AnimationInterpolationContext : AnimationBlendContext, IAnimationBlendContext
{

    //  構築

    /// <summary>構築</summary>
    /// <param name="maxMemberCount">ブレンド対象の最大メンバー数</param>
    public AnimationInterpolationContext(int maxMemberCount)
        : base(maxMemberCount)
    {
        // NOP
    }

    /// <summary>
    /// The new context is sized from the source's ParameterCount, and its slots, weight and parent
    /// are then copied over.
    /// </summary>
    public AnimationInterpolationContext(AnimationInterpolationContext soruce)
        : this(soruce.ParameterCount)
    {
        // 設定
        Set(soruce);
    }

    //  メソッド

    public override object Clone()
    {
        return new AnimationInterpolationContext(this);
    }

    /// <summary>パラメータの評価方法を参照してパラメータの参照情報を更新する</summary>
    /// <param name="parameterIndex">更新対象のパラメータの識別子</param>
    /// <returns>パラメータの参照情報の更新方法の種類</returns>
    public override AnimationEvaluatorAction MarkEvaluation(int parameterIndex)
    {
        // 最初の書き込みでは値を上書き
        if (HasParameterNeverWritten(parameterIndex))
        {
            // 親のパラメータ参照情報を参照して値の上書きか破棄かを確認
            if (Parent != null)
            {
                // This call also updates the parent's own record for the member. It happens only
                // on this context's first write to the member.
                AnimationEvaluatorAction parentState = Parent.MarkEvaluation(parameterIndex);

                if (parentState == AnimationEvaluatorAction.Discard)
                {
                    // 値を破棄

                    MarkParameterAsWriteProhibited(parameterIndex);

                    return AnimationEvaluatorAction.Discard;
                }
                else
                {
                    // Any parent answer other than Discard must be Overwrite. An Accumulate answer
                    // from the parent fails this check.
                    Ensure.Operation.True(parentState == AnimationEvaluatorAction.Overwrite);

                    SetParameterWeight(parameterIndex, Weight);

                    return AnimationEvaluatorAction.Overwrite;
                }
            }

            // Without a parent, the first write always overwrites.
            SetParameterWeight(parameterIndex, Weight);

            return AnimationEvaluatorAction.Overwrite;
        }

        // 破棄するようにマークされた値を破棄

        if (IsParameterMarkedAsWriteProhibited(parameterIndex))
        {
            return AnimationEvaluatorAction.Discard;
        }

        // 参照情報を更新して加算モードを指示

        AccumulateParameterWeight(parameterIndex, Weight);

        // For example, weights of 0.3 and then 0.5 give Overwrite with a slot of 0.3, then
        // Accumulate with a slot of 0.8.
        return AnimationEvaluatorAction.Accumulate;
    }

}

}
