/*
 * Builds text in three parts, prolog, body and epilog, each supplied by its own generator, and
 * joins their output in that order. The parts can be passed in as instances or as types that are
 * created by reflection, and any part can be replaced later through the properties. The
 * parameterless constructor fills all three parts with generators that emit nothing.
 */
using System;
using System.Reflection;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    /// <summary>
    /// 単一の構造内でソースを生成するクラス
    /// </summary>
    public class StructualCodeGenerator : ICodeGenerator
    {
        #region private members

        /// <summary>
        /// 構造の操作開始地点でのコード生成器
        /// </summary>
        ICodeGenerator m_prologGenerator;

        /// <summary>
        /// 構造の操作部でのコード生成器
        /// </summary>
        ICodeGenerator m_bodyGenarator;

        /// <summary>
        /// 構造の操作終了地点でのコード生成器
        /// </summary>
        ICodeGenerator m_epilogGenerator;

        #endregion

        #region constructor

        /// <summary>
        /// 新しい単一構造内ソース生成器インスタンスを初期化します。<p/>
        /// 初期状態では、前提・本体・終端を担うジェネレータはヌルです。
        /// </summary>
        public StructualCodeGenerator() {
            // Starting from empty-output generators lets a caller set only the parts it needs,
            // while the rest add nothing.
            m_prologGenerator = new NullCodeGenerator();
            m_bodyGenarator   = new NullCodeGenerator();
            m_epilogGenerator = new NullCodeGenerator();
        }

        /// <summary>
        /// 新しい単一構造内ソース生成器インスタンスを指定して初期化します。
        /// </summary>
        public StructualCodeGenerator( ICodeGenerator prolog, ICodeGenerator body, ICodeGenerator epilog ) {
            // Null is accepted here, because GetCodeString skips any null part.
            m_prologGenerator = prolog;
            m_bodyGenarator   = body;
            m_epilogGenerator = epilog;
        }

        /// <summary>
        /// 新しい単一構造内ソース生成器インスタンスを指定したクラスのインスタンスを使用して初期化します。
        /// </summary>
        public StructualCodeGenerator( Type prolog, Type body, Type epilog ) {
            // All three types are checked for ICodeGenerator before any instance is created, so a
            // wrong type is caught before a constructor runs.
            Ensure.Argument.True( TypeUtility.HasInterface( prolog, typeof( ICodeGenerator ) ) );
            Ensure.Argument.True( TypeUtility.HasInterface( body,   typeof( ICodeGenerator ) ) );
            Ensure.Argument.True( TypeUtility.HasInterface( epilog, typeof( ICodeGenerator ) ) );

            // InvokeMember with CreateInstance and no arguments calls each type's parameterless
            // constructor, so each type needs one. The interface checks above are what keep these
            // as-casts from producing null.
            m_prologGenerator = prolog.InvokeMember( null, BindingFlags.CreateInstance, null, null, null ) as ICodeGenerator;
            m_bodyGenarator   = body.InvokeMember(   null, BindingFlags.CreateInstance, null, null, null ) as ICodeGenerator;
            m_epilogGenerator = epilog.InvokeMember( null, BindingFlags.CreateInstance, null, null, null ) as ICodeGenerator;
        }

        #endregion

        #region properties
        /// <summary>
        /// 構造の操作開始地点でのコード生成器を取得・設定します。
        /// </summary>
        public ICodeGenerator PrologGenerator {
            // Setting any of these properties to null drops that part from the output instead of
            // causing an error.
            set { m_prologGenerator = value; }
            get { return m_prologGenerator; }
        }

        /// <summary>
        /// 構造の操作部でのコード生成器を取得・設定します。
        /// </summary>
        public ICodeGenerator BodyGenerator {
            set { m_bodyGenarator = value; }
            get { return m_bodyGenarator; }
        }
        
        /// <summary>
        /// 構造の操作終了地点でのコード生成器を取得・設定します。
        /// </summary>
        public ICodeGenerator EpilogGenerator {
            set { m_epilogGenerator = value; }
            get { return m_epilogGenerator; }
        }

        #endregion

        #region ICodeGenerator メンバ

        /// <summary>
        /// ソースを生成します。<p/>
        /// 生成されるソースの順序は、Prolog、Body、Epilogの順です。
        /// </summary>
        /// <returns>生成されたソース</returns>
        public string GetCodeString() {

            // Null parts are skipped, and the remaining parts are joined with nothing between
            // them. For example, prolog "A", a null body and epilog "C" give "AC".
            string ret = string.Empty;
            if (m_prologGenerator != null) {
                ret += m_prologGenerator.GetCodeString();
            }
            if (m_bodyGenarator != null) {
                ret += m_bodyGenarator.GetCodeString();
            }
            if (m_epilogGenerator != null) {
                ret += m_epilogGenerator.GetCodeString();
            }
            return ret;
        }

        #endregion
    }
}
