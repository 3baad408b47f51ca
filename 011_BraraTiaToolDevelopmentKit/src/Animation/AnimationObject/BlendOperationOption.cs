namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>
    /// ブレンド演算のオプションです。
    /// </summary>
    public enum BlendOperationOption
    {
        /// <summary>
        /// The only option; it marks blending that converts values to numbers first.
        /// </summary>
        WithConversion //!< 数値変換を行います。
    }
}
