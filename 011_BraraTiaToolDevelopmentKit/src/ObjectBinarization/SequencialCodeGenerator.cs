/*
 * Joins the output of its child generators in the order they were added, with nothing placed
 * between them. An empty list gives an empty string.
 */
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    /// <summary>
    /// 順次構造でソースを生成するクラス
    /// </summary>
    public class SequencialCodeGenerator : ICodeGenerator{


        /// <summary>
        /// ソース生成器
        /// </summary>
        List<ICodeGenerator> m_generatorList = new List<ICodeGenerator>();

        #region ICodeGenerator メンバ

        /// <summary>
        /// ソースを生成します。
        /// </summary>
        /// <returns>生成されたソースコード</returns>
        public string GetCodeString() {
            string codeString = string.Empty;

            // Each child is asked for its text on every call, so the result reflects the
            // children's state at that moment.
            foreach (var generator in m_generatorList) {
                codeString += generator.GetCodeString();
            }

            return codeString;
        }

        /// <summary>
        /// 要素をコード生成器に追加します。
        /// </summary>
        /// <param name="generator">追加するコード生成器</param>
        public void Add( ICodeGenerator generator ) {
            // Adding the same generator twice makes its text appear twice.
            m_generatorList.Add( generator );
        }

        #endregion
    }
}
