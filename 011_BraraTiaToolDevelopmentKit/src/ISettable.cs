namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// インスタンスの状態を設定することができることを表すインターフェースです。
    /// </summary>
    public interface ISettable
    {
        /// <summary>
        /// 指定された <see cref="source"/> でインスタンスの状態を設定します。
        /// </summary>
        /// <param name="source"> 設定するためのソースインスタンスです。</param>
        void Set(object source);
    }
}
