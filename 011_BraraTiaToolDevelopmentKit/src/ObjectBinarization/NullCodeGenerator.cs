/*
 * Emits nothing, because GetCodeString returns an empty string. An instance can fill any generator
 * slot without adding text.
 */
namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    /// <summary>
    /// コード生成を行わないジェネレータです。
    /// </summary>
    public class NullCodeGenerator : ICodeGenerator{
        #region ICodeGenerator メンバ

        /// <summary>
        /// コードを生成します。<p/>
        /// 空の文字列を返却します。
        /// </summary>
        /// <returns>空文字列</returns>
        public string GetCodeString() {
            return string.Empty;
        }

        #endregion
    }
}
