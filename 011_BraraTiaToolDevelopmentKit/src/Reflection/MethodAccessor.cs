using System.Reflection;

namespace BraraTia.ToolDevelopmentKit.Reflection
{
    ///<summary>
    /// [リフレクション] メソッドのアクセッサーを表現します。
    /// </summary>
    public class MethodAccessor : MemberAccessor, IMethodAccessor
    {
        /// <summary>
        /// <see cref="MethodAccessor "/> の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="methodInfo">リフレクションで返されたメソッド情報</param>
        public MethodAccessor(MethodInfo methodInfo) : base(methodInfo) { }

        /// <inheritdoc />
        public new MethodInfo Info { get { return base.Info as MethodInfo; } }

        /// <inheritdoc />
        public bool IsAbstract { get { return this.Info.IsAbstract; } }

        /// <inheritdoc />
        public bool IsVirtual { get { return this.Info.IsVirtual; } }

        /// <inheritdoc />
        public bool IsOverride { get { return MethodInfoEx.IsOverride(this.Info); } }
    }
}
