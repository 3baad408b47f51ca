using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>
    /// Animator that also keeps a list of bindings, each linking an evaluator to its targets; add
    /// and remove report success.
    /// </summary>
    public interface IBindedAnimator : IAnimator
    {
        /// <summary>
        /// <see cref="IAnimationBinding"/> を取得します。
        /// </summary>
        IEnumerable<IAnimationBinding> AnimationBindings { get; }

        /// <summary>
        /// <see cref="IAnimationBinding"/> を追加します。
        /// </summary>
        /// <param name="binding">IAnimationBinding インスタンスです。 </param>
        /// <returns>追加に成功したかを表す値が返されます。<see langword ="true" /> なら、追加に成功しました。 </returns>
        bool AddBinding(IAnimationBinding binding);

        /// <summary>
        /// <see cref="IAnimationBinding"/> を削除します。
        /// </summary>
        /// <param name="binding">IAnimationBinding インスタンスです。 </param>
        /// <returns>削除に成功したかを表す値が返されます。 true 削除に成功しました。 </returns>
        bool RemoveBinding(IAnimationBinding binding);
    }
}
