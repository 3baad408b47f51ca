namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// 名前を持っていることを表すインターフェースです。
    /// </summary>
    public interface INamedObject
    {
        /// <summary>
        /// 名前を取得または設定します。
        /// </summary>
        string Name { get; set; }
    }
}
