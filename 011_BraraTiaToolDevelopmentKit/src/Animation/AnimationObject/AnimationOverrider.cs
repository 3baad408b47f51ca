/*
 * Blends children as a plain weighted blender in which every child receives the full outer weight.
 * No conversion is needed just for blending, and the per-member outcome is left to
 * AnimationOverrideContext.
 */
namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{

public class AnimationOverrider : AnimationPlainWeightedBlender, IAnimationOverrider
{

    //  プロパティ

    protected override bool NeedsToConvertForBlend { get { return false; } }

    //  構築

    public AnimationOverrider(int maxMemberCount)
        : base(new AnimationOverrideContext(maxMemberCount))
    {
        // NOP
    }

    /// <summary>
    /// The new overrider is sized from the source context's ParameterCount, and its state is then
    /// copied in with Set.
    /// </summary>
    public AnimationOverrider(IAnimationOverrider source)
        : this(source.Context.ParameterCount)
    {
        // 設定
        Set(source);
    }

    //  メソッド

    public override object Clone()
    {
        return new AnimationOverrider(this);
    }

    public override void Set(object source)
    {
        Set(source as IAnimationOverrider);
    }

    protected void Set(IAnimationOverrider source)
    {
        // 引数を確認
        Ensure.Argument.NotNull(source);

        // 複製の設定

        base.Set(source);
    }

    protected override float GetWeightForChild(int childAnimationIndex)
    {
        // With weight 1, each child's Context.Weight equals the outer blend weight.
        return 1.0f;
    }

}

}
