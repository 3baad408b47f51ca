using System;
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>
    /// 
    /// アニメーションターゲットにアニメーションを適用する流れは以下のようになります。
    /// まず、IAnimationBinding を Bind します。
    /// Bind 時、IAnimationEvaluator は IAnimationTarget と AnimationGroup を照らし合わせ、
    /// アニメーションターゲットが持つ Member に対して、アニメーションが行えるかをチェックします。
    /// アニメーションが行える場合は、AnimationGroup が持つ IMemberAccessor を用いてアニメーションターゲットが持つ Member と
    /// アニメーションを照らし合わせる関係を作ります。
    /// Member に対し、アニメーションが指定されているならば、各 Member に対応したブレンド方法( IBlendOperation )を
    /// IBlendOperationSet から取得します。
    /// これによって、IAnimationEvaluator は、Member とアニメーションを結びつける高速なアクセスを持った次のような表を保持します。
    /// 
    /// アニメーションターゲットが持つメンバー列挙 ->アニメーション(IBinaryAnimation) ->アニメーションを適用する為の IBlendOperation
    /// 
    /// 毎フレーム IAnimationEvaluator.Evaluate が呼ばれます。
    /// Evaluate 時、IAnimationBlendContext.BlendMode と IBlendOperation.WithConversion に基づいて、データ演算を行います。
    /// BlendMode が Interpolate のとき:
    ///      WithConversion が false の場合、数値として扱うデータメンバーの情報は float に変換され、
    ///      WithConversion が true の場合、データメンバーはその型のまま演算されます。
    /// BlendMode が Plain のとき:
    ///      WithConversion の値に関わらず、データメンバーはその型のまま演算されます。
    /// </summary>
    ///
    public interface IAnimationGroup : ICloneable, ISettable
    {
        /// <summary>
        /// 名前を取得または設定します。
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// アニメーションを適用するメンバーのアクセス情報を取得または設定します
        /// </summary>
        AnimationMemberAccessInfo[] MemberAccessInfoSet { get; set; }

        /// <summary>
        /// データアクセス情報に対応したアニメーション演算用オペレーションのインデックス情報を取得または設定します。
        /// </summary>
        int[] BlendOperationIndexTable { get; set; }

        /// <summary>
        /// 2値化アニメーションとして扱うデータアクセス情報のフラグを取得または設定します。
        /// </summary>
        bool[] BinarizeFlagSet { get; set; }

        /// <summary>
        /// アニメーション演算用のメソッド集合を取得または設定します。
        /// </summary>
        IBlendOperationSet BlendOperationSet { get; set; }

        /// <summary>
        /// アニメーションを適用できないメソッドの見つかった際に記録される文字列情報を取得します。
        /// </summary>
        List<string> InvalidBindLogs { get; }

        /// <summary>
        /// 指定した <see cref="target"/> から <see cref="index"/> に基づき、
        /// アニメーションを適用するポインタを取得します。
        /// </summary>
        /// <param name="target"> アニメーションを適用する対象です。</param>
        /// <param name="index"> <see cref="IAnimationTarget"/> の Animate を適用するプロパティを識別するインデックスです。</param>
        /// <returns> アニメーションを適用するポインタです。</returns>
        object GetAnimationMember(IAnimationTarget target, int index);

        /// <summary>
        /// データアクセス情報に対応したアニメーション演算用オペレーションのインデックスを取得します。
        /// </summary>
        /// <param name="typeName">アニメーションを適用できる型です。</param>
        /// <returns>アニメーションの演算方法を示すインデックスです。</returns>
        int GetOperationIndex(string typeName);

        /// <summary>
        /// アニメーションの演算方法を示すインデックスに基づき、
        /// アニメーション演算用メソッドを取得します。
        /// </summary>
        /// <param name="menberIndex">メンバーのインデックスです。</param>
        /// <returns>アニメーション演算用メソッドです。</returns>
        IBlendOperation GetBlendOperation(int menberIndex);
    }
}
