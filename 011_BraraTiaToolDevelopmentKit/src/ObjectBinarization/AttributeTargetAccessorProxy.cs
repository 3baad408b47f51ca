using System;
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    /// <summary>
    /// 属性対象アクセサのラッパーを定義します。
    /// </summary>
    public class AttributeTargetAccessorProxy : IAttributeTargetAccessor
    {
        /// <summary>
        /// Every member forwards to this field, so it must be set before use.
        /// </summary>
        private IAttributeTargetAccessor accessor;

        /// <summary>
        /// 属性対象アクセサを指定して、
        /// <see cref="AttributeTargetAccessorProxy"/> クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="accessor">属性対象アクセサ。</param>
        public AttributeTargetAccessorProxy(IAttributeTargetAccessor accessor)
        {
            this.accessor = accessor;
        }

        /// <summary>
        /// <see cref="AttributeTargetAccessorProxy"/> クラスのインスタンスを初期化します。
        /// </summary>
        protected AttributeTargetAccessorProxy()
        {
        }

        /// <summary>
        /// 属性対象アクセサを設定します。
        /// </summary>
        protected IAttributeTargetAccessor Accessor
        {
            // A derived proxy sets this too, so that base members and its own forward to the same
            // object.
            set { this.accessor = value; }
        }

        /// <summary>
        /// 指定した型の属性を持つかどうかを取得します。
        /// </summary>
        /// <param name="attrType">属性の型。</param>
        /// <returns>属性を持つ場合は <c>true</c>、そうでない場合は <c>false</c>。</returns>
        public bool HasAttribute(Type attrType)
        {
            // Forwards without checks; the result and any exception come from the wrapped
            // accessor.
            return this.accessor.HasAttribute(attrType);
        }

        /// <summary>
        /// 指定した型の属性を持つかどうかを取得します。
        /// </summary>
        /// <typeparam name="TAttribute">属性の型。</typeparam>
        /// <returns>属性を持つ場合は <c>true</c>、そうでない場合は <c>false</c>。</returns>
        public bool HasAttribute<TAttribute>()
            where TAttribute : Attribute
        {
            return this.accessor.HasAttribute<TAttribute>();
        }

        /// <summary>
        /// 指定した型の属性を取得します。
        /// </summary>
        /// <param name="attrType">属性の型。</param>
        /// <returns>属性。</returns>
        public Attribute GetAttribute(Type attrType)
        {
            return this.accessor.GetAttribute(attrType);
        }

        /// <summary>
        /// 指定した型の属性を取得します。
        /// </summary>
        /// <typeparam name="TAttribute">属性の型。</typeparam>
        /// <returns>属性。</returns>
        public TAttribute GetAttribute<TAttribute>()
            where TAttribute : Attribute
        {
            return this.accessor.GetAttribute<TAttribute>();
        }

        /// <summary>
        /// 指定した型の属性を列挙します。
        /// </summary>
        /// <param name="attrType">属性の型。</param>
        /// <returns>属性の列挙子。</returns>
        public IEnumerable<Attribute> GetAttributes(Type attrType)
        {
            return this.accessor.GetAttributes(attrType);
        }

        /// <summary>
        /// 指定した型の属性を列挙します。
        /// </summary>
        /// <typeparam name="TAttribute">属性の型。</typeparam>
        /// <returns>属性の列挙子。</returns>
        public IEnumerable<TAttribute> GetAttributes<TAttribute>()
            where TAttribute : Attribute
        {
            return this.accessor.GetAttributes<TAttribute>();
        }
    }
}
