using System;
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>
    /// IAnimationGroup を生成するために使用する情報を保持する IAnimationGroupDescription インターフェースです。
    /// </summary>
    public interface IAnimationGroupDescription : ICloneable, ISettable
    {
        /// <summary>
        /// アニメーションを適用するメンバーのアクセス情報の名前を取得または設定します。
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// アニメーショングループを保持する IAnimationGroupDescriptionOwner インターフェースを取得または設定します。
        /// </summary>
        IAnimationGroupDescriptionOwner Owner { get; set; }

        /// <summary>
        /// アニメーション化する IAnimationMemberDescription リストを取得します。
        /// </summary>
        IList<IAnimationMemberDescription> MemberInformationSet { get; }
    }
}
