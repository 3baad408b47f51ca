/*
 * Binds a target object to a member accessor, both checked at construction and kept in readonly
 * fields. MethodObject uses this pair to invoke the method on Object.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.Reflection
{
    /// <summary>
    /// [リフレクション] オブジェクトとメンバーのペアを表現します。
    /// </summary>
    public abstract class MemberObject
    {
        /// <summary>
        /// Readonly, so the object–accessor pair stays fixed for the instance's lifetime.
        /// </summary>
        private readonly object obj;
        private readonly IMemberAccessor accessor;


        /// <summary>
        /// <see cref="MemberObject"/> の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="obj">メンバーに対するオブジェクト</param>
        /// <param name="accessor">メンバーアクセサー</param>
        public MemberObject(object obj, IMemberAccessor accessor)
        {
            #region Contracts

            // Both arguments are checked before either field is assigned.
            Ensure.Argument.NotNull(obj);
            Ensure.Argument.NotNull(accessor);

            #endregion

            this.obj = obj;
            this.accessor = accessor;
        }


        /// <summary>
        /// メンバーに対するオブジェクトを取得します。
        /// </summary>
        public object Object { get { return this.obj; } }

        /// <summary>
        /// メンバーアクセサーを取得します。
        /// </summary>
        public IMemberAccessor Accessor { get { return this.accessor; } }
    }
}
