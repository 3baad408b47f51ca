/*
 * Implements a two-state undoable operation. Execute and Rollback each check their Can gate, run
 * the subclass's Internal step, and flip the shared executed flag only when that step succeeds. As
 * a result the operation alternates between executed and not executed, and cannot be executed
 * twice or rolled back before it runs. Subclasses supply behaviour only through the protected
 * Internal hooks, because the public methods are sealed.
 */
namespace BraraTia.SoundFoundation.Operations
{
    /// <summary>
    /// Provides fundamental codes for implementations of Operation.
    /// </summary>
    public abstract class OperationImpl : Operation
    {
        #region プロパティ

        // 実行済みかどうかを取得します。
        public override bool IsExecuted
        {
            get { return _isExecuted; }
        }
        #endregion

        #region フィールド
        /// <summary>
        /// Starts false. A successful Execute is the only thing that sets it, and a successful
        /// Rollback is the only thing that clears it.
        /// </summary>
        private bool _isExecuted;
        #endregion

        #region メソッド

        //Executeメソッド。
        public sealed override bool Execute()
        {
            // 実行可能性を判定する。。
            if (this.CanExecute() == false)
            {
                return false;
            }

            // 処理に失敗した場合に実行終了。。
            if (this.ExecuteInternal() == false)
            {
                return false;
            }

            // フラグ変更。。
            _isExecuted = true;

            // The flag is set only after ExecuteInternal succeeds, so a failed step leaves the
            // operation still executable.
            return true; // OK
        }

        //元に戻すメソッド。
        public sealed override bool Rollback()
        {
            // 実行可能性を判定する。。
            if (this.CanRollback() == false)
            {
                return false;
            }

            // 処理に失敗した場合に実行終了。。
            if (this.RollbackInternal() == false)
            {
                return false;
            }

            // フラグ変更。。
            _isExecuted = false;

            return true; // OK
        }

        //実行が可能かどうか。。
        public sealed override bool CanExecute()
        {
            // The non-short-circuit & means CanExecuteInternal is evaluated even when the
            // operation has already executed.
            return this.CanExecuteInternal() & !_isExecuted;
        }

        //元に戻す事が可能か。。
        public sealed override bool CanRollback()
        {
            return this.CanRollbackInternal() & _isExecuted;
        }

        //内部での実行処理。
        protected virtual bool ExecuteInternal()
        {
            // The default step changes nothing; it just reports whether the gate still passes at
            // the moment it is called.
            return this.CanExecute();
        }

        //内部での巻き戻し処理。
        protected virtual bool RollbackInternal()
        {
            return this.CanRollback();
        }

        //内部での実行可能性判定処理。
        protected virtual bool CanExecuteInternal()
        {
            return true;
        }

        //内部での巻き戻し可能性判定処理。
        protected virtual bool CanRollbackInternal()
        {
            return true;
        }
        #endregion
    }
}
