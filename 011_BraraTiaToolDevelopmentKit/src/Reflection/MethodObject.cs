namespace BraraTia.ToolDevelopmentKit.Reflection
{
    /// <summary>
    /// [リフレクション] メソッドオブジェクトを表現します。
    /// </summary>
    public class MethodObject : MemberObject
    {
        /// <summary>
        /// <see cref="MethodObject"/> の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="obj">メソッドが対象とするオブジェクト</param>
        /// <param name="methodAccessor">メソッドアクセサー</param>
        public MethodObject(object obj, IMethodAccessor methodAccessor)
            : base(obj, methodAccessor)
        {
        }


        /// <summary>
        /// メソッドアクセサーを取得します。
        /// </summary>
        public new IMethodAccessor Accessor { get { return base.Accessor as IMethodAccessor; } }


        /// <summary>
        /// クラスに定義されたメソッドを生成します。
        /// </summary>
        /// <param name="parameters">メソッドに渡す引数</param>
        /// <returns>
        /// このメソッドが戻り値を持つ場合は、戻り値<br />
        /// それ以外の場合は、null。
        /// </returns>
        public object Invoke(object[] parameters)
        {
            // Any exception thrown by the target method is wrapped in TargetInvocationException by
            // MethodBase.Invoke.
            return this.Accessor.Info.Invoke(Object, parameters);
        }
    }
}
