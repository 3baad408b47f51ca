using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>
    /// アニメーションに使用する情報を保持する IAnimationData インターフェースです。
    /// </summary>
    public interface IAnimationData : IUserDataOwner, IEditDataOwner, INamedObject
    {
        /// <summary>
        /// アニメーション更新対象の名前を取得または設定します。
        /// </summary>
        string TargetAnimationGroupName { get; set; }

        /// <summary>
        /// フレームサイズを取得または設定します。
        /// </summary>
        float FrameSize { get; set; }

        /// <summary>
        /// 加算アニメーションであるかを表す値を取得または設定します。
        /// </summary>
        bool IsAdditiveAnimation { get; set; }

        /// <summary>
        /// ループモードを取得または設定します。
        /// </summary>
        AnimationData.LoopModeType LoopMode { get; set; }

        /// <summary>
        /// メンバーアニメーションデータを表す IMemberAnimationData のリストを取得します。
        /// </summary>
        IList<IMemberAnimationData> MemberAnimationDataSet { get; }
    }
}
