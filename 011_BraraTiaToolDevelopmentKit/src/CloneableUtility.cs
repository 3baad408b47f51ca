using System;

namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// <see cref="ICloneable"/> のためのユーティリティです。
    /// </summary>
    public static class CloneableUtility
    {
        /// <summary>
        /// 指定した <paramref name="cloneable" />の <see cref="ICloneable.Clone"/> メソッドを呼び出します。
        /// </summary>
        /// <typeparam name="TCloneable"><see cref="ICloneable" />を実装したクラスの型</typeparam>
        /// <param name="cloneable">クローンの元になるオブジェクト</param>
        /// <returns>クローンオブジェクトを返します。</returns>
        public static TCloneable Clone<TCloneable>(this TCloneable cloneable)
            where TCloneable : ICloneable
        {
            if (cloneable == null)
            {
                // A null input returns default and never calls Clone.
                return default(TCloneable);
            }

            // The cast throws InvalidCastException if Clone returns some other type.
            return (TCloneable)cloneable.Clone();
        }


        /// <summary>
        ///  <paramref name="source"/> が <see cref="ICloneable"/> を実装している場合、
        ///  <see cref="Clone"/> メソッドを呼び出して <paramref name="source"/> の複製し返します。
        ///  java の instance of 演算子に相当します。
        /// </summary>
        /// <param name="source"><see cref="ICloneable"/> の参照。</param>
        /// <returns><paramref name="source"/> を複製したオブジェクトへの参照。</returns>
        public static object TryClone(object source)
        {
            if (source is ICloneable)
            {
                // The generic overload is called with ICloneable, so the clone comes back untyped
                // as object.
                return CloneableUtility.Clone(source as ICloneable);
            }

            // Objects that are not cloneable come back as the same reference, not as a copy.
            return source;
        }
    }
}
