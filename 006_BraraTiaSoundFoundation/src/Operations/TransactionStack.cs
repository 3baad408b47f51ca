/*
 * Keeps an undo/redo history of Transaction objects in two linked lists: applied transactions sit
 * in the undo list with the newest at its First node, and undone ones sit in the redo list with
 * the next to redo at its Last node. Push records a new transaction and discards the redo list,
 * Undo and Redo roll back or re-execute one transaction and move it across, and Clear disposes
 * everything. A saved marker set by ResetSavedItem defines the clean state that IsDirty compares
 * against. Each mutating step runs inside a DirtyChecker, which raises DirtyChanged only when
 * IsDirty differs between its creation and disposal.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace BraraTia.SoundFoundation.Operations
{

    #region TransactionStack

    public class TransactionStack
    {
        /// <summary>
        /// Yields the undo list from newest to oldest, then the redo list from its First node; e.g.
        /// after pushing A, B, C and undoing C then B, it yields A, C, B.
        /// </summary>
        public IEnumerable<Transaction> AllItems
        {
            get
            {
                foreach (var invertedTrans in this.UndoItems)
                    yield return invertedTrans;
                foreach (var transaction in this.RedoItems)
                    yield return transaction;
            }
        }

        public IEnumerable<Transaction> UndoItems
        {
            get { return this._undoItems; }
        }

        public IEnumerable<Transaction> RedoItems
        {
            get { return this._redoItems; }
        }

        /// <summary>
        /// Dirty means the top of the undo list is not the saved item, and with an empty undo list
        /// it is dirty only if a saved item exists. Example: save after pushing A, push B and it is
        /// dirty, undo B and it is clean again because A is back on top.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                if (this._undoItems.Count == 0)
                {
                    return this._savedItem != null;
                }
                else
                {
                    return this._undoItems.First.Value != this._savedItem;
                }
            }
        }

        public Transaction CurrentItem
        {
            get { return this.UndoItem; }
        }

        public Transaction UndoItem
        {
            get
            {
                if (this._undoItems.Count != 0)
                {
                    return this._undoItems.First.Value;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Each undo appends at the Last end of the redo list, so Last is the most recently undone
        /// transaction.
        /// </summary>
        public Transaction RedoItem
        {
            get
            {
                if (this._redoItems.Count != 0)
                {
                    return this._redoItems.Last.Value;
                }
                else
                {
                    return null;
                }
            }
        }

        public Transaction SavedItem
        {
            get { return this._savedItem; }
        }


        public event EventHandler ItemsChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this._itemsChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this._itemsChanged -= value; }
        }

        public event EventHandler DirtyChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this._dirtyChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this._dirtyChanged -= value; }
        }

        public event EventHandler CurrentItemChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this._currentItemChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this._currentItemChanged -= value; }
        }

        public event EventHandler SavedItemChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this._savedItemChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this._savedItemChanged -= value; }
        }


        /// <summary>
        /// A new transaction discards the redo history, so after undoing B and pushing C, B can no
        /// longer be redone.
        /// </summary>
        public void Push(Transaction transaction)
        {
            if (transaction == null)
            {
                throw new ArgumentNullException("transaction");
            }

            using (var dirty = new DirtyChecker(this))
            {
                this._redoItems.Clear();
                this._undoItems.AddFirst(transaction);

                // If registering this stack in transaction.Stacks fails, the transaction is taken
                // off the top again and the exception rethrown, but the redo list stays cleared.
                try
                {
                    transaction.Stacks.Add(this);
                }
                catch (Exception ex)
                {
                    this._undoItems.RemoveFirst();
                    throw ex;
                }
                this.OnItemsChanged(EventArgs.Empty);
                this.OnCurrentItemChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Disposes and empties both lists and resets the saved marker, which leaves IsDirty false.
        /// </summary>
        public void Clear()
        {
            using (var dirty = new DirtyChecker(this))
            {
                if (0 < this._undoItems.Count || 0 < this._redoItems.Count)
                {
                    ClearTransactions(this._undoItems);
                    ClearTransactions(this._redoItems);

                    this.OnItemsChanged(EventArgs.Empty);
                    this.OnCurrentItemChanged(EventArgs.Empty);
                }

                // The marker must be cleared as well, because with an empty undo list a leftover
                // saved item would still make IsDirty true.
                if (this._savedItem != null)
                {
                    this._savedItem = null;
                    this.OnSavedItemChanged(EventArgs.Empty);
                }
                this.OnItemsChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Marks the current top of the undo list as the clean point; with an empty undo list the
        /// marker becomes null, which also counts as clean. Returns early without raising anything
        /// when the marker already points there.
        /// </summary>
        public void ResetSavedItem()
        {
            if (this._savedItem == this.UndoItem)
            {
                return;
            }

            using (var dirty = new DirtyChecker(this))
            {
                this._savedItem = this.UndoItem;
                this.OnSavedItemChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// The top transaction moves to the redo list only when Rollback succeeds; a false result
        /// leaves both lists unchanged and raises no events.
        /// </summary>
        public bool Undo()
        {
            if (this.UndoItem == null)
            {
                return false;
            }

            {
                if (!this.UndoItem.Rollback())
                {
                    return false;
                }
                this.MoveUndoItemToRedo();
            }
            return true;
        }

        /// <summary>
        /// Same pattern as Undo: the redo item moves back only when Execute succeeds.
        /// </summary>
        public bool Redo()
        {
            if (this.RedoItem == null)
            {
                return false;
            }

            {
                if (!this.RedoItem.Execute())
                {
                    return false;
                }
                this.MoveRedoItemToUndo();
            }
            return true;
        }

        /// <summary>
        /// Moves the top item to the redo list without rolling it back. An interlocked transaction
        /// is rolled back once by its history, then moved on each of its stacks.
        /// </summary>
        internal void MoveUndoItemToRedo()
        {
            // Requires a non-empty undo list, since on an empty one First is null and reading its
            // Value throws.
            using (var dirty = new DirtyChecker(this))
            {
                this._redoItems.AddLast(this._undoItems.First.Value);
                this._undoItems.RemoveFirst();
                this.OnCurrentItemChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Mirror of MoveUndoItemToRedo, for an interlocked transaction executed once by its history.
        /// </summary>
        internal void MoveRedoItemToUndo()
        {
            // Requires a non-empty redo list, for the same reason as MoveUndoItemToRedo.
            using (var dirty = new DirtyChecker(this))
            {
                this._undoItems.AddFirst(this._redoItems.Last.Value);
                this._redoItems.RemoveLast();
                this.OnCurrentItemChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Asks the top transaction without running it; an empty undo list gives false.
        /// </summary>
        public bool CanUndo()
        {
            if (this.UndoItem == null)
            {
                return false;
            }

            return this.UndoItem.CanRollback();
        }

        public bool CanRedo()
        {
            if (this.RedoItem == null)
            {
                return false;
            }

            return this.RedoItem.CanExecute();
        }


        /// <summary>
        /// Each On method rejects a null EventArgs and passes this stack as the sender.
        /// </summary>
        protected virtual void OnItemsChanged(EventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }
            if (this._itemsChanged != null)
            {
                this._itemsChanged(this, e);
            }
        }

        protected virtual void OnDirtyChanged(EventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }
            if (this._dirtyChanged != null)
            {
                this._dirtyChanged(this, e);
            }
        }

        protected virtual void OnCurrentItemChanged(EventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }
            if (this._currentItemChanged != null)
            {
                this._currentItemChanged(this, e);
            }
        }

        protected virtual void OnSavedItemChanged(EventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }
            if (this._savedItemChanged != null)
            {
                this._savedItemChanged(this, e);
            }
        }


        /// <summary>
        /// Holds the transaction that was on top when last saved, or null; it can end up in the
        /// redo list after undo, which makes IsDirty true.
        /// </summary>
        private Transaction _savedItem;
        private EventHandler _itemsChanged;
        private EventHandler _dirtyChanged;
        private EventHandler _currentItemChanged;
        private EventHandler _savedItemChanged;

        /// <summary>
        /// Both lists are created here and only cleared, never replaced, so UndoItems and RedoItems
        /// return live views of them.
        /// </summary>
        private LinkedList<Transaction> _undoItems = new LinkedList<Transaction>();
        private LinkedList<Transaction> _redoItems = new LinkedList<Transaction>();

        /// <summary>
        /// The finally empties the list even when a Dispose call throws; that exception then
        /// propagates out of Clear.
        /// </summary>
        private void ClearTransactions(LinkedList<Transaction> transactions)
        {
            try
            {
                foreach (Transaction transaction in transactions)
                {
                    transaction.Dispose();
                }
            }
            finally
            {
                transactions.Clear();
            }

        }

        /// <summary>
        /// Takes a snapshot of IsDirty when created and compares it on disposal, so a method raises
        /// DirtyChanged at most once however many list changes it makes in between. _handled stops
        /// the finalizer from reporting again after Dispose has run.
        /// </summary>
        class DirtyChecker : IDisposable
        {
            private TransactionStack _owner;
            private bool _checked;
            private bool _handled;

            public DirtyChecker(TransactionStack owner)
            {
                this._owner = owner;
                this._checked = owner.IsDirty;
            }

            ~DirtyChecker()
            {
                this.CheckDirty();
            }

            void IDisposable.Dispose()
            {
                this.CheckDirty();
            }

            private void CheckDirty()
            {
                if (this._handled)
                {
                    return;
                }
                else if (this._checked != this._owner.IsDirty)
                {
                    this._owner.OnDirtyChanged(EventArgs.Empty);
                }
                this._handled = true;
            }
        }
    }

    #endregion

}
