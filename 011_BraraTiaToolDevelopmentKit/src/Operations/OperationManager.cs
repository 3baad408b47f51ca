/*
 * Keeps an undo list and a redo list of operations, where an operation's Execute performs a change
 * and returns the operation to store for reversing it. Execute, Undo and Redo each run an
 * operation and push what it returns onto the undo or redo list, which is then trimmed to
 * UndoCapacity from its oldest end, and OperaitonExecuted is raised. While BeginPacking levels are
 * open, Push collects operations into the innermost pack, and EndPacking folds them into one entry
 * for the next level out or for the undo list. Between BeginIntegrating and EndIntegrating, a
 * pushed operation that the previous one can integrate replaces it in place instead of adding an
 * entry.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using BraraTia.ToolDevelopmentKit.Collections;
using BraraTia.ToolDevelopmentKit.ComponentModel;

namespace BraraTia.ToolDevelopmentKit.Operations
{
    /// <summary>
    /// <see cref="IOperation"/> を管理するクラスです。
    /// </summary>
    public sealed class OperationManager : IOperationManager, ICloneable, ISettable
    {
        /// <summary>
        /// <see cref="IOperation"/> の実行の種類です。
        /// </summary>
        public enum ExecutionKind
        {
            Executed, //!< 実行されました。
            Undone, //!< Undo されました。
            Redone  //!< Redo されました。
        }

        /// <summary>
        /// <see cref="IOperation"/> の実行の状態を表す構造体です。
        /// </summary>
        public struct ExecutionDetail
        {
            /// <summary>
            /// 操作が対象とするデータ (オブジェクト) です。
            /// </summary>
            public readonly IOperation Operation;

            /// <summary>
            /// 要求されたデータ操作の種類です。
            /// </summary>
            public readonly ExecutionKind Kind;

            /// <summary>
            /// <see cref="ExecutionDetail"/> の新しいインスタンスを初期化します。
            /// </summary>
            /// <param name="operation">データ操作が対象とするデータ (オブジェクト) です。</param>
            /// <param name="kind">要求されたデータ操作の種類です。</param>
            public ExecutionDetail(IOperation operation, ExecutionKind kind)
            {
                this.Operation = operation;
                this.Kind = kind;
            }
        }

        /// <summary>
        /// パックしたデータを保持するクラスです。
        /// </summary>
        private class OperationCache
        {
            /// <summary>
            /// <see cref="IOperation"/> のリストを取得します。
            /// </summary>
            public List<IOperation> Operations { get { return this.operations; } }

            /// <summary>
            /// <see cref="OperationManager.OperationCache"/> の新しいインスタンスを初期化します。
            /// </summary>
            public OperationCache()
            {
            }

            #region Fields

            /// <summary>
            /// Operations pushed while this pack is the innermost one, in push order.
            /// </summary>
            private readonly List<IOperation> operations = new List<IOperation>();

            #endregion
        }

        /// <summary>
        /// <see cref="OperationManager.ExecutionDetail"/> が実行された時に呼びだされる <see cref="EventHandler"/> です。
        /// </summary>
        public event Action<ExecutionDetail> OperaitonExecuted
        {
            // Synchronized on an instance accessor locks the manager itself, so subscribing and
            // unsubscribing from several threads don't lose handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.executed += value;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.executed -= value;
            }
        }

        /// <summary>
        /// <see cref="IOperation"/> の Undo を行うリストを取得します。
        /// </summary>
        public IReadOnlyList<IOperation> UndoList
        {
            // A new ReadOnlyListDecorator is built over undoList on every read; Undo takes from
            // the back of this list through PopBack.
            get { return new ReadOnlyListDecorator<IOperation>(this.undoList); }
        }

        /// <summary>
        /// <see cref="IOperation"/> の Redo を行うリストを取得します。
        /// </summary>
        public IReadOnlyList<IOperation> RedoList
        {
            get { return new ReadOnlyListDecorator<IOperation>(this.redoList); }
        }

        /// <summary>
        /// <see cref="IOperation"/> の Undo を行える回数を取得または設定します。
        /// </summary>
        public int UndoCapacity
        {
            get
            {
                return this.undoCapacity;
            }

            set
            {
                // An equal value returns early and skips the trim.
                if (this.undoCapacity == value)
                    return;

                // The trim runs before the new value is stored, so the capacity check in
                // AdjustOperation runs before undoCapacity changes. Only undoList is trimmed here;
                // redoList keeps its count until the next Undo. Example: 50 entries and a new
                // capacity of 20 remove the 30 oldest.
                AdjustOperation(this.undoList, value);
                this.undoCapacity = value;
            }
        }

        /// <summary>
        /// <see cref="IOperation"/> の Undo ができるかを表す値を取得します。
        /// </summary>
        public bool CanUndo
        {
            get
            {
                // Reads the count under the same lock that Push, Undo, Redo and Clear hold.
                lock (this.undoList)
                    return this.undoList.Count != 0;
            }
        }

        /// <summary>
        /// <see cref="IOperation"/> の Redo ができるかを表す値を取得します。
        /// </summary>
        public bool CanRedo
        {
            get
            {
                lock (this.redoList)
                    return this.redoList.Count != 0;
            }
        }

        /// <summary>
        /// データパックの最中であるかを表す値を取得します。
        /// </summary>
        private bool IsPacking
        {
            // Packs nest as a stack; any open level makes Push collect operations instead of
            // recording them.
            get { return this.packs.Count > 0; }
        }

        /// <summary>
        /// <see cref="OperationManager"/> の <see cref="OperationManager"/> を初期化します。
        /// </summary>
        public OperationManager()
        {
        }

        /// <summary>
        /// 指定された <see cref="OperationManager"/> を使用し 
        /// <see cref="OperationManager"/>　の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="source">コレクションの初期化に使用される <see cref="OperationManager"/>。</param>
        public OperationManager(OperationManager source)
        {
            // Copies the undo and redo lists and the capacity only; the new instance starts with
            // no open packs and with integration off.
            Set(source);
        }

        /// <summary>
        /// このインスタンスのコピーを作成します。
        /// </summary>
        /// <returns>作成したコピーです。</returns>
        public object Clone()
        {
            return new OperationManager(this);
        }

        public void Set(object source)
        {
            // A source that isn't an OperationManager reaches Set(OperationManager) as null.
            Set(source as OperationManager);
        }

        public void Set(OperationManager source)
        {
            ListUtility.Copy(source.undoList, this.undoList);
            ListUtility.Copy(source.redoList, this.redoList);
            // The pack stack, the integration fields and the event handlers of this instance are
            // kept as they were.
            this.undoCapacity = source.undoCapacity;
        }

        /// <summary>
        /// 指定したオペレーションをこのオペレーションセットにセットアップするために使用します。
        /// </summary>
        /// <param name="operation">このオペレーションマネージャにセットアップするオペレーション</param>
        public void Push(IOperation operation)
        {
            OperationCache cache = null;

            // Monitor locks are re-entrant, so the nested lock on undoList in ReplacePrevious does
            // not block this one.
            lock (this.undoList)
            {
                // The first push after BeginIntegrating never merges, since previous starts out
                // null.
                if (this.isIntegrating)
                {
                    // 直前のオペレーションと同じなら統合できない
                    if (this.previous != null && this.previous != operation)
                    {
                        // バッファの統合チェック
                        if (this.previous.CanIntegrate(operation))
                        {
                            // The merged operation takes the previous entry's place, so nothing is
                            // added and redoList is neither cleared nor trimmed.
                            ReplacePrevious(operation);
                            return;
                        }
                    }

                    // An operation that was not merged becomes the merge candidate for the next
                    // push.
                    this.previous = operation;

                    // Records where this operation is stored, either the innermost pack's list or
                    // null meaning undoList, so ReplacePrevious swaps the right last entry.
                    this.integrationDestination = IsPacking ? this.packs.Peek().Operations : null;
                }

                // データパック中か
                if (IsPacking)
                {
                    // Collected operations wait here until EndPacking; redoList is untouched until
                    // the pack is pushed out.
                    cache = this.packs.Peek();
                    cache.Operations.Add(operation);
                    return;
                }

                // A newly recorded operation drops everything that could be redone.
                this.redoList.Clear();
                ListUtility.PushBack(this.undoList, operation);
                // Drops the oldest undo entries past capacity; with the default 50, pushing a 51st
                // entry removes index 0.
                AdjustOperation(this.undoList, this.undoCapacity);
            }
        }

        /// <summary>
        /// アプリケーション状態を操作するなどの指定したオペレーションを実行します。
        /// </summary>
        /// <param name="operation">実行するオペレーション</param>
        public void Execute(IOperation operation)
        {
            Ensure.Argument.NotNull(operation);

            // The operation's own Execute performs the change; its return value is stored for
            // Undo, while the original operation is the one reported.
            Push(operation.Execute());

            // Here handlers run after the push, outside the undoList lock, unlike in Undo and
            // Redo.
            Notify(operation, ExecutionKind.Executed);
        }

        /// <summary>
        /// スタックを初期化します。
        /// </summary>
        public void Clear()
        {
            // Only the two lists are emptied; open packs and the integration state stay.
            lock (this.undoList)
            {
                this.undoList.Clear();
                this.redoList.Clear();
            }
        }

        /// <summary>
        /// 直前の操作を元に戻す時に使用します。
        /// </summary>
        public void Undo()
        {
            lock (this.undoList)
            {
                var operation = ListUtility.PopBack(this.undoList);

                // Executing the popped entry reverses the change, and its result becomes the entry
                // that Redo will run.
                ListUtility.PushBack(this.redoList, operation.Execute());
                // The redo list is bounded by the same UndoCapacity.
                AdjustOperation(this.redoList, this.undoCapacity);

                // Handlers run while the undoList lock is still held.
                Notify(operation, ExecutionKind.Undone);
            }
        }

        /// <summary>
        /// 直前の操作を元に戻した時に使用します。
        /// </summary>
        public void Redo()
        {
            lock (this.undoList)
            {
                var operation = ListUtility.PopBack(this.redoList);

                // Redo pushes straight onto undoList, bypassing Push, so packs and integration
                // don't apply and the remaining redo entries stay.
                ListUtility.PushBack(this.undoList, operation.Execute());
                AdjustOperation(this.undoList, this.undoCapacity);

                Notify(operation, ExecutionKind.Redone);
            }
        }

        /// <summary>
        /// Push 時にオペレーションの統合を開始します。
        /// </summary>
        public void BeginIntegrating()
        {
            this.isIntegrating = true;
            // Clearing previous keeps the first push after this from merging into an operation
            // pushed before integration began.
            this.previous = null;
            this.integrationDestination = null;
        }

        /// <summary>
        /// Push 時にオペレーションの統合を終了します。
        /// </summary>
        public void EndIntegrating()
        {
            this.isIntegrating = false;
            this.previous = null;
            this.integrationDestination = null;
        }

        /// <summary>
        /// Push 時にオペレーションをパックします。
        /// </summary>
        public void BeginPacking()
        {
            // Each call opens one nested level; every BeginPacking needs a matching EndPacking
            // before pushes reach undoList again.
            var pack = new OperationCache();

            this.packs.Push(pack);
        }

        /// <summary>
        /// Push 時にオペレーションのパックを終了します。
        /// </summary>
        /// <param name="isExecute">
        /// パックを終了したと同時に、Execute を呼ぶかを表す値です。
        /// </param>
        public void EndPacking(bool isExecute)
        {
            // 空の場合は終了
            for (; !IsPacking; )
                return;

            // Reaching here means at least one pack is open; the loop above returns early only
            // when none is.
            var cache = this.packs.Pop();
            IOperation operation;

            // An empty pack is dropped and nothing is pushed.
            if (cache.Operations.Count <= 0)
                return;

            // 入っているオペレーションの数が 1 なら、残さない
            if (cache.Operations.Count != 1)
            {
                // Two or more operations are wrapped in one OperationSet, so a single Undo handles
                // the whole pack.
                IOperationSet set = new OperationSet();

                ListUtility.Copy(cache.Operations, set.Operations);

                if (!isExecute)
                    set.Reverse();

                operation = set;
            }
            else
            {
                // A single operation is pushed without a wrapper.
                operation = cache.Operations[0];
            }

            // The pack was already popped, so with nested packs the result goes into the enclosing
            // pack. With isExecute true the operation runs now and its return value is what gets
            // stored. Example: BeginPacking twice, push A and B, then EndPacking(false) puts one
            // set of A and B into the outer pack.
            if (isExecute)
                Push(operation.Execute());
            else
                Push(operation);
        }

        /// <summary>
        /// データパック後、自動で EndPacking を呼ぶ <see cref="System.IDisposable"/> を取得します。
        /// </summary>
        /// <returns><see cref="System.IDisposable"/> のインスタンスを返します。</returns>
        public IDisposable Packing()
        {
            // Defaults to collecting without executing when the pack closes.
            return Packing(false);
        }

        /// <summary>
        ///  データパック後、自動で EndPacking を呼ぶ <see cref="System.IDisposable"/> を取得します。
        /// </summary>
        /// <param name="isExecute">
        /// データパックを終了したと同時に、Execute を呼ぶかを表す値です。
        /// </param>
        /// <returns><see cref="System.IDisposable"/> のインスタンスを返します。</returns>
        public IDisposable Packing(bool isExecute)
        {
            BeginPacking();
            // The pack opens now; the returned object's action closes it with the same isExecute,
            // which suits a using block.
            return new DisposeActionObject(obj => EndPacking(isExecute));
        }

        /// <summary>
        /// 指定された <see cref="OperationManager"/> の情報を <see cref="String"/> に変換します。
        /// </summary>
        /// <returns> 指定された <see cref="OperationManager"/> の情報です。</returns>
        public override string ToString()
        {
            // Shows the undo and redo counts, for example "[3, 0]".
            return string.Format("[{0}, {1}]", this.undoList.Count, this.redoList.Count);
        }

        private void AdjustOperation(IList<IOperation> operations, int maxCapacity)
        {
            Ensure.Argument.NotNull(operations);
            Ensure.Argument.True(maxCapacity >= 0);

            // Removes index 0, the oldest entry, until the count fits; a capacity of 0 empties the
            // list.
            while (operations.Count > maxCapacity)
            {
                operations.RemoveAt(0);
            }
        }

        private void Notify(IOperation operation, ExecutionKind kind)
        {
            // With no subscribers the delegate is null and nothing is called.
            if (this.executed != null)
                this.executed(new ExecutionDetail(operation, kind));
        }

        private void ReplacePrevious(IOperation operation)
        {
            lock (this.undoList)
            {
                // 統合先は後で変更されているかもしれないので、取り直す
                var destination = this.integrationDestination ?? this.undoList;
                // previous decides how the two merge; the returned operation must not be null.
                var neoOperation = this.previous.Integrate(operation);

                Ensure.Operation.ObjectNotNull(neoOperation);

                // 統合する先の最後のオペレーションと入れ替える
                destination.RemoveAt(destination.Count - 1);
                // The last entry of destination is expected to be previous; the merged operation
                // takes its slot, so the list length stays the same.
                destination.Add(neoOperation);

                // 今後はこれを直前のデータ操作にする
                this.previous = neoOperation;
            }
        }

        #region Fields

        private readonly List<IOperation> undoList = new List<IOperation>();
        private readonly List<IOperation> redoList = new List<IOperation>();
        private readonly Stack<OperationCache> packs = new Stack<OperationCache>();

        /// <summary>
        /// The default bound of 50 entries applies to both undoList and redoList.
        /// </summary>
        private int undoCapacity = 50;
        private bool isIntegrating = false;
        /// <summary>
        /// Merge candidate for the next push, used only while isIntegrating is true.
        /// </summary>
        private IOperation previous = null;
        /// <summary>
        /// Null stands for undoList; otherwise this is the pack list where previous was stored.
        /// </summary>
        private IList<IOperation> integrationDestination = null;

        /// <summary>
        /// Backing delegate for OperaitonExecuted, invoked by Notify.
        /// </summary>
        private Action<ExecutionDetail> executed;

        #endregion
    }
}
