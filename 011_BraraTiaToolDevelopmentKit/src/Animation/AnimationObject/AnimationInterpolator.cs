/*
 * Interpolates between child animations by giving each child the outer weight multiplied by its
 * entry in Weights. Children write into a scratch clone of the target once Bind has run, or
 * straight into the target when there is no scratch target. Each member is then divided by its
 * accumulated weight sum so the result is normalized, backward-converted if the caller did not ask
 * for converted values, and written back to the target. Bind must precede Evaluate, and Release
 * clears the binding. Added children must have no side effect, and child blenders get this
 * interpolator's Context as their parent.
 */
namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{

using System.Collections.Generic;
using System.Collections.Specialized;
using BraraTia.ToolDevelopmentKit.Collections;

public class AnimationInterpolator : AnimationBlender, IAnimationInterpolator
{

    //  フィールド

    private IAnimationTarget _temporaryAnimationTarget;
    /// <summary>
    /// The list is indexed in parallel with AnimationObjects. Evaluate reads one non-negative entry
    /// per child, so it needs at least as many entries as there are children.
    /// </summary>
    private IList<float> _weights;

    //  プロパティ

    public override bool HasSideEffect
    {
        // With no scratch target, Evaluate writes into the caller's target directly.
        get { return TemporaryAnimationTarget == null; }
    }

    public IList<float> Weights
    {
        get { return _weights; }
        set { _weights = value; }
    }

    public IAnimationTarget TemporaryAnimationTarget
    {
        get { return _temporaryAnimationTarget; }
        protected set { _temporaryAnimationTarget = value; }
    }

    //  構築

    public AnimationInterpolator(int maxMemberCount)
        : this(new AnimationInterpolationContext(maxMemberCount))
    {
        // NOP
    }

    /// <summary>
    /// The new interpolator is sized from the source context's ParameterCount, and its state is
    /// then copied in with Set.
    /// </summary>
    public AnimationInterpolator(IAnimationInterpolator source)
        : this(source.Context.ParameterCount)
    {
        // 設定
        Set(source);
    }

    //  メソッド

    protected AnimationInterpolator(IAnimationBlendContext context)
        : base(context)
    {
        // 重みを初期化
        Weights = new ObservableList<float>();

        // 補完するオブジェクトのコレクションの変更をトラック
        ((INotifyCollectionChanged)AnimationObjects).CollectionChanged += OnAnimationObjectsChanged;
    }

    public virtual bool Bind(IAnimationGroup animationGroup, IAnimationTarget animationTarget)
    {
        // 引数を確認
        Ensure.Argument.NotNull(animationGroup);
        Ensure.Argument.NotNull(animationTarget);

        // この補完器が未バインドかを確認
        Ensure.Operation.ObjectNull(AnimationGroup);
        // Binding requires an unbound interpolator, so Release must come before binding again.
        Ensure.Operation.ObjectNull(TemporaryAnimationTarget);

        // バインドを指示
        AnimationGroup = animationGroup;
        // The scratch target is a clone, so intermediate results do not touch the bound target.
        // The `as` cast yields null if Clone returns something else, and the next check catches
        // that.
        TemporaryAnimationTarget = animationTarget.Clone() as IAnimationTarget;

        Ensure.Operation.ObjectNotNull(TemporaryAnimationTarget);

        return true;
    }

    public void Release()
    {
        // バインドを解除
        AnimationGroup = null;
        TemporaryAnimationTarget = null;
    }

    public override void Evaluate(IAnimationTarget target, IAnimationTarget originalTarget, IAnimationBlendContext context)
    {
        // 引数を確認
        Ensure.Argument.NotNull(target);

        // バインド済みかを確認
        Ensure.Operation.ObjectNotNull(AnimationGroup);

        //  処理

        // 内部コンテキストを準備
        float blendWeight = (context != null) ? context.Weight : 1.0f;
        // With no outer context, the blend weight is 1 and needToConvert is false, so converted
        // members are backward-converted at the end.
        bool needToConvert = (context != null) ? context.NeedToConvert : false;
        // Children are always asked for converted values, because the normalization below works on
        // converted values when the blend operation uses conversion.
        bool useNeedToConvert = true;

        // Clearing every slot before the pass makes each member's first child write an overwrite
        // rather than an accumulation.
        Context.ResetParameterState(null);

        // 補完結果の格納先（作業用ターゲットが無ければターゲットに直接書き込む）
        IAnimationTarget interpolatedTarget = (TemporaryAnimationTarget != null) ? TemporaryAnimationTarget : target;

        // 補完対象のオブジェクトを評価
        for (int index = 0; index < AnimationObjects.Count; ++index)
        {
            // A negative interpolation weight fails this check.
            Ensure.Operation.True(Weights[index] >= 0);

            // ブレンド対象オブジェクトの補完重み付けを乗算
            Context.Weight = blendWeight * Weights[index];

            // ブレンド率が存在する場合はオブジェクトを計算
            if (!AnimationBlendUtility.IsBlendWeightNearlyEqualZero(Context.Weight))
            {
                Context.NeedToConvert = useNeedToConvert;

                // The child's writes reach interpolatedTarget, and Context.MarkEvaluation decides
                // whether each one overwrites, accumulates or is discarded.
                AnimationObjects[index].Evaluate(interpolatedTarget, originalTarget, Context);
            }
        }

        // 補完された値を正規化してターゲットに書き戻し
        for (int memberIndex = 0; memberIndex < target.MemberCount; ++memberIndex)
        {
            // This loop indexes WeightSums by target member, so target.MemberCount must not exceed
            // the context's ParameterCount.
            IBlendOperation blendOperation = AnimationGroup.GetBlendOperation(memberIndex);
            object value = interpolatedTarget.GetValue(AnimationGroup, memberIndex);

            // The slots hold sums of blendWeight multiplied by each child's weight, so dividing by
            // blendWeight gives the sum of Weights. For example, with blendWeight 0.5 and weights
            // 0.2 and 0.6, the slot is 0.4, weightSum is 0.8, and inverseWeightSum is 1.25.
            float weightSum = Context.WeightSums[memberIndex] / blendWeight;

            // 重みの合計で割る
            if (!AnimationBlendUtility.IsBlendWeightNearlyEqualOne(weightSum) &&
                !AnimationBlendUtility.IsBlendWeightNearlyEqualZero(weightSum))
            {
                // This step is skipped when the sum is about 1, where no rescaling is needed, or
                // about 0, where the member was not written.
                float inverseWeightSum = 1.0f / weightSum;

                if (blendOperation.WithConversion)
                {
                    // 変換済み値に直接乗算
                    blendOperation.BlendOnConverted(ref value, value, inverseWeightSum, 0, true);
                }
                else
                {
                    // The blend operation rescales the value by inverseWeightSum, using the value
                    // as both destination and source.
                    blendOperation.Blend(ref value, value, inverseWeightSum, 0, true);
                }
            }

            // 変換が不要であれば逆変換
            if (!needToConvert && blendOperation.WithConversion)
            {
                // Values were converted only for the normalization, so they return to their
                // unconverted form for a caller that did not ask for conversion.
                blendOperation.BackwardConvert(ref value);
            }

            // アニメーションターゲットに書き戻し
            if (value.GetType().IsValueType)
            {
                // Value types are copies, so they must be written back through SetValue.
                target.SetValue(AnimationGroup, memberIndex, value);
            }
            else if (interpolatedTarget != target)
            {
                // Reference-type results from the scratch target are blended into the target's
                // existing object with weight 1. When the target itself was written directly, no
                // further step is taken.
                object targetValue = target.GetValue(AnimationGroup, memberIndex);
                blendOperation.Blend(ref targetValue, value, 1.0f, 0, true);
            }
        }
    }

    public override object Clone()
    {
        return new AnimationInterpolator(this);
    }

    public override void Set(object source)
    {
        Set(source as IAnimationInterpolator);
    }

    public override bool Equals(object other)
    {
        return CheckClassEqualityUtil<IAnimationInterpolator>.Equals(this, other, Equals);
    }

    public override int GetHashCode()
    {
        // 処理

        int hashCode = base.GetHashCode();
        // The scratch target and the weights are XORed into the base hash.
        hashCode ^= HashCalculationUtility.TryGetHashCode(TemporaryAnimationTarget);
        hashCode ^= ListUtility.GetHashCode(Weights);

        return hashCode;
    }

    protected bool Equals(IAnimationInterpolator other)
    {
        Ensure.Argument.NotNull(other);

        return
            base.Equals(other) &&
            CheckClassEqualityUtil<IAnimationTarget>.Equals(TemporaryAnimationTarget, other.TemporaryAnimationTarget, IsAnimationTargetEqual) &&
            ListUtility.Equals(Weights, other.Weights);

    }

    protected void Set(IAnimationInterpolator source)
    {
        // 引数を確認
        Ensure.Argument.NotNull(source);

        // 内部アニメーションを複製

        base.Set(source);

        // The copy gets its scratch target through CloneableUtility.Clone rather than by assigning
        // the source's reference.
        TemporaryAnimationTarget = CloneableUtility.Clone(source.TemporaryAnimationTarget);
        // The weights are copied into this instance's own list.
        ListUtility.Copy(source.Weights, Weights);
    }

    private void OnAnimationObjectsChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
                {
                    // コンテキストを内部コンテキストの継承に利用する設定
                    foreach (IAnimationObject animation in e.NewItems)
                    {
                        // Only Add is handled. Each added child must have no side effect, and a
                        // child blender's context is chained to this Context.
                        Ensure.Operation.True(animation.HasSideEffect == false);

                        if (animation is IAnimationBlender)
                        {
                            ((IAnimationBlender)animation).Context.Parent = Context;
                        }
                    }

                    break;
                }
        }
    }

    private bool IsAnimationTargetEqual(IAnimationTarget other)
    {
        // Only member counts are compared, not member values.
        return TemporaryAnimationTarget.MemberCount == other.MemberCount;
    }

}

}
