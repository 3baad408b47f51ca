using System.Runtime.CompilerServices;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Operations
{
    /// <summary>
    /// 処理単位を実装した抽象クラスです。
    /// </summary>
    public abstract class Operation
    {
        /// <summary>
        /// 実行済みかを示す値を返し、取得します。
        /// </summary>
        public abstract bool IsExecuted { get; }

        /// <summary>
        /// 処理を実行します。
        /// </summary>
        /// <returns>正常に実行した場合 true、実行出来なかった場合 false。</returns>
        public abstract bool Execute();

        /// <summary>
        /// 処理を元に戻します。
        /// </summary>
        /// <returns>正常に戻した場合 true、戻せなかった場合 false。</returns>
        public abstract bool Rollback();

        /// <summary>
        /// 処理を実行出来るかを返します。
        /// </summary>
        /// <returns>実行出来る場合 true、出来ない場合 false。</returns>
        public abstract bool CanExecute();

        /// <summary>
        /// 処理を元に戻せるかを返します。
        /// </summary>
        /// <returns>戻せる場合 true、出来ない場合 false。</returns>
        public abstract bool CanRollback();
    }
}
