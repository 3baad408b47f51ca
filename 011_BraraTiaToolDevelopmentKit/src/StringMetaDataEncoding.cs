namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// 文字列メタデータのエンコーディングです。
    /// </summary>
    public enum StringMetaDataEncoding
    {
        /// <summary>
        /// The name gives the byte layout of the text; the two UTF-16 entries differ only in byte
        /// order.
        /// </summary>
        Ascii, //!< ASCII です。
        Utf8, //!< UTF-8 です。
        Utf16LittleEndian, //!< UTF-16 リトルエンディアンです。
        Utf16BigEndian //!< UTF-16 ビッグエンディアンです。
    }
}
