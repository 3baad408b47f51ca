namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// 親を保持していることを表すインターフェースです。
    /// </summary>
    public interface IChildObject
    {
        /// <summary>
        /// 親オブジェクトを取得または設定します。
        /// </summary>
        object Parent { get; set; }
    }

    /// <summary>
    /// 親オブジェクトを保持する <see cref="IChildObject"/> インターフェースです。
    /// </summary>
    /// <typeparam name="TParent"> 親オブジェクトの型です。</typeparam>
    public interface IChildObject<TParent> : IChildObject where TParent : class
    {
        /// <summary>
        /// 親オブジェクトを取得または設定します。
        /// </summary>
        new TParent Parent { get; set; }
    }
}
