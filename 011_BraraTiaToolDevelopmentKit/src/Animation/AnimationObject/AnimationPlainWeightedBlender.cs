/*
 * Evaluates children directly into the caller's target, with no scratch target. Each child gets
 * the outer weight multiplied by the weight the subclass returns from GetWeightForChild. The
 * subclass also says, through NeedsToConvertForBlend, whether blending requires converted values.
 * After the pass, members that were converted only for blending are backward-converted, and the
 * context is then reset. HasSideEffect is true when any child has a side effect.
 */
namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{

using System.Collections.Specialized;
using BraraTia.ToolDevelopmentKit.Collections;

public abstract class AnimationPlainWeightedBlender : AnimationBlender, IAnimationPlainWeightedBlender
{

    //  プロパティ

    public override bool HasSideEffect
    {
        get { return ListUtility.Exist(AnimationObjects, animation => animation.HasSideEffect); }
    }

    /// <summary>単純重み付けブレンドで変換とブレンドが必要かを取得</summary>
    protected abstract bool NeedsToConvertForBlend { get; }

    //  構築

    public AnimationPlainWeightedBlender(IAnimationBlendContext context)
        : base(context)
    {
        // 補完するオブジェクトのコレクションの変更をトラック
        ((INotifyCollectionChanged)AnimationObjects).CollectionChanged += OnAnimationObjectsChanged;
    }

    /// <summary>
    /// The source's context is cloned rather than freshly created, so the copy keeps the subclass's
    /// context type and size. The blender's remaining state is then copied in with Set.
    /// </summary>
    public AnimationPlainWeightedBlender(IAnimationPlainWeightedBlender source)
        : this(source.Context.Clone() as IAnimationBlendContext)
    {
        Set(source);
    }

    //  メソッド

    public bool Bind(IAnimationGroup animationGroup)
    {
        // 引数を確認
        Ensure.Argument.NotNull(animationGroup);

        // バインドを指示
        AnimationGroup = animationGroup;

        // Unlike the interpolator, this Bind does not require an unbound state, and rebinding
        // simply replaces the group.
        return true;
    }

    public void Release()
    {
        // バインドを解除
        AnimationGroup = null;
    }

    /// <summary>子アニメーションのインデックスに対するブレンド比率を取得</summary>
    protected abstract float GetWeightForChild(int childAnimationIndex);

    public override void Evaluate(IAnimationTarget target, IAnimationTarget originalTarget, IAnimationBlendContext context)
    {
        // 引数を確認
        Ensure.Argument.NotNull(target);

        // バインド済みを確認
        Ensure.Operation.ObjectNotNull(AnimationGroup);

        //  処理

        float blendWeight = (context != null) ? context.Weight : 1.0f;
        bool needToConvert = (context != null) ? context.NeedToConvert : false;
        bool needToConvertForBlend = NeedsToConvertForBlend;
        // Children get converted values when the outer caller wants them or when blending needs
        // them.
        bool useNeedToConvert = needToConvert || needToConvertForBlend;

        // 値を取得
        for (int animationIndex = 0; animationIndex < AnimationObjects.Count; ++animationIndex)
        {
            // Children whose combined weight is about zero are skipped.
            float weight = GetWeightForChild(animationIndex);

            // ブレンド条件を設定
            Context.Weight = blendWeight * weight;

            // 条件が存在する場合は値を取得
            if (!AnimationBlendUtility.IsBlendWeightNearlyEqualZero(Context.Weight))
            {
                // 変換用の情報を調整
                Context.NeedToConvert = useNeedToConvert;

                // 値を評価して合成
                AnimationObjects[animationIndex].Evaluate(target, originalTarget, Context);
            }
        }

        // ブレンドのためだけに変換した値は逆変換してからパラメータ状態を初期化
        BlendContextForeachMemberOperation memberOperation = null;

        // Backward conversion is needed only when values were converted solely for blending and
        // the caller did not ask for converted values.
        if (!needToConvert && needToConvertForBlend)
        {
            memberOperation = delegate(int memberIndex)
            {
                // This runs before the member's slot is cleared, so it sees whether any child
                // wrote the member during this pass.
                if (!Context.HasParameterNeverWritten(memberIndex))
                {
                    IBlendOperation blendOperation = AnimationGroup.GetBlendOperation(memberIndex);

                    if (blendOperation.WithConversion)
                    {
                        object value = AnimationGroup.GetAnimationMember(target, memberIndex);
                        blendOperation.BackwardConvert(ref value);
                    }
                }
            };
        }

        // The reset comes after the pass, so the next Evaluate starts with every member unwritten.
        Context.ResetParameterState(memberOperation);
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
                        // Each added child must have no side effect, and a child blender's context
                        // is chained to this Context.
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

}

}
