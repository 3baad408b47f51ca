/*
 * Keeps per-member blend bookkeeping for one blending pass in the array WeightSums. A slot holding
 * 0 means the member has not been written yet, WeightDiscard (-1) means later writes to it are
 * dropped, and any other value is the weight accumulated so far. Subclasses implement
 * MarkEvaluation using the protected helpers that set, add to, mark or test a slot. The owning
 * blender sets Weight and NeedToConvert before each child is evaluated, and calls
 * ResetParameterState around each pass to return every slot to "never written". Set, Equals and
 * GetHashCode cover Weight, WeightSums and Parent, but not NeedToConvert.
 */
namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{

using BraraTia.ToolDevelopmentKit.Collections;

public abstract class AnimationBlendContext : IAnimationBlendContext
{

    //  フィールド定数

    /// <summary>値を破棄する重み</summary>
    public const float WeightDiscard = -1.0f;

    /// <summary>重みの初期値</summary>
    public const float InitialWeight = 0.0f;

    //  フィールド

    private float _weight;
    /// <summary>
    /// The blenders set this flag before each child's Evaluate; when their outer context's flag is
    /// false, they backward-convert afterward.
    /// </summary>
    private bool _needToConvert;
    /// <summary>
    /// There is one slot per animation member. The array is allocated once in the constructor, so
    /// its length is fixed and is what ParameterCount reports.
    /// </summary>
    private float[] _weightSums;
    private IAnimationBlendContext _parent;

    //  プロパティ

    public float Weight
    {
        get { return _weight; }
        set { _weight = value; }
    }

    public bool NeedToConvert
    {
        get { return _needToConvert; }
        set { _needToConvert = value; }
    }

    public float[] WeightSums
    {
        get { return _weightSums; }
        set { _weightSums = value; }
    }

    /// <summary>
    /// The copy constructors use this count to size the new context before copying the slots.
    /// </summary>
    public virtual int ParameterCount
    {
        get { return WeightSums.Length; }
    }

    public IAnimationBlendContext Parent
    {
        get { return _parent; }
        set { _parent = value; }
    }

    //  構築

    /// <summary>構築</summary>
    /// <param name="maxMemberCount">アニメーションの最大メンバー数</param>
    public AnimationBlendContext(int maxMemberCount)
    {
        // パラメータ管理用配列をメンバー数要素で構築
        WeightSums = new float[maxMemberCount];

        // パラメータを初期化
        ResetParameterState(null);
    }

    //  メソッド

    /// <summary>パラメータ参照状態をチェック</summary>
    /// <param name="index">パラメータ識別子</param>
    /// <returns>参照されていないか</returns>
    public bool HasParameterNeverWritten(int index)
    {
        // 引数を確認
        Ensure.Argument.True(IntUtility.Contains(index, 0, WeightSums.Length - 1));

        // The comparison is exact. A slot whose accumulated weight is exactly 0 also reads as
        // never written, and a discarded slot (-1) does not.
        return WeightSums[index] == 0;
    }

    /// <summary>メンバの管理情報の初期化</summary>
    /// <param name="foreachMemberOperation">初期化前にメンバー毎に実行する処理</param>
    public void ResetParameterState(BlendContextForeachMemberOperation foreachMemberOperation)
    {
        // The delegate runs for each member before that member's slot is cleared. It can therefore
        // still read this pass's state, for example through HasParameterNeverWritten.
        if (foreachMemberOperation != null)
        {
            for (int memberIndex = 0; memberIndex < WeightSums.Length; ++memberIndex)
            {
                // メンバー毎の処理を実行
                foreachMemberOperation(memberIndex);

                // ブレンド管理情報を初期化
                WeightSums[memberIndex] = InitialWeight;
            }
        }
        else
        {
            for (int memberIndex = 0; memberIndex < WeightSums.Length; ++memberIndex)
            {
                // ブレンド管理情報を初期化
                WeightSums[memberIndex] = InitialWeight;
            }
        }
    }

    /// <summary>
    /// Subclasses decide here, per member, whether a child's value overwrites, accumulates or is
    /// discarded, and they update the slot to match.
    /// </summary>
    public abstract AnimationEvaluatorAction MarkEvaluation(int parameterIndex);

    public abstract object Clone();

    public virtual void Set(object source)
    {
        // The `as` cast yields null for a source that is not an IAnimationBlendContext, so the
        // protected Set then fails its argument check.
        Set(source as IAnimationBlendContext);
    }

    public override bool Equals(object other)
    {
        return CheckClassEqualityUtil<IAnimationBlendContext>.Equals(this, other, Equals);
    }

    public override int GetHashCode()
    {
        // 引数を確認
        Ensure.Operation.ObjectNotNull(WeightSums);
        // Parent may be null; it then adds nothing to the hash.

        // 処理

        int hashCode = Weight.GetHashCode();
        // The parts are combined by XOR. The array is hashed by its contents, matching the
        // element-wise comparison in Equals.
        hashCode ^= ArrayUtility.GetHashCode(WeightSums);
        hashCode ^= HashCalculationUtility.TryGetHashCode(Parent);

        return hashCode;
    }

    protected void Set(IAnimationBlendContext source)
    {
        // 引数の確認
        Ensure.Argument.NotNull(source);

        // 設定

        Weight = source.Weight;
        // Only the values are copied. This context keeps its own array, whose length was fixed at
        // construction, rather than taking the source's array reference.
        ArrayUtility.Copy(source.WeightSums, WeightSums);
        // Parent is shared by reference, not cloned, which matches the identity comparison in
        // Equals.
        Parent = source.Parent;
    }

    protected bool Equals(IAnimationBlendContext other)
    {
        Ensure.Argument.NotNull(other);

        // Parent is compared by identity and WeightSums element by element. NeedToConvert is not
        // compared.
        return
            Weight == other.Weight &&
            ReferenceEquals(Parent, other.Parent) &&
            ListUtility.Equals(WeightSums, other.WeightSums);
    }

    /// <summary>パラメータ参照情報を設定</summary>
    /// <param name="index">パラメータ識別子</param>
    /// <param name="weight">ブレンド重み</param>
    protected void SetParameterWeight(int index, float weight)
    {
        // 引数を確認
        Ensure.Argument.True(IntUtility.Contains(index, 0, WeightSums.Length - 1));

        // パラメータ参照情報を設定

        WeightSums[index] = weight;
    }

    /// <summary>参照情報とブレンド対象の重みの加算</summary>
    /// <param name="index">パラメータ識別子</param>
    /// <param name="weight">ブレンド重み</param>
    protected void AccumulateParameterWeight(int index, float weight)
    {
        // 引数を確認
        Ensure.Argument.True(IntUtility.Contains(index, 0, WeightSums.Length - 1));

        // 加算

        WeightSums[index] += weight;
    }

    /// <summary>Evaluateを行われなくする対象にマークする</summary>
    /// <param name="index">パラメータ識別子</param>
    protected void MarkParameterAsWriteProhibited(int index)
    {
        // 引数を確認
        Ensure.Argument.True(IntUtility.Contains(index, 0, WeightSums.Length - 1));

        // パラメータをマーク

        WeightSums[index] = WeightDiscard;
    }

    /// <summary>Evaluateを行われなくする対象か判定</summary>
    /// <param name="index">パラメータ識別子</param>
    protected bool IsParameterMarkedAsWriteProhibited(int index)
    {
        // 引数を確認
        Ensure.Argument.True(IntUtility.Contains(index, 0, WeightSums.Length - 1));

        // マークを参照

        return WeightSums[index] == WeightDiscard;
    }

}

}
