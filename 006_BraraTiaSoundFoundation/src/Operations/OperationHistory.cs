/*
 * Keeps an undo/redo history of operations as transactions on a TransactionStack and runs undo and
 * redo against it. Between BeginTransaction and EndTransaction, AddOperation collects operations
 * into one open UserTransaction instead of pushing them, so the whole group is undone as one step.
 * Undo and Redo hand off to the stack, except for interlocked transactions: these are first
 * brought to the top of every stack listed in their Stacks, then rolled back or executed once and
 * moved on each stack. Every stack event is raised again as this class's own event, with the same
 * EventArgs but with this history as the sender.
 */
using System;
using System.Collections.Generic;

namespace BraraTia.SoundFoundation.Operations
{
    public class OperationHistory
    {
        // トランザクションをスタックするクラス
        TransactionStack m_Transactions = new TransactionStack();
        // ユーザートランザクション
        UserTransaction m_UserTransaction;

        #region イベント
        /// <summary>
        /// Raised only by relaying the matching TransactionStack event, so each fires exactly when
        /// the stack raises its own.
        /// </summary>
        public event EventHandler ItemsChanged;
        public event EventHandler DirtyChanged;
        public event EventHandler CurrentItemChanged;
        public event EventHandler SavedItemChanged;
        #endregion

        #region プロパティ
        /// <summary>
        /// These read straight from the stack, so an open user transaction is not shown in IsDirty
        /// or Transactions until EndTransaction pushes it.
        /// </summary>
        public bool IsDirty { get { return m_Transactions.IsDirty; } }
        public IEnumerable<Transaction> Transactions { get { return this.m_Transactions.AllItems; } }
        public Transaction UndoTransaction { get { return this.m_Transactions.UndoItem; } }
        public Transaction RedoTransaction { get { return this.m_Transactions.RedoItem; } }
        public Transaction SavedTransaction { get { return this.m_Transactions.SavedItem; } }
        #endregion

        #region コンストラクタ
        public OperationHistory()
        {
            // Subscribed once here for the life of the instance, since this instance creates
            // m_Transactions and no other code replaces it.
            this.m_Transactions.ItemsChanged += this.OnStackItemsChanged;
            this.m_Transactions.DirtyChanged += this.OnStackDirtyChanged;
            this.m_Transactions.CurrentItemChanged += this.OnStackCurrentItemChanged;
            this.m_Transactions.SavedItemChanged += this.OnStackSavedItemChanged;
        }
        #endregion

        /// <summary>
        /// 操作情報を追加します
        /// </summary>
        public void AddOperation(Operation operation)
        {
            if (operation == null)
            {
                throw new ArgumentNullException("operation");
            }

            // トランザクションを開始中であれば直接操作を追加する
            if (this.m_UserTransaction != null)
            {
                // While a user transaction is open, any operation is nested into it, a Transaction
                // included, and nothing reaches the stack or raises events yet.
                this.m_UserTransaction.Operations.Add(operation);
                return;
            }

            // A bare operation is wrapped in a new single-operation UserTransaction, so the stack
            // only ever holds transactions and each plain AddOperation call becomes one undo step.
            if (!(operation is Transaction))
            {
                var tran = new UserTransaction();
                tran.Operations.Add(operation);
                operation = tran;
            }

            // The cast cannot give null here, because operation is now either the caller's
            // Transaction or the UserTransaction wrapper.
            var transaction = operation as Transaction;

            this._AddTransaction(transaction);
        }

        public void AddTransaction(Transaction transaction)
        {
            if (transaction == null)
            {
                throw new ArgumentNullException("transaction");
            }
            // Unlike AddOperation, which would nest the transaction inside the open group, this
            // method throws while a user transaction is open.
            if (this.m_UserTransaction != null) // トランザクションにトランザクションは追加できない
            {
                throw new Exception("InternalError : must not add transaction to transaction.");
            }
            this._AddTransaction(transaction);
        }

        /// <summary>
        /// 操作群をトランザクションとして処理を行います
        /// </summary>
        public void BeginTransaction()
        {
            this.BeginTransaction(new UserTransaction());
        }
        public void BeginTransaction(UserTransaction transaction)
        {
            // Transactions do not nest: a second Begin throws instead of stacking. Passing null
            // leaves no transaction open, so later operations are pushed one by one.
            if (this.m_UserTransaction != null) // すでにトランザクションが開始中
            {
                throw new Exception("InternalError : failed to begin transaction.");
            }

            this.m_UserTransaction = transaction;
        }

        /// <summary>
        /// トランザクション中の処理を終了します
        /// </summary>
        /// <remarks>
        /// トランザクション中に一つも操作が積まれていなかった場合はスタックに積むことはありません
        /// </remarks>
        public void EndTransaction()
        {

            // Calling End without a matching Begin does nothing.
            if (this.m_UserTransaction == null) // トランザクションが開始していない
            {
                return;
            }

            // An empty group is dropped, so a Begin/End pair with no operations adds no undo step
            // and raises no stack events.
            if (0 < this.m_UserTransaction.Operations.Count) // トランザクションが不要か
            {
                this._AddTransaction(this.m_UserTransaction);
            }

            // Cleared on both paths so that a later BeginTransaction does not throw.
            this.m_UserTransaction = null;
        }

        /// <summary>
        /// トランザクション開始後の操作をキャンセルします
        /// </summary>
        public void CancelTransaction()
        {
            if (this.m_UserTransaction != null)
            {
                // Rollback's result is ignored. The transaction was never pushed, so the history
                // and its events are left untouched.
                this.m_UserTransaction.Rollback();
            }

            this.m_UserTransaction = null;
        }

        #region スタック操作
        /// <summary>
        /// スタックに積んでいるトランザクション情報をクリアします
        /// </summary>
        public void Clear()
        {
            // Only the stack is cleared. An open user transaction stays open and is still pushed
            // by a later EndTransaction.
            this.m_Transactions.Clear();
        }

        /// <summary>
        /// 保存時点以降の保存状態を取得するためのトランザクションをリセットします
        /// </summary>
        public void ResetSavedTransaction()
        {
            this.m_Transactions.ResetSavedItem();
        }
        #endregion

        #region Undo 操作
        /// <summary>
        /// トランザクションを一段階アンドゥします
        /// </summary>
        public bool Undo()
        {
            if (this.m_Transactions.UndoItem == null) // アンドゥできるトランザクションがない
            {
                return false;
            }

            // Only the top item's flag is checked. An interlocked item takes the cross-stack path
            // instead of the plain stack Undo.
            if (this.m_Transactions.UndoItem.IsInterlocked)
            {
                return this.InterlockedUndo(this.m_Transactions.UndoItem);
            }

            return this.m_Transactions.Undo();
        }

        /// <summary>
        /// トランザクションを一段階リドゥします
        /// </summary>
        public bool Redo()
        {
            if (this.m_Transactions.RedoItem == null) // リドゥできるトランザクションがない
            {
                return false;
            }

            if (this.m_Transactions.RedoItem.IsInterlocked)
            {
                return this.InterlockedRedo(this.m_Transactions.RedoItem);
            }

            return this.m_Transactions.Redo();
        }

        /// <summary>
        /// Follows the same branching as Undo, so CanUndo and Undo agree on which path decides the
        /// answer.
        /// </summary>
        public bool CanUndo()
        {
            if (this.m_Transactions.UndoItem == null) // アンドゥできるトランザクションがない
            {
                return false;
            }

            if (this.m_Transactions.UndoItem.IsInterlocked)
            {
                return this.InterlockedCanUndo(this.m_Transactions.UndoItem);
            }

            return this.m_Transactions.CanUndo();
        }

        /// <summary>
        /// Follows the same branching as Redo, checking the redo item instead of the undo item.
        /// </summary>
        public bool CanRedo()
        {
            if (this.m_Transactions.RedoItem == null) // リドゥできるトランザクションがない
            {
                return false;
            }

            if (this.m_Transactions.RedoItem.IsInterlocked)
            {
                return this.InterlockedCanRedo(this.m_Transactions.RedoItem);
            }

            return this.m_Transactions.CanRedo();
        }
        #endregion

        protected virtual void OnItemsChanged(EventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }
            // Handlers run synchronously on the caller's thread, in subscription order. A handler
            // that throws stops the remaining ones and passes the exception up through the stack
            // call that raised the event.
            if (this.ItemsChanged != null) this.ItemsChanged(this, e);
        }

        protected virtual void OnDirtyChanged(EventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }
            if (this.DirtyChanged != null) this.DirtyChanged(this, e);
        }

        protected virtual void OnCurrentItemChanged(EventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }
            if (this.CurrentItemChanged != null) this.CurrentItemChanged(this, e);
        }

        protected virtual void OnSavedItemChanged(EventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }
            if (this.SavedItemChanged != null) this.SavedItemChanged(this, e);
        }

        #region インターロック
        /// <summary>
        /// トランザクションをアトミックなものとして同一セッションのプロジェクト内で行われた操作を表すのに
        /// 必要なトランザクションが全て積まれているのを基本としてスタックに積みます
        /// </summary>
        private void _AddTransaction(Transaction transaction)
        {
            if (transaction == null)
            {
                throw new ArgumentNullException("transaction");
            }

            // Every path that adds to the history ends here, so Push is the one place new undo
            // steps enter the stack.
            this.m_Transactions.Push(transaction);
        }

        /// <summary>
        /// アンドゥのインターロックを行います
        /// </summary>
        private bool InterlockedUndo(Transaction target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("transaction");
            }
            // Only an executed, interlocked target can be undone, and anything else returns false
            // before any stack is touched.
            if (!target.IsExecuted || !target.IsInterlocked)
            {
                return false;
            }

            // Each stack holding the target is undone step by step until the target is its top
            // undo item. For example, if a stack's undo side is T, x, y with y newest, y and then
            // x are undone. A failed step throws.
            foreach (var transactionStack in target.Stacks)
            {
                while (transactionStack.UndoItem != target)
                {
                    if (!transactionStack.Undo())
                    {
                        throw new Exception("InternalError : failed to interlocked undo.");
                    }
                }
            }

            // The target itself is rolled back once, then moved to the redo list of every stack.
            if (!target.Rollback())
            {
                // If the target cannot be rolled back, this returns false and the target is not
                // moved on any stack.
                return false;
            }
            foreach (var transactionStack in target.Stacks)
            {
                // The target is moved rather than undone on each stack, so it is rolled back only
                // once even though several stacks hold it.
                transactionStack.MoveUndoItemToRedo();
            }

            return true;
        }

        /// <summary>
        /// リドゥのインターロックを行います
        /// </summary>
        private bool InterlockedRedo(Transaction target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("transaction");
            }
            // Only a non-executed, interlocked target can be redone. This mirrors the undo check
            // with IsExecuted reversed.
            if (target.IsExecuted || !target.IsInterlocked)
            {
                return false;
            }

            foreach (var transactionStack in target.Stacks)
            {
                // Each stack redoes items until the target is its next redo item, the redo side of
                // the unwinding in InterlockedUndo.
                while (transactionStack.RedoItem != target)
                {
                    if (!transactionStack.Redo())
                    {
                        throw new Exception("InternalError : failed to interlocked redo.");
                    }
                }
            }

            // The target itself is executed once, then moved back to the undo list of every stack.
            if (!target.Execute())
            {
                return false;
            }
            foreach (var transactionStack in target.Stacks)
            {
                // Moved rather than redone per stack, so the target executes only once.
                transactionStack.MoveRedoItemToUndo();
            }

            return true;
        }

        private bool InterlockedCanUndo(Transaction target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("transaction");
            }
            if (!target.IsExecuted || !target.IsInterlocked)
            {
                return false;
            }

            foreach (var transactionStack in target.Stacks)
            {
                // Every stack holding the target must allow the undo, so one stack that cannot
                // roll back an item ahead of the target makes the answer false.
                if (!OperationHistory.IsTransactionToUndo(transactionStack.UndoItems, target))
                {
                    return false;
                }
            }

            return true;
        }

        private bool InterlockedCanRedo(Transaction target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("transaction");
            }
            if (target.IsExecuted || !target.IsInterlocked)
            {
                return false;
            }

            foreach (var transactionStack in target.Stacks)
            {
                // The same rule for redo: each stack's redo items ahead of the target must be
                // executable.
                if (!OperationHistory.IsTransactionToRedo(transactionStack.RedoItems, target))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// トランザクションのアンドゥ処理を行うことが出来るかを指定したトランザクションを元に判断します
        /// </summary>
        private static bool IsTransactionToUndo(IEnumerable<Transaction> transactions, Transaction target)
        {
            if (transactions == null)
            {
                throw new ArgumentNullException("transactions");
            }
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            // Items met before the target in UndoItems order must each report CanRollback. The
            // target itself is not checked here; Rollback is tried later in InterlockedUndo. For
            // example, with items y, x, T, y and x are checked and finding T returns true.
            foreach (var transaction in transactions)
            {
                if (target == transaction)
                {
                    return true;
                }
                if (!transaction.CanRollback())
                {
                    return false;
                }
            }

            // 指定したトランザクションが存在しないのは現状あってはならないため例外を投げる
            throw new Exception("InternalError : target transaction not found in transaction stack.");
        }

        /// <summary>
        /// トランザクションのリドゥ処理を行うことが出来るかを指定したトランザクションを元に判断します
        /// </summary>
        private static bool IsTransactionToRedo(IEnumerable<Transaction> transactions, Transaction target)
        {
            if (transactions == null)
            {
                throw new ArgumentNullException("transactions");
            }
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            // The same walk for redo: every item met before the target must report CanExecute, and
            // the target itself is not checked.
            foreach (var transaction in transactions)
            {
                if (target == transaction)
                {
                    return true;
                }
                if (!transaction.CanExecute())
                {
                    return false;
                }
            }

            // 指定したトランザクションが存在しないのは現状あってはならないため例外を投げる
            throw new Exception("InternalError : target transaction not found in transaction stack.");
        }
        #endregion

        #region イベント
        /// <summary>
        /// トランザクションスタックのアイテム数が変更された際に呼び出されます
        /// </summary>
        private void OnStackItemsChanged(object sender, EventArgs e)
        {
            // The args object is passed on unchanged, so a null from the stack would make
            // OnItemsChanged throw ArgumentNullException.
            this.OnItemsChanged(e);
        }
        /// <summary>
        /// トランザクションスタックの編集状態が変更された際に呼び出されます
        /// </summary>
        private void OnStackDirtyChanged(object sender, EventArgs e)
        {
            this.OnDirtyChanged(e);
        }
        /// <summary>
        /// トランザクションスタックの最上位スタックが変更された際に呼び出されます
        /// </summary>
        private void OnStackCurrentItemChanged(object sender, EventArgs e)
        {
            this.OnCurrentItemChanged(e);
        }
        /// <summary>
        /// トランザクションスタックに保存状態が不整合な状態が発生した際に呼び出されます
        /// </summary>
        private void OnStackSavedItemChanged(object sender, EventArgs e)
        {
            this.OnSavedItemChanged(e);
        }
        #endregion
    }
}
