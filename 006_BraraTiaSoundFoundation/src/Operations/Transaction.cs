/*
 * Groups a list of Operation objects into one unit that is executed and undone as a whole, and is
 * itself an Operation, so one transaction can be placed inside another's list. Execute runs the
 * pending operations in list order, stops at the first failure, and undoes the work when a step
 * fails or throws. Rollback undoes the executed operations in reverse order and re-executes them
 * when the undo fails. The public methods are sealed and delegate to protected virtual Internal
 * methods, which derived classes override. Dispose disposes every contained IDisposable operation
 * and empties the list.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace BraraTia.SoundFoundation.Operations
{
    /// <summary>
    /// 複数のオペレーションの実行と取り消しを管理するトランザクションクラスです。
    /// </summary>
    public class Transaction : Operation, IDisposable
    {
        #region Public constructors

        /// <summary>
        /// <see cref="Transaction"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        public Transaction()
            : this(String.Empty)
        {
        }

        #endregion

        #region Fields

        /// <summary>
        /// Set once by Dispose so that later Dispose calls return at once.
        /// </summary>
        private bool _isDisposed;
        
        private OperationCollection _operations = new OperationCollection();
        private String _description = String.Empty;
        /// <summary>
        /// Within this class it is only read, through Count in IsInterlocked, and handed out by
        /// Stacks; nothing here adds to it.
        /// </summary>
        private TransactionStackCollection _stacks = new TransactionStackCollection();
        
        private Boolean _isExecuted;

        #endregion

        #region Public constructors

        /// <summary>
        /// <see cref="Transaction"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="description">トランザクションの説明。</param>
        /// <exception cref="System.ArgumentNullException">
        /// 説明文字列 (<paramref name="description"/>) が<c>null</c>です。
        /// </exception>
        public Transaction(String description)
        {
            // Only null is rejected; an empty description is allowed, and the parameterless
            // constructor passes one.
            if (description == null)
            {
                throw new ArgumentNullException("description");
            }
            _description = description;
        }

        #endregion

        #region Public properties

       /// <summary>
        /// トランザクションの説明を取得します。
        /// </summary>
        public String Description
        {
            get { return _description; }
        }

        /// <summary>
        /// トランザクションに含まれるオペレーション一覧を取得します。
        /// </summary>
        public IOperationCollection Operations
        {
            get { return _operations; }
        }

        /// <summary>
        /// このトランザクションが記録されているトランザクションスタック一覧を取得します。
        /// </summary>
        public TransactionStackCollection Stacks
        {
            get { return _stacks; }
        }

        /// <summary>
        /// トランザクションが複数のスタックにまたがっているかどうかを取得します。
        /// </summary>
        public bool IsInterlocked
        {
            // True only for two or more stacks; zero or one stack gives false.
            get { return 1 < _stacks.Count; }
        }

        /// <summary>
        ///トランザクションの実行状態を表す値を取得します。
        /// </summary>
        public override sealed bool IsExecuted
        {
            get
            {
                // With no operations the loop below would return true by default, so an empty
                // transaction reports the stored flag instead.
                if (0 == _operations.Count) return _isExecuted;
                // A single pending operation makes the whole transaction pending; for example,
                // three operations with only the second unexecuted give false.
                foreach (Operation operation in _operations)
                {
                    if (!operation.IsExecuted) return false;
                }

                return true;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// トランザクションの処理を実行（再実行）します。
        /// </summary>
        /// <returns>
        /// 処理を実行できた場合は<c>true</c>、それ以外の場合は<c>false</c>。
        /// </returns>
        public override sealed bool Execute()
        {
            Boolean result;

            // 実行可能かを先にチェックしておく
            if (CanExecute())
            {
                result = true;
            }
            else
            {
                return false;
            }

            try
            {
                // Any exception from a step triggers RollbackInternal, which undoes every
                // operation already marked executed. An exception from that rollback is swallowed,
                // and the bare throw rethrows the original exception with its stack trace.
                result = ExecuteInternal();
            }
            catch (Exception)
            {
                // ロールバックに失敗した場合は、無視して元の例外を投げる。
                try {this.RollbackInternal();} catch {}
                
                throw;
            }

            // 実行に失敗した場合は取り消す。
            if (!result)
            {
                // Goes through the public Rollback, which first checks CanRollback and may
                // re-execute if the undo fails; any exception from it is swallowed so the false
                // result still returns.
                try {this.Rollback();} catch {}
            }

            return result;
        }

        /// <summary>
        /// トランザクションの処理を取り消します。
        /// </summary>
        /// <returns>
        /// 処理を取り消せた場合は<c>true</c>、それ以外の場合は<c>false</c>。
        /// </returns>
        public override sealed bool Rollback()
        {
            Boolean result;

            // 実行可能かを先にチェックしておく
            if (this.CanRollback())
            {
                result = true;
            }
            else
            {
                return false;
            }

            try
            {
                // Mirrors Execute: if undoing throws, ExecuteInternal re-runs the operations that
                // are now pending, and the original exception is rethrown.
                result = RollbackInternal();
            }
            catch (Exception)
            {
                // 元に戻すのに失敗した場合は、無視して元の例外を投げる。
                try {this.ExecuteInternal();} catch {}

                throw;
            }

            // 取り消しに失敗した場合は再実行する。
            if (!result)
            {
                // This re-execution is not wrapped in a try, so an exception from it reaches the
                // caller in place of the false result.
                this.ExecuteInternal();
            }

            return result;
        }

        /// <summary>
        /// 処理を実行できるかどうかを返します。
        /// </summary>
        /// <returns>
        /// 処理を実行できる場合は<c>true</c>、それ以外の場合は<c>false</c>。
        /// </returns>
        public override sealed bool CanExecute()
        {
            // Sealed, so derived classes change the check by overriding CanExecuteInternal
            // instead.
            return CanExecuteInternal();
        }

        /// <summary>
        /// 処理を取り消すことができるかどうかを返します。
        /// </summary>
        /// <returns>
        /// 処理を取り消すことができる場合は<c>true</c>、それ以外の場合は<c>false</c>。
        /// </returns>
        public override sealed bool CanRollback()
        {
            return CanRollbackInternal();
        }

        /// <summary>
        /// 初期化されたリソース及び<see cref="Transaction"/> クラスの使用中にされたシステムリソースを解放します。
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        
        #endregion

        #region Protected properties

        /// <summary>
        /// トランザクションに含まれるオペレーションの一覧を取得します。
        /// </summary>
        protected OperationCollection OperationsInternal
        {
            // Derived classes get the concrete Collection here, which can be changed, while the
            // public Operations property exposes only enumeration and Count.
            get { return _operations; }
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// 処理を実行できるかどうかを返します。
        /// </summary>
        /// <returns>
        /// 実行できるオペレーションが含まれる場合は<c>true</c>、それ以外の場合は<c>false</c>。
        /// </returns>
        protected virtual bool CanExecuteInternal()
        {
            // Returns true as soon as any operation can execute, even if the others cannot.
            foreach (Operation operation in _operations)
            {
                if (operation.CanExecute()) return true;
            }

            return false;
        }

        /// <summary>
        /// 処理を取り消すことができるかどうかを返します。
        /// </summary>
        /// <returns>
        /// 取り消すことができるオペレーションが含まれる場合は<c>true</c>、それ以外の場合は<c>false</c>。
        /// </returns>
        protected virtual bool CanRollbackInternal()
        {
            foreach (Operation operation in _operations)
            {
                if (operation.CanRollback()) return true;
            }

            return false;
        }

        /// <summary>
        /// トランザクションの処理を実行（再実行）します。
        /// </summary>
        /// <returns>
        /// 処理を実行できた場合は<c>true</c>、それ以外の場合は<c>false</c>。
        /// </returns>
        protected virtual bool ExecuteInternal()
        {
            Boolean result = true;
            // Trace with operations A, B, C where A is already executed: A is skipped, B.Execute
            // returns false, and at C the failed result causes a break, so C stays pending and
            // false is returned. The IsExecuted test comes before the break, so executed
            // operations are skipped without ending the loop.
            foreach (Operation operation in _operations)
            {
                if (operation.IsExecuted) continue;
                if (!result) break;

                result = operation.Execute();
            }

            return result;
        }

        /// <summary>
        /// トランザクションの処理を取り消します。
        /// </summary>
        /// <returns>
        /// 処理を取り消せた場合は<c>true</c>、それ以外の場合は<c>false</c>。
        /// </returns>
        protected virtual bool RollbackInternal()
        {
            Boolean result = true;
            // Walks from the last operation to the first, undoing in the reverse of execution
            // order.
            for (Int32 i = _operations.Count - 1; 0 <= i; i--)
            {
                Operation operation = _operations[i];
                // Pending operations have nothing to undo and are skipped; the loop stops at the
                // next executed operation after a failed Rollback.
                if (!operation.IsExecuted) continue;
                if (!result) break;

                result = operation.Rollback();
            }

            return result;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Only called here with true; the false path just marks the object as disposed.
        /// </summary>
        private void Dispose(Boolean disposing)
        {
            if (_isDisposed) return;

            if (disposing)
            {
                if (null != _operations)
                {
                    foreach (Operation operation in _operations)
                    {
                        // Operations are disposed in list order, and those that do not implement
                        // IDisposable are left as they are.
                        if (operation is IDisposable) (operation as IDisposable).Dispose();
                    }
                    // After Clear, Operations is empty, so IsExecuted falls back to the stored
                    // flag and CanExecute and CanRollback return false.
                    _operations.Clear();
                }
            }

            _isDisposed = true;
        }
        
        #endregion

        #region Public classes/structures/interfaces/enumerations

        /// <summary>
        /// オペレーションの一覧を表します。
        /// </summary>
        public class OperationCollection : Collection<Operation>, IOperationCollection
        {
            /// <summary>
            /// <see cref="OperationCollection"/> クラスの新しいインスタンスを初期化します。
            /// </summary>
            public OperationCollection()
            {
            }
        }

        /// <summary>
        /// トランザクションを記録するスタックの一覧を表します。
        /// </summary>
        public class TransactionStackCollection : Collection<TransactionStack>
        {
            /// <summary>
            /// <see cref="TransactionStackCollection"/> クラスの新しいインスタンスを初期化します。
            /// </summary>
            public TransactionStackCollection()
            {
            }
        }

        /// <summary>
        /// オペレーションの一覧に対するインターフェイスを定義します。
        /// </summary>
        public interface IOperationCollection : IEnumerable<Operation>
        {
            /// <summary>
            /// 一覧に含まれる要素数を取得します。
            /// </summary>
            int Count { get; }
        }

        #endregion
    }
}
