using System;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>
    /// アニメーションが適用される対象を表すインターフェースです。
    /// </summary>
    public interface IAnimationTarget : ICloneable, ISettable
    {
        /// <summary>
        /// アニメーションを適用するメンバーの配列を取得します。
        /// </summary>
        object[] Members { get; }

        /// <summary>
        /// アニメーションを適用するメンバーの数を取得します。
        /// </summary>
        int MemberCount { get; }

        /// <summary>
        /// 指定した <see cref="IAnimationGroup"/> とインデックスに該当するメンバーに値を設定します。
        /// </summary>
        /// <param name="animationGroup">メンバーのアクセス情報を持つアニメーショングループです。</param>
        /// <param name="index">メンバーのインデックスです。</param>
        /// <param name="newValue">設定する値です。</param>
        void SetValue(IAnimationGroup animationGroup, int index, object newValue);

        /// <summary>
        /// 指定した <see cref="IAnimationGroup"/> とインデックスに該当するメンバーの値を取得します。
        /// </summary>
        /// <param name="animationGroup">メンバーのアクセス情報を持つアニメーショングループです。</param>
        /// <param name="index">メンバーのインデックスです。</param>
        /// <returns>メンバーの値です。</returns>
        object GetValue(IAnimationGroup animationGroup, int index);

        /// <summary>
        /// 指定した <see cref="IAnimationGroup"/> とインデックスに該当するメンバーの複製を作成します。
        /// </summary>
        /// <param name="animationGroup">メンバーのアクセス情報を持つアニメーショングループです。</param>
        /// <param name="index">メンバーのインデックスです。</param>
        /// <returns>複製したメンバーです。</returns>
        AnimationGroupMember CloneBuffer(IAnimationGroup animationGroup, int index);
    }
}
