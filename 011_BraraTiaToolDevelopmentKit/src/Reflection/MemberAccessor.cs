using System.Reflection;

namespace BraraTia.ToolDevelopmentKit.Reflection
{
    /// <summary>
    /// [リフレクション] メンバーのアクセッサーを表現します。
    /// </summary>
    /// <version>1.0.0</version>
    public class MemberAccessor : AttributeProvider, IMemberAccessor
    {
        /// <summary>
        /// <see cref="MemberAccessor"/> の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="memberInfo">リフレクションで返されたメンバー情報</param>
        /// <version>1.0.0</version>
        public MemberAccessor(MemberInfo memberInfo) : base(memberInfo, true) { }

        /// <inheritdoc />
        public new MemberInfo Info { get { return base.Info as MemberInfo; } }

        /// <inheritdoc />
        public string Name { get { return this.Info.Name; } }
    }
}
