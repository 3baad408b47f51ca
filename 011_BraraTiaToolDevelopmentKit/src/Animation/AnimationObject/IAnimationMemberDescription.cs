using System;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>
    /// アニメーション化するメンバーの情報を保持する IAnimationMemberDescription インターフェースです。
    /// </summary>
    public interface IAnimationMemberDescription : ICloneable, ISettable
    {
        /// <summary>
        /// アニメーション化する際のメンバーのパスを取得または設定します。
        ///
        /// 例 : Model の Material の RasterView にある DepthTest の Function を参照する場合は、
        /// "Model.Material.ColorXXXX.DepthTest.Function" というパスになります。
        /// </summary>
        string Path { get; set; }

        /// <summary>
        /// アニメーション演算方法を取得または設定します。
        /// </summary>
        string BlendOperationName { get; set; }

        /// <summary>
        /// 2値化アニメーションかを表す値を取得または設定します。
        /// </summary>
        bool IsBinarized { get; set; }
    }
}
