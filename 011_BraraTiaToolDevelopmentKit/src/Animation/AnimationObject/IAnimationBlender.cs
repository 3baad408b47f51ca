using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>
    /// 他の IAnimationObject をブレンドするインターフェースです。
    /// AnimationController で再生されるアニメーション情報を管理するクラス、
    /// 他のアニメーションを扱うクラスを保持し、ブレンドさせることを表します。
    /// </summary>
    /// <remarks>
    /// IAnimationBlender を実装したクラスが保持できる IAnimationObject は、以下の制限があります。
    /// 
    /// __Interpolate の制限__
    /// IAnimationInterpolator は以下の制限を持つ、複数の IAnimationObject を格納することができます。
    ///   １、IAnimationPlainWeightedBlender タイプ
    ///   ２、IAnimationBinaryWeightedBlender タイプ
    ///   ３、IAnimationInterpolator タイプ
    ///
    ///   １、が格納されているとき、IAnimationBlender.UpdateFrame がを呼ぶと Weights を IAnimationAdder に適応します。
    ///   IAnimationInterpolator が IAnimationAdder を格納する時、要素数は１つであり他の型を格納することをできません。
    ///
    ///   ２、は -1.0f のとき計算を行いません。
    ///       0.0f 以上、1.0f 以下の値のとき演算を行います。
    ///
    /// __Adder の制限__
    /// IAnimationAdder は以下の制限を持つ １、IAnimationPlainWeightedBlender タイプ のみ格納することができます。
    ///
    /// ウエイト値に関係ない情報はすべて AnimationGroup で使用されるデータによって記録され 演算速度を安定させています。
    /// </remarks>
    ///

    public interface IAnimationBlender : IAnimationObject
    {
        /// <summary>
        /// <see cref="IAnimationObject"/> のリストを取得または設定します。
        /// </summary>
        IList<IAnimationObject> AnimationObjects { get; set; }

        /// <summary>
        /// <see cref="IAnimationBlendContext"/> を取得または設定します。
        /// </summary>
        IAnimationBlendContext Context { get; set; }
    }
}
