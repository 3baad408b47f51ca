
/*
 * Builds the body text of the generated source from a collection of class accessors. Each entry's
 * struct code comes first, then each entry's accessor code. Every call makes a new
 * ClassStructGenerator and a new ClassAccessorGenerator for each entry and appends their strings
 * in the order of the collection's Values.
 */
namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    /// <summary>
    /// ソース身体部のコード生成します。
    /// </summary>
    public class FileBodyGenerator : ICodeGenerator
    {
        /// <summary>
        /// Left unassigned, this is null, and GetCodeString then returns an empty string.
        /// </summary>
        ClassAccessorCollection m_classAccessorList;
        /// <summary>
        /// クラスアクセサ一覧を取得・設定します。
        /// </summary>
        public ClassAccessorCollection ClassAccessorList
        {
            get { return m_classAccessorList; }
            set { m_classAccessorList = value; }
        }

        #region ICodeGenerator メンバ

        /// <summary>
        /// コードを生成します。
        /// </summary>
        /// <returns>生成されたコード</returns>
        public string GetCodeString() {
            // Both passes walk the same collection in turn, so all struct blocks come before all
            // accessor blocks instead of alternating class by class. For classes A and B the
            // output is structA structB accessorA accessorB.
            string classCodeString = string.Empty;

            //class_structure_list の出力
            classCodeString += EnumerateClassStructs(m_classAccessorList);

            //class_accessor_list の出力
            classCodeString += EnumerateClassAccessor(m_classAccessorList);

            return classCodeString;
        }
        /// <summary>
        /// クラス coll を構造体として表現する列挙子
        /// </summary>
        private string EnumerateClassStructs(ClassAccessorCollection coll) {
            // A null collection gives an empty string instead of throwing. An empty collection
            // gives the same result.
            if (coll == null) {
                return string.Empty;
            }
            string enumeratedClassList = string.Empty;
            foreach (ClassAccessor accessor in coll.Values) {
                ICodeGenerator structGenerator = new ClassStructGenerator(accessor);
                enumeratedClassList += structGenerator.GetCodeString();
            }
            return enumeratedClassList;
        }

        /// <summary>
        /// クラス coll へのアクセサを列挙
        /// </summary>
        private string EnumerateClassAccessor(ClassAccessorCollection coll) {
            if (coll == null) {
                return string.Empty;
            }
            string enumeratedClassAccessor = string.Empty;
            foreach (ClassAccessor accessor in coll.Values) {
                ICodeGenerator accessorGenerator = new ClassAccessorGenerator(accessor);
                enumeratedClassAccessor += accessorGenerator.GetCodeString();
            }
            return enumeratedClassAccessor;
        }

        #endregion
    }
}
