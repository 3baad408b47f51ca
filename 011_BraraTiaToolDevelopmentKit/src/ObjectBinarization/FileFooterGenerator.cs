/*
 * Produces the closing text of a generated header. It writes one closing brace per namespace
 * level, then a blank line, then the #endif line of the include guard. FileName and Namespace
 * start with fixed default strings and are read only when GetCodeString runs, so they can be set
 * at any time before that call.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    /// <summary>
    /// ソースの終端部を生成するクラスです。
    /// </summary>
    public class FileFooterGenerator : ICodeGenerator
    {
        string m_fileName = "file_name.h";
        /// <summary>
        /// ファイル名を取得・設定します。
        /// </summary>
        public string FileName {
            get { return m_fileName; }
            set { m_fileName = value; }
        }

        string m_namespace = "project_name";
        /// <summary>
        /// 名前空間名を取得・設定します。
        /// </summary>
        public string Namespace {
            get { return m_namespace; }
            set { m_namespace = value; }
        }

        /// <summary>
        /// 名前空間の終端文字列(閉じ括弧)を取得します。
        /// </summary>
        private string NameSpaceString {
            get {
                var nsstring = string.Empty;
                // Splitting on "::" and dropping empty entries makes "a::b", "::a::b" and "a::::b"
                // all give two levels. An empty name gives no braces at all.
                var nest = this.m_namespace.Split(new string[] { "::" }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < nest.Length; i++) {
                    var current = nest[i];
                    // Each level is prepended, so the innermost namespace is closed first. For
                    // "a::b" the result is "} // namespace b" followed by "} // namespace a".
                    nsstring = string.Format("}} // namespace {0}\n", current) + nsstring;
                }
                return nsstring;
            }
        }


        /// <summary>
        /// インクルードガード終端文字列を取得します。
        /// </summary>
        private string IncludeGardString {
            get {
                // Dots become underscores and the name is upper-cased, so the default
                // "file_name.h" gives NW_FILE_NAME_H_.
                var IG = "NW_" + m_fileName.Replace('.', '_').ToUpper() + "_";
                return "#endif // " + IG + "\n";
            }
        }

        #region ICodeGenerator メンバ

        /// <summary>
        /// コードを生成します。
        /// </summary>
        /// <returns>生成されたコード</returns>
        public string GetCodeString() {
            var code = string.Empty;

            //名前空間終了部
            code += NameSpaceString;

            //空改行
            code += "\n";

            //インクルードガード終了部
            code += IncludeGardString;

            return code;
        }

        #endregion
    }
}
